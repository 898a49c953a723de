using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A chat message. ServerDate is null until the server has received the message.
    /// </summary>
    public class DMessage
    {
        public Guid Id { get; set; }
        public Guid ChatId { get; set; }
        public int CreatorId { get; set; }
        public byte[] Data { get; set; }
        public DateTime? ServerDate { get; set; }
        public DateTime LocalDate { get; set; }
        public Guid? RelatedMessageId { get; set; }
        public int Type { get; set; }
    }
}
