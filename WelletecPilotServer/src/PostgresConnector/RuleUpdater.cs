/*
 * Inserts one rules row per call, holding the rule's uuid and its name, through the reused
 * UpdaterBase command.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class RuleUpdater : UpdaterBase
    {
        public RuleUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.rules (id, name) VALUES ($1, $2)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Text)
        {
        }

        public Task UpdateAsync(DRule rule)
        {
            // A null Name is written as NULL.
            return ExecuteAsync(rule.Id, rule.Name);
        }
    }
}
