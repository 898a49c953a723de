/*
 * Inserts changeset data rows into PostgreSQL. A row whose identity already exists is skipped
 * without an error, so data that several rules share is stored once.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Writes changeset data once, however many rules share it.
    /// </summary>
    public class ChangesetDataUpdater : UpdaterBase
    {
        public ChangesetDataUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.changeset_data (identity, data) VALUES ($1, $2) ON CONFLICT (identity) DO NOTHING",
                NpgsqlDbType.Uuid, NpgsqlDbType.Bytea)
        {
        }

        public Task UpdateAsync(DChangesetData data)
        {
            // The values bind by position to $1 uuid and $2 bytea.
            return ExecuteAsync(data.Identity, data.Data);
        }
    }
}
