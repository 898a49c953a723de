/*
 * Inserts a row that links an object to a chat, with a relation type, a message id and a deletion
 * flag.
 */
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
    public class ChatRelationUpdater : UpdaterBase
    {
        public ChatRelationUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.relations (object_id, chat_id, type, message_id, is_deleted) VALUES ($1, $2, $3, $4, $5)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Integer, NpgsqlDbType.Uuid, NpgsqlDbType.Boolean)
        {
        }

        public Task UpdateAsync(DChatRelation relation, Guid chatId)
        {
            // The chat id comes from the caller rather than from the relation, and the Type enum
            // is stored as its integer value.
            return ExecuteAsync(relation.ObjectId, chatId, (int)relation.Type, relation.MessageId, relation.IsDeleted);
        }
    }
}
