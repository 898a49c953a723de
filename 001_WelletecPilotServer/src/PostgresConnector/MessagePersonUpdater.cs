using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a message's delivery state for one person into {schema}.message_person.
    /// </summary>
    public class MessagePersonUpdater : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        public MessagePersonUpdater(NpgsqlConnection connection) : base(connection)
        {
            _command = new NpgsqlCommand($"INSERT INTO {SchemaName}.message_person (chat_id, message_id, person_id, isSent, mark_as_unread, date) " +
                                         "VALUES (@chat_id, @message_id, @person_id, @is_sent, @mark_as_unread, @date)", connection);
            _command.Parameters.Add("chat_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("message_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("person_id", NpgsqlDbType.Integer);
            _command.Parameters.Add("is_sent", NpgsqlDbType.Boolean);
            _command.Parameters.Add("mark_as_unread", NpgsqlDbType.Boolean);
            _command.Parameters.Add("date", NpgsqlDbType.TimestampTz);
        }

        public async Task UpdateAsync(int personId, Guid messageId, Guid chatId, bool markAsUnread, DateTime date, bool isSent)
        {
            _command.Parameters["chat_id"].Value = chatId;
            _command.Parameters["message_id"].Value = messageId;
            _command.Parameters["person_id"].Value = personId;
            _command.Parameters["is_sent"].Value = isSent;
            _command.Parameters["mark_as_unread"].Value = markAsUnread;
            _command.Parameters["date"].Value = date;
            await _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
