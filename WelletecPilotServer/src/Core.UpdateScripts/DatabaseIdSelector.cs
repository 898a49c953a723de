/*
 * Reads the database's id from the database_id table.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class DatabaseIdSelector : SelectorBase
    {
        public DatabaseIdSelector(ConnectionPool pool) : base(pool, "SELECT [id] FROM [database_id]")
        {
        }

        public async Task<Guid> GetIdAsync()
        {
            // Single throws when the table has no rows or more than one, so exactly one id must
            // exist.
            return (await ReadAllAsync(r => r.GetGuid(0))).Single();
        }
    }
}
