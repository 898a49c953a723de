using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a chat into {schema}.chats.
    /// </summary>
    public class ChatUpdater : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        public ChatUpdater(NpgsqlConnection connection) : base(connection)
        {
            _command = new NpgsqlCommand($"INSERT INTO {SchemaName}.chats (id, name, description, creator_id, type, last_message_id, creation_date_utc) " +
                                         "VALUES (@id, @name, @description, @creator_id, @type, @last_message_id, @creation_date_utc)", connection);
            _command.Parameters.Add("id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("name", NpgsqlDbType.Text);
            _command.Parameters.Add("description", NpgsqlDbType.Text);
            _command.Parameters.Add("creator_id", NpgsqlDbType.Integer);
            _command.Parameters.Add("type", NpgsqlDbType.Integer);
            _command.Parameters.Add("last_message_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("creation_date_utc", NpgsqlDbType.TimestampTz);
        }

        public async Task UpdateAsync(DChat chat)
        {
            _command.Parameters["id"].Value = chat.Id;
            _command.Parameters["name"].Value = (object)chat.Name ?? DBNull.Value;
            _command.Parameters["description"].Value = (object)chat.Description ?? DBNull.Value;
            _command.Parameters["creator_id"].Value = chat.CreatorId;
            _command.Parameters["type"].Value = chat.Type;
            _command.Parameters["last_message_id"].Value = (object)chat.LastMessageId ?? DBNull.Value;
            _command.Parameters["creation_date_utc"].Value = chat.CreationDateUtc;
            await _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
