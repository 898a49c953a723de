/*
 * Holds one row per chat and person, with flags for admin rights, removal, notifications and
 * view-only access, and the time it last changed.
 */
using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A person's membership in a chat.
    /// </summary>
    public class DChatMember
    {
        public Guid ChatId { get; set; }
        public int PersonId { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsNotifiable { get; set; }
        public bool IsViewerOnly { get; set; }
        public DateTime DateUpdatedUtc { get; set; }
    }
}
