/*
 * Inserts one rule_changeset_data row per call, pairing two uuids.
 */
using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class RuleChangesetDataUpdater : UpdaterBase
    {
        public RuleChangesetDataUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.rule_changeset_data (rule_id, data_identity) VALUES ($1, $2)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid)
        {
        }

        public Task UpdateAsync(Guid ruleId, Guid dataIdentity)
        {
            // ruleId fills $1 and dataIdentity fills $2. Both are uuids, so swapping the arguments
            // would still insert without error.
            return ExecuteAsync(ruleId, dataIdentity);
        }
    }
}
