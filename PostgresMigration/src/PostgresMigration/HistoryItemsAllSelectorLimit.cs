/*
 * Reads history_items in pages ordered by id, so a caller can walk the whole table with growing
 * offsets without loading it all at once. Each row's object column holds a protobuf-serialized
 * DObject, which is deserialized into the item. The command and its two parameters are created
 * once and rebound on every Select call, so concurrent calls on one instance would share the same
 * parameter objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using Welletec.Pilot.Core.UpdateScripts;
using Welletec.Pilot.DataClasses;

namespace PostgresMigration
{
    public class HistoryItemsAllSelectorLimit : IDisposable, IDataSelectorLimit<DHistoryItem>
    {
        private readonly SQLiteCommand _command;
        private readonly SQLiteParameter _paramLimit;
        private readonly SQLiteParameter _paramOffset;

        public HistoryItemsAllSelectorLimit(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection)
            {
                CommandText = @"SELECT [id], [object_id], [reason], [creator_id], [created], [object] FROM [history_items] ORDER BY id LIMIT ? OFFSET ?"
            };
            // The parameters are positional and bind to the two ? placeholders in the order they
            // are added: limit first, then offset.
            _paramLimit = new SQLiteParameter { DbType = System.Data.DbType.Int32 };
            _paramOffset = new SQLiteParameter { DbType = System.Data.DbType.Int64 };
            _command.Parameters.Add(_paramLimit);
            _command.Parameters.Add(_paramOffset);
        }

        /// <summary>
        /// For example, limit 1000 with offset 2000 returns the 2001st to 3000th rows in id order,
        /// and an offset past the end returns an empty list. The page is fully built into a list
        /// before it is returned.
        /// </summary>
        public IEnumerable<DHistoryItem> Select(int limit, int offset, CancellationToken ct)
        {
            _paramLimit.Value = limit;
            _paramOffset.Value = offset;
            using (var reader = _command.ExecuteReader())
            {
                var result = new List<DHistoryItem>();
                while (reader.Read())
                {
                    // Cancellation is checked on every row, so a cancelled token throws
                    // OperationCanceledException partway through a page, and no partial page is
                    // returned.
                    ct.ThrowIfCancellationRequested();
                    var item = new DHistoryItem
                    {
                        Id = (Guid)reader["id"],
                        ObjectId = (Guid)reader["object_id"],
                        Reason = reader["reason"] as string,
                        CreatorId = Convert.ToInt32(reader["creator_id"]),
                        Created = (DateTime)reader["created"]
                    };
                    using (var stream = new MemoryStream((byte[])reader["object"]))
                    {
                        item.Object = ProtoSerializer.Deserialize<DObject>(stream);
                    }
                    result.Add(item);
                }
                return result;
            }
        }

        public void Dispose()
        {
            _command?.Dispose();
        }
    }
}
