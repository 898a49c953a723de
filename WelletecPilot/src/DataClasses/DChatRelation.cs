using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// Links a chat to an object, optionally through the message that made the link.
    /// </summary>
    public class DChatRelation
    {
        public Guid ObjectId { get; set; }
        public ChatRelationType Type { get; set; }
        public Guid? MessageId { get; set; }
        public bool IsDeleted { get; set; }
    }

    public enum ChatRelationType
    {
        Object,
        Attachment
    }
}
