/*
 * Reads every row of the counters table as a name and a 64-bit value, in no set order because the
 * query has no ORDER BY.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class CounterAllSelector : SelectorBase
    {
        public CounterAllSelector(ConnectionPool pool) : base(pool, "SELECT [name], [value] FROM [counters]")
        {
        }

        public Task<List<DCounter>> SelectAsync()
        {
            // GetString and GetInt64 throw on NULL, so both columns must be filled.
            return ReadAllAsync(r => new DCounter { Name = r.GetString(0), Value = r.GetInt64(1) });
        }
    }
}
