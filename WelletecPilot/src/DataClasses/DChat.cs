using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A chat; LastMessageId is null while the chat holds no message.
    /// </summary>
    public class DChat
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int CreatorId { get; set; }
        public int Type { get; set; }
        public Guid? LastMessageId { get; set; }
        public DateTime CreationDateUtc { get; set; }
    }
}
