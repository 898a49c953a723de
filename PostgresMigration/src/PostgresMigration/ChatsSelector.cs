/*
 * Reads every row of the SQLite chats table into DChat objects held in one list. The query is set
 * up once in the constructor and runs again on each Select call. Dispose releases only the
 * command, and the connection stays owned by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Messages;

namespace PostgresMigration
{
    internal class ChatsSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public ChatsSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = @"select [chats].[id] as chatId, [chats].name as chatName, [chats].description as chatDescription, [chats].[creator_id] as chatCreator, [chats].[type] as chatType, [chats].[last_message_id] as chatLastMessage, [chats].[creation_date_utc] as creationDateUtc from  [chats];" };
        }

        public List<DChat> Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                var chats = new List<DChat>();
                while (reader.Read())
                {
                    // ChatSelector.GetChat maps the row, and Id is then taken from ordinal 0, the
                    // chatId column, so the column order of the SELECT matters here.
                    var chat = ChatSelector.GetChat(reader);
                    chat.Id = reader.GetGuid(0);
                    chats.Add(chat);
                }

                return chats;
            }
        }

        public void Dispose()
        {
            _command.Dispose();
        }
    }
}
