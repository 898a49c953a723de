/*
 * Raw bytes keyed by a Guid identity, which links them to a rule.
 */
using System;

namespace Welletec.Pilot.DataClasses
{
    public class DChangesetData
    {
        public Guid Identity { get; set; }
        public byte[] Data { get; set; }
    }
}
