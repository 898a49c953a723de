/*
 * A changeset with a long id, its creator's id and raw bytes.
 */
namespace Welletec.Pilot.DataClasses
{
    public class DChangeset
    {
        public long Id { get; set; }
        public int CreatorId { get; set; }
        public byte[] Data { get; set; }
    }
}
