/*
 * Reads the relations table into pairs of a DChatRelation and its chat id. The chat id is returned
 * beside the relation rather than stored on it, and the caller unpacks the Tuple.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Welletec.Pilot.DataClasses;

namespace PostgresMigration
{
    internal class RelationsSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public RelationsSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = "select  object_id,  chat_id,  type,  message_Id,  is_deleted from  [relations]" };
        }

        public List<Tuple<DChatRelation, Guid>> Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                var relations = new List<Tuple<DChatRelation, Guid>>();
                while (reader.Read())
                {
                    var relation = new DChatRelation();
                    
                    relation.ObjectId = (Guid)reader["object_id"];
                    // type is stored as an integer and cast to ChatRelationType, and a value with
                    // no matching enum member is kept as its raw number.
                    relation.Type = (ChatRelationType)Convert.ToInt32(reader["type"]);

                    // A NULL message_id is returned by the reader as DBNull.Value, for which the
                    // as-cast yields null. MessageId is therefore null when no message is linked
                    // and holds the Guid otherwise.
                    var o = reader["message_id"];
                    if (o != null)
                    {
                        relation.MessageId = o as Guid?;
                    }
                    relation.IsDeleted = (bool) reader["is_deleted"];
                    relations.Add(new Tuple<DChatRelation, Guid>(relation, (Guid) reader["chat_id"]));
                }
                return relations;
            }
        }

        public void Dispose()
        {
            _command?.Dispose();
        }
    }
}
