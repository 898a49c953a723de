/*
 * A person with an integer id, a login and a display name.
 */
namespace Welletec.Pilot.DataClasses
{
    public class DPerson
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string DisplayName { get; set; }
    }
}
