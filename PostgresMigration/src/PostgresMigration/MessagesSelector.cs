/*
 * Loads every row of the messages table as DMessage objects in one list.
 * MessageSelector.GetMessage builds each message from the reader, and the id is then assigned from
 * the id column, which is why the query selects id alongside the other columns.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Messages;

namespace PostgresMigration
{
    internal class MessagesSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public MessagesSelector(SQLiteConnection connection)
        {
            _command =
                new SQLiteCommand(connection) { CommandText = "select id, data, creator_id, date_time_server_utc, date_time_local_utc, chat_id, related_message_id, type from [messages]" };
        }

        public List<DMessage> Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                var messages = new List<DMessage>();
                while (reader.Read())
                {
                    var message = MessageSelector.GetMessage(reader);
                    // Id is set after GetMessage returns, so any id that helper may have assigned
                    // is replaced by the stored one.
                    message.Id = (Guid)reader["id"];
                    messages.Add(message);
                }
                return messages;
            }
        }

        public void Dispose()
        {
            _command.Dispose();
        }
    }
}
