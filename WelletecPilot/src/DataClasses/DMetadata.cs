namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// The database's metadata (its types and attributes) as one versioned blob.
    /// </summary>
    public class DMetadata
    {
        public long Version { get; set; }
        public byte[] Data { get; set; }
    }
}
