using System;
using System.Data;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Messages
{
    public static class ChatSelector
    {
        /// <summary>
        /// Reads a chat from the columns chatId, chatName, chatDescription, chatCreator, chatType,
        /// chatLastMessage and creationDateUtc; NULL name, description and last message stay null.
        /// </summary>
        public static DChat GetChat(IDataRecord record)
        {
            return new DChat
            {
                Id = (Guid)record["chatId"],
                Name = record["chatName"] as string,
                Description = record["chatDescription"] as string,
                CreatorId = Convert.ToInt32(record["chatCreator"]),
                Type = Convert.ToInt32(record["chatType"]),
                LastMessageId = record["chatLastMessage"] as Guid?,
                CreationDateUtc = (DateTime)record["creationDateUtc"]
            };
        }
    }
}
