using System;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// A rule of the database; the changeset data it applies is linked to it by identity.
    /// </summary>
    public class DRule
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
