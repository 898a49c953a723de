using System;
using System.Data;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Messages
{
    public static class MessageSelector
    {
        /// <summary>
        /// Reads a message from the columns id, data, creator_id, date_time_server_utc,
        /// date_time_local_utc, chat_id, related_message_id and type; NULL values stay null.
        /// </summary>
        public static DMessage GetMessage(IDataRecord record)
        {
            return new DMessage
            {
                Id = (Guid)record["id"],
                Data = record["data"] as byte[],
                CreatorId = Convert.ToInt32(record["creator_id"]),
                ServerDate = record["date_time_server_utc"] as DateTime?,
                LocalDate = (DateTime)record["date_time_local_utc"],
                ChatId = (Guid)record["chat_id"],
                RelatedMessageId = record["related_message_id"] as Guid?,
                Type = Convert.ToInt32(record["type"])
            };
        }
    }
}
