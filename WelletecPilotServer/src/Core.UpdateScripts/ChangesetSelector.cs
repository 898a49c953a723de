/*
 * Reads changesets whose ids fall in an inclusive range and maps id, creator and payload into
 * DChangeset objects in ascending id order. Both bounds are set on the shared command before each
 * read.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads the changesets whose ids lie between two ids, both included, in id order.
    /// </summary>
    public class ChangesetSelector : SelectorBase
    {
        private readonly SQLiteParameter _from;
        private readonly SQLiteParameter _to;

        public ChangesetSelector(ConnectionPool pool)
            : base(pool, "SELECT [id], [creator_id], [data] FROM [changesets] WHERE [id] >= @from AND [id] <= @to ORDER BY [id]")
        {
            _from = AddParameter("@from", DbType.Int64);
            _to = AddParameter("@to", DbType.Int64);
        }

        /// <summary>
        /// If from is greater than to, the result is empty; SelectAsync(5, 5) reads only changesets
        /// with id 5.
        /// </summary>
        public Task<List<DChangeset>> SelectAsync(long from, long to)
        {
            _from.Value = from;
            _to.Value = to;
            // CreatorId is read with GetInt32, so the column must hold a 32-bit value; a NULL
            // payload gives null Data.
            return ReadAllAsync(r => new DChangeset { Id = r.GetInt64(0), CreatorId = r.GetInt32(1), Data = r[2] as byte[] });
        }
    }
}
