namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// Access that an object gives an organisation unit and passes on to its children.
    /// </summary>
    public class DAccessRecord
    {
        public int OrgUnitId { get; set; }
        public int Access { get; set; }
    }
}
