using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A file of the file archive.
    /// </summary>
    public class FAListEntry
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public DateTime ChangeTime { get; set; }
        public bool IsDeleted { get; set; }
    }
}
