/*
 * Reads the changeset data rows joined to one rule through rule_changeset_data, as identity and
 * payload pairs. The constructor adds the @ruleId parameter once, and each SelectAsync call sets
 * its value before the shared command runs, so calls on one instance should be awaited one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads the changeset data linked to one rule.
    /// </summary>
    public class ChangesetDataByRuleIdSelector : SelectorBase
    {
        private readonly SQLiteParameter _ruleId;

        public ChangesetDataByRuleIdSelector(ConnectionPool pool)
            : base(pool, "SELECT d.[identity], d.[data] FROM [changeset_data] d JOIN [rule_changeset_data] l ON l.[data_identity] = d.[identity] WHERE l.[rule_id] = @ruleId")
        {
            _ruleId = AddParameter("@ruleId", DbType.Guid);
        }

        public Task<List<DChangesetData>> SelectAsync(Guid ruleId)
        {
            _ruleId.Value = ruleId;
            // Data is null when the column holds NULL, because of the as cast.
            return ReadAllAsync(r => new DChangesetData { Identity = r.GetGuid(0), Data = r[1] as byte[] });
        }
    }
}
