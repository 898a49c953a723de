/*
 * Inserts one schema version row into database_version on each call.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class DatabaseVersionUpdater : UpdaterBase
    {
        public DatabaseVersionUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.database_version (version) VALUES ($1)",
                NpgsqlDbType.Integer)
        {
        }

        /// <summary>
        /// The version is bound as a PostgreSQL integer, so callers pass it as an int.
        /// </summary>
        public Task UpdateAsync(int version)
        {
            return ExecuteAsync(version);
        }
    }
}
