using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Inserts a chat member into {schema}.chat_members.
    /// </summary>
    public class ChatMemberUpdater : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        public ChatMemberUpdater(NpgsqlConnection connection) : base(connection)
        {
            _command = new NpgsqlCommand($"INSERT INTO {SchemaName}.chat_members (chat_id, person_id, is_admin, is_deleted, is_notifiable, date_updated, is_viewer_only) " +
                                         "VALUES (@chat_id, @person_id, @is_admin, @is_deleted, @is_notifiable, @date_updated, @is_viewer_only)", connection);
            _command.Parameters.Add("chat_id", NpgsqlDbType.Uuid);
            _command.Parameters.Add("person_id", NpgsqlDbType.Integer);
            _command.Parameters.Add("is_admin", NpgsqlDbType.Boolean);
            _command.Parameters.Add("is_deleted", NpgsqlDbType.Boolean);
            _command.Parameters.Add("is_notifiable", NpgsqlDbType.Boolean);
            _command.Parameters.Add("date_updated", NpgsqlDbType.TimestampTz);
            _command.Parameters.Add("is_viewer_only", NpgsqlDbType.Boolean);
        }

        public async Task UpdateAsync(DChatMember member)
        {
            _command.Parameters["chat_id"].Value = member.ChatId;
            _command.Parameters["person_id"].Value = member.PersonId;
            _command.Parameters["is_admin"].Value = member.IsAdmin;
            _command.Parameters["is_deleted"].Value = member.IsDeleted;
            _command.Parameters["is_notifiable"].Value = member.IsNotifiable;
            _command.Parameters["date_updated"].Value = member.DateUpdatedUtc;
            _command.Parameters["is_viewer_only"].Value = member.IsViewerOnly;
            await _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
