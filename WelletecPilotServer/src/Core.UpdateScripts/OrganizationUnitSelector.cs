/*
 * Reads all organisation units in ascending id order, with a title and an optional parent id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class OrganizationUnitSelector : SelectorBase
    {
        public OrganizationUnitSelector(ConnectionPool pool) : base(pool, "SELECT [id], [title], [parent_id] FROM [organization_units] ORDER BY [id]")
        {
        }

        public Task<List<DOrganisationUnit>> SelectAsync()
        {
            // A NULL parent_id gives a null ParentId, and a NULL title gives a null Title.
            return ReadAllAsync(r => new DOrganisationUnit { Id = r.GetInt32(0), Title = r[1] as string, ParentId = r.IsDBNull(2) ? null : r.GetInt32(2) });
        }
    }
}
