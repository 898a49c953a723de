/*
 * An organisation unit; a null ParentId marks a unit with no parent.
 */
namespace Welletec.Pilot.DataClasses
{
    public class DOrganisationUnit
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int? ParentId { get; set; }
    }
}
