/*
 * Inserts one history_items row per call through the one reused UpdaterBase command, with the
 * item's object stored as the bytes ProtoSerializer returns.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.Core.UpdateScripts;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Writes a history item with its object serialized by protobuf-net.
    /// </summary>
    public class HistoryItemUpdater : UpdaterBase
    {
        public HistoryItemUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.history_items (id, object_id, reason, creator_id, created, object) VALUES ($1, $2, $3, $4, $5, $6)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Text, NpgsqlDbType.Integer, NpgsqlDbType.TimestampTz, NpgsqlDbType.Bytea)
        {
        }

        public Task UpdateAsync(DHistoryItem item)
        {
            // All the values sit on the one shared command, so each returned task should finish
            // before the next call overwrites them.
            return ExecuteAsync(item.Id, item.ObjectId, item.Reason, item.CreatorId, item.Created, ProtoSerializer.Serialize(item.Object));
        }
    }
}
