/*
 * Inserts one chat membership row per call, binding seven values in the column order of the
 * INSERT.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a chat member into {schema}.chat_members.
    /// </summary>
    public class ChatMemberUpdater : UpdaterBase
    {
        public ChatMemberUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.chat_members (chat_id, person_id, is_admin, is_deleted, is_notifiable, date_updated, is_viewer_only) VALUES ($1, $2, $3, $4, $5, $6, $7)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Integer, NpgsqlDbType.Boolean, NpgsqlDbType.Boolean, NpgsqlDbType.Boolean, NpgsqlDbType.TimestampTz, NpgsqlDbType.Boolean)
        {
        }

        public Task UpdateAsync(DChatMember member)
        {
            // DateUpdatedUtc goes to a timestamptz column, and the four flags map to booleans in
            // the order is_admin, is_deleted, is_notifiable, is_viewer_only.
            return ExecuteAsync(member.ChatId, member.PersonId, member.IsAdmin, member.IsDeleted, member.IsNotifiable, member.DateUpdatedUtc, member.IsViewerOnly);
        }
    }
}
