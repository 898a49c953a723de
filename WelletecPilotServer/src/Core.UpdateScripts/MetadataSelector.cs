/*
 * Reads the single metadata row, its version and payload, into a DMetadata.
 */
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class MetadataSelector : SelectorBase
    {
        public MetadataSelector(ConnectionPool pool) : base(pool, "SELECT [version], [data] FROM [metadata]")
        {
        }

        public async Task<DMetadata> SelectAsync()
        {
            // Single throws unless the table holds exactly one row; a NULL data column gives null
            // Data.
            return (await ReadAllAsync(r => new DMetadata { Version = r.GetInt64(0), Data = r[1] as byte[] })).Single();
        }
    }
}
