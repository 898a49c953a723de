/*
 * Inserts one changeset row per call, made of its id, its creator and its payload.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class ChangesetUpdater : UpdaterBase
    {
        public ChangesetUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.changesets (id, creator_id, data) VALUES ($1, $2, $3)",
                NpgsqlDbType.Bigint, NpgsqlDbType.Integer, NpgsqlDbType.Bytea)
        {
        }

        public Task UpdateAsync(DChangeset changeset)
        {
            // The values bind by position to $1 bigint, $2 integer and $3 bytea.
            return ExecuteAsync(changeset.Id, changeset.CreatorId, changeset.Data);
        }
    }
}
