/*
 * Inserts one settings row per call, holding a text key and a text value.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class SettingsUpdater : UpdaterBase
    {
        public SettingsUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.settings (key, value) VALUES ($1, $2)",
                NpgsqlDbType.Text, NpgsqlDbType.Text)
        {
        }

        public Task UpdateAsync(string key, string value)
        {
            // A null value is stored as NULL, since ExecuteAsync maps null to DBNull.
            return ExecuteAsync(key, value);
        }
    }
}
