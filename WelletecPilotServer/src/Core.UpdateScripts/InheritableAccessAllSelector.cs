/*
 * Loads all inheritable access rows and groups them into a dictionary keyed by object id. Each
 * value is that object's list of org unit and access pairs, in the order the rows were read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads every inheritable access record, grouped by the object that gives it.
    /// </summary>
    public class InheritableAccessAllSelector : SelectorBase
    {
        public InheritableAccessAllSelector(ConnectionPool pool) : base(pool, "SELECT [object_id], [org_unit_id], [access] FROM [inheritable_access]")
        {
        }

        public async Task<Dictionary<Guid, List<DAccessRecord>>> SelectAsync()
        {
            var result = new Dictionary<Guid, List<DAccessRecord>>();
            var rows = await ReadAllAsync(r => (r.GetGuid(0), new DAccessRecord { OrgUnitId = r.GetInt32(1), Access = r.GetInt32(2) }));
            foreach (var (objectId, record) in rows)
            {
                // An object's first row creates its list and later rows append to it, so an object
                // with three rows ends with a list of three records.
                if (!result.TryGetValue(objectId, out var records))
                    result.Add(objectId, records = new List<DAccessRecord>());
                records.Add(record);
            }
            // Objects that have no rows are absent from the result rather than mapped to empty
            // lists.
            return result;
        }
    }
}
