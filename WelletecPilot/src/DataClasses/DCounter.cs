/*
 * A counter found by its name, holding a 64-bit value.
 */
namespace Welletec.Pilot.DataClasses
{
    public class DCounter
    {
        public string Name { get; set; }
        public long Value { get; set; }
    }
}
