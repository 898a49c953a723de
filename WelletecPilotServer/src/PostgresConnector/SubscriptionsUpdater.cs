/*
 * Inserts one subscriptions row per call, pairing an object's uuid with a person's integer id.
 */
using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class SubscriptionsUpdater : UpdaterBase
    {
        public SubscriptionsUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.subscriptions (object_id, person_id) VALUES ($1, $2)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Integer)
        {
        }

        public Task UpdateAsync(Guid objectId, int personId)
        {
            // objectId fills $1 and personId fills $2, matching the types the base constructor
            // lists.
            return ExecuteAsync(objectId, personId);
        }
    }
}
