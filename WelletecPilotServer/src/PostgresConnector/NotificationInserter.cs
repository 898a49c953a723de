/*
 * Inserts one notifications row per call, pairing a person id with a changeset id.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class NotificationInserter : UpdaterBase
    {
        public NotificationInserter(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.notifications (person_id, changeset_id) VALUES ($1, $2)",
                NpgsqlDbType.Integer, NpgsqlDbType.Bigint)
        {
        }

        public Task InsertAsync(int personId, long changesetId)
        {
            // personId fills $1 as Integer and changesetId fills $2 as Bigint, in the order the
            // base constructor declared.
            return ExecuteAsync(personId, changesetId);
        }
    }
}
