using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts.S20220210Core
{
    /// <summary>
    /// Reads the ids of every object, so that objects can be rewritten one by one while the list
    /// stays fixed.
    /// </summary>
    public class ObjectsAllGuidsSelector : SelectorBase
    {
        public ObjectsAllGuidsSelector(ConnectionPool pool) : base(pool, "SELECT [id] FROM [objects] ORDER BY [id]")
        {
        }

        public Task<List<Guid>> SelectAsync()
        {
            return ReadAllAsync(r => r.GetGuid(0));
        }
    }
}
