using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads the value of one setting; null when the key is absent.
    /// </summary>
    public class SettingsSelector : SelectorBase
    {
        private readonly SQLiteParameter _key;

        public SettingsSelector(ConnectionPool pool) : base(pool, "SELECT [value] FROM [settings] WHERE [key] = @key")
        {
            _key = AddParameter("@key", DbType.String);
        }

        public async Task<string> SelectAsync(string key)
        {
            _key.Value = key;
            return (await ReadAllAsync(r => r[0] as string)).FirstOrDefault();
        }
    }
}
