/*
 * Inserts one database id into the schema's database_id table on each call.
 */
using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class DatabaseIdUpdater : UpdaterBase
    {
        public DatabaseIdUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.database_id (id) VALUES ($1)",
                NpgsqlDbType.Uuid)
        {
        }

        public Task UpdateAsync(Guid id)
        {
            return ExecuteAsync(id);
        }
    }
}
