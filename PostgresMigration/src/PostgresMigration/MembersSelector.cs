/*
 * Loads all chat membership rows from chat_members into DChatMember objects, one per row, in a
 * single list. The query runs on a connection owned by the caller, and only the command is
 * disposed here.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Welletec.Pilot.DataClasses;

namespace PostgresMigration
{
    internal class MembersSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public MembersSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = @" select chat_id, person_id, is_admin, is_deleted, is_notifiable, date_updated, is_viewer_only from [chat_members]" };
        }

        public List<DChatMember> Load()
        {
            using (var reader = _command.ExecuteReader())
            {
                var result = new List<DChatMember>();
                while (reader.Read())
                {
                    var member = new DChatMember();
                    member.ChatId = (Guid)reader["chat_id"];
                    // person_id goes through Convert.ToInt32 so that any integer type the provider
                    // returns is accepted. The boolean and date columns are cast directly and
                    // would throw on NULL or on a different stored type.
                    member.PersonId = Convert.ToInt32(reader["person_id"]);
                    member.IsAdmin = (bool)reader["is_admin"];
                    member.IsDeleted = (bool)reader["is_deleted"];
                    member.IsNotifiable = (bool)reader["is_notifiable"];
                    member.IsViewerOnly = (bool)reader["is_viewer_only"];
                    member.DateUpdatedUtc = (DateTime)reader["date_updated"];
                    result.Add(member);
                }
                return result;
            }
        }

        public void Dispose()
        {
            _command?.Dispose();
        }
    }
}
