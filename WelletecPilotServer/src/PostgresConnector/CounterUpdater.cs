/*
 * Inserts one counter row per call, writing the name as text and the value as bigint, the same
 * shape that CounterAllSelector reads.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class CounterUpdater : UpdaterBase
    {
        public CounterUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.counters (name, value) VALUES ($1, $2)",
                NpgsqlDbType.Text, NpgsqlDbType.Bigint)
        {
        }

        public Task UpdateAsync(DCounter counter)
        {
            return ExecuteAsync(counter.Name, counter.Value);
        }
    }
}
