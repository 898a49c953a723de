/*
 * Counts the rows of the objects table.
 */
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class ObjectsCountSelector : SelectorBase
    {
        public ObjectsCountSelector(ConnectionPool pool) : base(pool, "SELECT Count(1) FROM [objects]")
        {
        }

        public async Task<int> SelectAsync()
        {
            // A Count query returns exactly one row even for an empty table, giving 0, so Single
            // does not throw.
            return (await ReadAllAsync(r => r.GetInt32(0))).Single();
        }
    }
}
