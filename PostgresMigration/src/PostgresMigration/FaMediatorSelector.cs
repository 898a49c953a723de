/*
 * Loads the famediator table, whose rows link a file id, an object id and an fa_id, into
 * FaMediatorItem records returned as one in-memory list. As with the other selectors, one command
 * is prepared on a caller-owned connection, and only that command is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PostgresMigration
{
    internal class FAMediatorSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public FAMediatorSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = @"SELECT [file_id], [object_id], [fa_id] FROM [famediator]" };
        }

        public List<FaMediatorItem> Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                var result = new List<FaMediatorItem>();
                while (reader.Read())
                {
                    var item = new FaMediatorItem
                    {
                        ObjectId = (Guid)reader["object_id"],
                        FaId = (Guid)reader["fa_id"],
                        FileId = (Guid)reader["file_id"]
                    };
                    result.Add(item);
                }
                return result;
            }
        }

        public void Dispose()
        {
            _command.Dispose();
        }
    }

    internal class FaMediatorItem
    {
        public Guid FileId { get; set; }
        public Guid ObjectId { get; set; }
        public Guid FaId { get; set; }
    }
}
