/*
 * Reads the id and name of every rule into DRule objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class RulesAllSelector : SelectorBase
    {
        public RulesAllSelector(ConnectionPool pool) : base(pool, "SELECT [id], [name] FROM [rules]")
        {
        }

        public Task<List<DRule>> SelectAsync()
        {
            // Name is null when the column is NULL; Id must be a non-NULL GUID.
            return ReadAllAsync(r => new DRule { Id = r.GetGuid(0), Name = r[1] as string });
        }
    }
}
