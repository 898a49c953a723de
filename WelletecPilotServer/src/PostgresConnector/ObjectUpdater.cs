/*
 * Inserts one objects row per DObject, holding its id, parent, type and creator, using the command
 * that UpdaterBase builds once.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class ObjectUpdater : UpdaterBase
    {
        public ObjectUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.objects (id, parent_id, type_id, creator_id) VALUES ($1, $2, $3, $4)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Integer, NpgsqlDbType.Integer)
        {
        }

        public Task UpdateAsync(DObject dObject)
        {
            // Any null value here is stored as NULL, since ExecuteAsync maps null to DBNull.
            return ExecuteAsync(dObject.Id, dObject.ParentId, dObject.TypeId, dObject.CreatorId);
        }
    }
}
