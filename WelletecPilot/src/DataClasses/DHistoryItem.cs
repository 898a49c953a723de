using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A saved state of an object: who changed it, when and why.
    /// </summary>
    public class DHistoryItem
    {
        public Guid Id { get; set; }
        public Guid ObjectId { get; set; }
        public string Reason { get; set; }
        public int CreatorId { get; set; }
        public DateTime Created { get; set; }
        public DObject Object { get; set; }
    }
}
