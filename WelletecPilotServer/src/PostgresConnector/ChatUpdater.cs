/*
 * Inserts one chat row per call into the chats table.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a chat into {schema}.chats.
    /// </summary>
    public class ChatUpdater : UpdaterBase
    {
        public ChatUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.chats (id, name, description, creator_id, type, last_message_id, creation_date_utc) VALUES ($1, $2, $3, $4, $5, $6, $7)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Text, NpgsqlDbType.Text, NpgsqlDbType.Integer, NpgsqlDbType.Integer, NpgsqlDbType.Uuid, NpgsqlDbType.TimestampTz)
        {
        }

        public Task UpdateAsync(DChat chat)
        {
            // The values bind by position to $1 through $7, so their order must match the column
            // list of the INSERT, ending with creation_date_utc as timestamptz.
            return ExecuteAsync(chat.Id, chat.Name, chat.Description, chat.CreatorId, chat.Type, chat.LastMessageId, chat.CreationDateUtc);
        }
    }
}
