/*
 * Builds an old-format SQLite messages file with the chat, member, message, read-mark and relation
 * rows that its summary lists. It refers to the people and the object written by OldFiles and runs
 * every statement through OldFiles.Execute. Unlike OldFiles.WriteMainFile it opens no transaction,
 * so each statement commits on its own.
 */
using System;
using System.Data.SQLite;

namespace Welletec.Pilot.Tests.Migration
{
    /// <summary>
    /// Writes an old messages file: one chat of people 1 and 2 with two messages (the second without
    /// a server date), a read mark, a relation to OldFiles.ObjectId, and one orphan chat member
    /// (person 99, who is not in the main file).
    /// </summary>
    public static class OldMessagesFile
    {
        public static readonly Guid ChatId = new Guid("6f1c2a6e-0d5e-4c57-9a4e-1a2b3c4d5e01");
        public static readonly Guid MessageId = new Guid("6f1c2a6e-0d5e-4c57-9a4e-1a2b3c4d5e02");
        public static readonly Guid ReplyId = new Guid("6f1c2a6e-0d5e-4c57-9a4e-1a2b3c4d5e03");
        /// <summary>
        /// This is the same wall time as OldFiles.Date, with Kind Unspecified. The end-to-end test
        /// expects its ToUniversalTime.
        /// </summary>
        public static readonly DateTime ServerDate = new DateTime(2024, 3, 1, 12, 30, 0);

        public static void Write(string path)
        {
            using var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString);
            connection.Open();
            OldFiles.Execute(connection, @"
create table chats (id guid primary key, name text, description text, creator_id int, type int, last_message_id guid, creation_date_utc datetime);
create table chat_members (chat_id guid, person_id int, is_admin bit, is_deleted bit, is_notifiable bit, date_updated datetime, is_viewer_only bit);
create table messages (id guid primary key, data blob, creator_id int, date_time_server_utc datetime, date_time_local_utc datetime, chat_id guid, related_message_id guid, type int);
create table message_person (chat_id guid, message_id guid, person_id int, isSent bit, mark_as_unread bit, date datetime);
create table relations (object_id guid, chat_id guid, type int, message_id guid, is_deleted bit);");
            // The chat's last message is MessageId, the row that the migrated
            // fk_chats_last_message constraint must point to.
            OldFiles.Execute(connection, "insert into chats values (@p0, 'chat', null, 1, 0, @p1, @p2)", ChatId, MessageId, ServerDate);
            // Person 99 exists in no main file's people table, so the migration is expected to
            // skip that member and keep only 1 and 2.
            foreach (var person in new[] { 1, 2, 99 })
                OldFiles.Execute(connection, "insert into chat_members values (@p0, @p1, 1, 0, 1, @p2, 0)", ChatId, person, ServerDate);
            // @p2 fills both the server date and the local date.
            OldFiles.Execute(connection, "insert into messages values (@p0, @p1, 1, @p2, @p2, @p3, null, 0)", MessageId, new byte[] { 1, 2 }, ServerDate, ChatId);
            // The reply has null data and a null server date and is related to MessageId. It
            // supplies the null in the expected list of server dates.
            OldFiles.Execute(connection, "insert into messages values (@p0, null, 2, null, @p1, @p2, @p3, 0)", ReplyId, ServerDate, ChatId, MessageId);
            // Read mark of person 2 on the first message.
            OldFiles.Execute(connection, "insert into message_person values (@p0, @p1, 2, 1, 0, @p2)", ChatId, MessageId, ServerDate);
            OldFiles.Execute(connection, "insert into relations values (@p0, @p1, 1, @p2, 0)", OldFiles.ObjectId, ChatId, MessageId);
        }
    }
}
