/*
 * Reads every file archive entry into FAListEntry objects, with its id, file name, change time and
 * deletion flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads the file archive's list of files.
    /// </summary>
    public class FAListSelector : SelectorBase
    {
        public FAListSelector(ConnectionPool pool) : base(pool, "SELECT [id], [file_name], [change_time], [is_deleted] FROM [falist]")
        {
        }

        public Task<List<FAListEntry>> SelectAsync()
        {
            // FileName becomes null for a NULL column; the other three columns must not be NULL,
            // or their typed getters throw.
            return ReadAllAsync(r => new FAListEntry { Id = r.GetGuid(0), FileName = r[1] as string, ChangeTime = r.GetDateTime(2), IsDeleted = r.GetBoolean(3) });
        }
    }
}
