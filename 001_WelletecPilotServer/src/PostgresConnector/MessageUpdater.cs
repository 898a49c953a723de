using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a message into {schema}.messages; a missing server date is stored as NULL.
    /// </summary>
    public class MessageUpdater : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        public MessageUpdater(NpgsqlConnection connection) : base(connection)
        {
            _command = new NpgsqlCommand($"INSERT INTO {SchemaName}.messages (id, data, creator_id, date_time_server_utc, date_time_local_utc, chat_id, related_message_id, type) " +
                                         "VALUES (@id, @data, @creator_id, @date_time_server_utc, @date_time_local_utc, @chat_id, @related_message_id, @type)", connection);
            _command.Parameters.Add("id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("data", NpgsqlDbType.Bytea);
            _command.Parameters.Add("creator_id", NpgsqlDbType.Integer);
            _command.Parameters.Add("date_time_server_utc", NpgsqlDbType.TimestampTz);
            _command.Parameters.Add("date_time_local_utc", NpgsqlDbType.TimestampTz);
            _command.Parameters.Add("chat_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("related_message_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("type", NpgsqlDbType.Integer);
        }

        public async Task UpdateAsync(DMessage message)
        {
            _command.Parameters["id"].Value = message.Id;
            _command.Parameters["data"].Value = (object)message.Data ?? DBNull.Value;
            _command.Parameters["creator_id"].Value = message.CreatorId;
            _command.Parameters["date_time_server_utc"].Value = (object)message.ServerDate ?? DBNull.Value;
            _command.Parameters["date_time_local_utc"].Value = message.LocalDate;
            _command.Parameters["chat_id"].Value = message.ChatId;
            _command.Parameters["related_message_id"].Value = (object)message.RelatedMessageId ?? DBNull.Value;
            _command.Parameters["type"].Value = message.Type;
            await _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
