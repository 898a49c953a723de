using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads the pending notifications as pairs of a person id and the id of the changeset the
    /// person is to be told of.
    /// </summary>
    public class NotificationAllSelector : SelectorBase
    {
        public NotificationAllSelector(ConnectionPool pool) : base(pool, "SELECT [person_id], [changeset_id] FROM [notifications]")
        {
        }

        public Task<List<Tuple<int, long>>> SelectAsync()
        {
            return ReadAllAsync(r => Tuple.Create(r.GetInt32(0), r.GetInt64(1)));
        }
    }
}
