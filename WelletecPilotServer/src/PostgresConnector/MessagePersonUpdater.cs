/*
 * Inserts one message_person row per call through the single reused UpdaterBase command.
 */
using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a message's delivery state for one person into {schema}.message_person.
    /// </summary>
    public class MessagePersonUpdater : UpdaterBase
    {
        public MessagePersonUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.message_person (chat_id, message_id, person_id, isSent, mark_as_unread, date) VALUES ($1, $2, $3, $4, $5, $6)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Integer, NpgsqlDbType.Boolean, NpgsqlDbType.Boolean, NpgsqlDbType.TimestampTz)
        {
        }

        public Task UpdateAsync(int personId, Guid messageId, Guid chatId, bool markAsUnread, DateTime date, bool isSent)
        {
            // The arguments are reordered here to follow the columns (chatId, messageId, personId,
            // isSent, markAsUnread, date). Callers pass personId first, but the SQL takes chat_id
            // first.
            return ExecuteAsync(chatId, messageId, personId, isSent, markAsUnread, date);
        }
    }
}
