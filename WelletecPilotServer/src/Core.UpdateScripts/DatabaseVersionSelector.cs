using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class DatabaseVersionSelector : SelectorBase
    {
        public DatabaseVersionSelector(ConnectionPool pool) : base(pool, "SELECT [version] FROM [database_version]")
        {
        }

        /// <summary>
        /// The file's schema version; 0 when the file holds none.
        /// </summary>
        public async Task<long> GetVersionAsync()
        {
            return (await ReadAllAsync(r => r.GetInt64(0))).FirstOrDefault();
        }
    }
}
