/*
 * Reads message_person rows, which tie a person to a message in a chat with sent, unread and date
 * flags, into MigrationMessagePerson records. Values are read by ordinal rather than by name, so
 * the column order in the SELECT text must match indexes 0 to 5 below.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PostgresMigration
{
    internal class MessagePersonSelector: IDisposable
    {
        private readonly SQLiteCommand _command;

        public MessagePersonSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = @"select  chat_id,  message_id,  person_id,  isSent,  mark_as_unread,  date from  message_person" };
        }
        public List<MigrationMessagePerson> Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                var personResults = new List<MigrationMessagePerson>();
                while (reader.Read())
                {
                    // The typed getters throw on NULL, so every column is expected to hold a value
                    // for each row.
                    var result = new MigrationMessagePerson()
                    {
                        ChatId = reader.GetGuid(0),
                        MessageId = reader.GetGuid(1),
                        PersonId = reader.GetInt32(2),
                        IsSent = reader.GetBoolean(3),
                        MarkAsUnread = reader.GetBoolean(4),
                        Date = reader.GetDateTime(5)
                    };
                    personResults.Add(result);
                }
                return personResults;
            }
        }

        public void Dispose()
        {
            _command.Dispose();
        }
    }

    /// <summary>
    /// Plain in-memory carrier for one message_person row, visible only inside this assembly and
    /// without behavior of its own.
    /// </summary>
    class MigrationMessagePerson
    {
        public Guid ChatId { get; set; }
        public Guid MessageId { get; set; }
        public int PersonId { get; set; }
        public bool IsSent { get; set; }
        public bool MarkAsUnread { get; set; }
        public DateTime Date { get; set; }
    }
}
