/*
 * Reads every setting key from the settings table, without the values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    public class SettingsAllKeysSelector : SelectorBase
    {
        public SettingsAllKeysSelector(ConnectionPool pool) : base(pool, "SELECT [key] FROM [settings]")
        {
        }

        public Task<List<string>> SelectAsync()
        {
            // GetString throws on a NULL key, so every row must have one.
            return ReadAllAsync(r => r.GetString(0));
        }
    }
}
