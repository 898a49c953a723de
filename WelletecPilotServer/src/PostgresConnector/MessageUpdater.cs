/*
 * Inserts one messages row per DMessage through the single UpdaterBase command, whose eight
 * parameters are filled by position.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a message into {schema}.messages; a missing server date is stored as NULL.
    /// </summary>
    public class MessageUpdater : UpdaterBase
    {
        /// <summary>
        /// The schema is read from SchemaName at construction, so a later change to SchemaName
        /// leaves this command as it is.
        /// </summary>
        public MessageUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.messages (id, data, creator_id, date_time_server_utc, date_time_local_utc, chat_id, related_message_id, type) VALUES ($1, $2, $3, $4, $5, $6, $7, $8)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Bytea, NpgsqlDbType.Integer, NpgsqlDbType.TimestampTz, NpgsqlDbType.TimestampTz, NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Integer)
        {
        }

        public Task UpdateAsync(DMessage message)
        {
            // The values follow the column list exactly: for example, ServerDate goes to $4
            // (date_time_server_utc) and LocalDate goes to $5.
            return ExecuteAsync(message.Id, message.Data, message.CreatorId, message.ServerDate, message.LocalDate, message.ChatId, message.RelatedMessageId, message.Type);
        }
    }
}
