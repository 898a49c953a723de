using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts.S20220210Core
{
    /// <summary>
    /// Reads every object with its subscribers, one object at a time, in the order of the id list
    /// that ObjectsAllGuidsSelector gives.
    /// </summary>
    public class ObjectsAllSelectorLimit : SelectorBase
    {
        private readonly SQLiteParameter _id;

        public ObjectsAllSelectorLimit(ConnectionPool pool)
            : base(pool, "SELECT o.[id], o.[parent_id], o.[type_id], o.[creator_id], s.[person_id] FROM [objects] o LEFT JOIN [subscriptions] s ON s.[object_id] = o.[id] WHERE o.[id] = @id")
        {
            _id = AddParameter("@id", DbType.Guid);
        }

        public IEnumerable<DObject> EnumerateToUpdate(ObjectsAllGuidsSelector guidsSelector, CancellationToken ct)
        {
            foreach (var id in guidsSelector.SelectAsync().GetAwaiter().GetResult())
            {
                ct.ThrowIfCancellationRequested();
                _id.Value = id;
                // One row per subscriber; an object without subscribers gives one row with NULL.
                var rows = ReadAllAsync(r => (obj: new DObject { Id = r.GetGuid(0), ParentId = r.GetGuid(1), TypeId = r.GetInt32(2), CreatorId = r.GetInt32(3) },
                    subscriber: r.IsDBNull(4) ? (int?)null : r.GetInt32(4))).GetAwaiter().GetResult();
                if (rows.Count == 0)
                    continue;
                var dObject = rows[0].obj;
                dObject.Subscribers = rows.Where(x => x.subscriber.HasValue).Select(x => x.subscriber.Value).ToList();
                yield return dObject;
            }
        }
    }
}
