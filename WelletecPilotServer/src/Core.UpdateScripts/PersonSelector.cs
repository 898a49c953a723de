/*
 * Reads all people ordered by id and maps id, login and display name. PersonFinder also uses the
 * shared Read mapper, because its query puts the same three columns first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads every person without the icon.
    /// </summary>
    public class PersonSelector : SelectorBase
    {
        public PersonSelector(ConnectionPool pool) : base(pool, "SELECT [id], [login], [display_name] FROM [people] ORDER BY [id]")
        {
        }

        public Task<List<DPerson>> SelectAsync()
        {
            return ReadAllAsync(Read);
        }

        /// <summary>
        /// Reads columns by position 0 to 2, so any query passed here must select id, login and
        /// display_name first, in that order.
        /// </summary>
        internal static DPerson Read(System.Data.Common.DbDataReader r)
        {
            return new DPerson { Id = r.GetInt32(0), Login = r[1] as string, DisplayName = r[2] as string };
        }
    }
}
