/*
 * Inserts one metadata row per call, holding a version number and its data bytes.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class MetadataUpdater : UpdaterBase
    {
        public MetadataUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.metadata (version, data) VALUES ($1, $2)",
                NpgsqlDbType.Bigint, NpgsqlDbType.Bytea)
        {
        }

        public Task UpdateAsync(DMetadata metadata)
        {
            // Version fills $1 as Bigint and Data fills $2 as Bytea; a null Data is written as
            // NULL.
            return ExecuteAsync(metadata.Version, metadata.Data);
        }
    }
}
