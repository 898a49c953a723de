using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a relation between a chat and an object into {schema}.relations.
    /// </summary>
    public class ChatRelationUpdater : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        public ChatRelationUpdater(NpgsqlConnection connection) : base(connection)
        {
            _command = new NpgsqlCommand($"INSERT INTO {SchemaName}.relations (object_id, chat_id, type, message_id, is_deleted) " +
                                         "VALUES (@object_id, @chat_id, @type, @message_id, @is_deleted)", connection);
            _command.Parameters.Add("object_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("chat_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("type", NpgsqlDbType.Integer);
            _command.Parameters.Add("message_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("is_deleted", NpgsqlDbType.Boolean);
        }

        public async Task UpdateAsync(DChatRelation relation, Guid chatId)
        {
            _command.Parameters["object_id"].Value = relation.ObjectId;
            _command.Parameters["chat_id"].Value = chatId;
            _command.Parameters["type"].Value = (int)relation.Type;
            _command.Parameters["message_id"].Value = (object)relation.MessageId ?? DBNull.Value;
            _command.Parameters["is_deleted"].Value = relation.IsDeleted;
            await _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
