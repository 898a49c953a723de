using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Links a file of a file archive to the object it belongs to.
    /// </summary>
    public class FAMediatorFilesAdder : UpdaterBase
    {
        public FAMediatorFilesAdder(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.famediator (file_id, object_id, fa_id) VALUES ($1, $2, $3)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Uuid, NpgsqlDbType.Uuid)
        {
        }

        public Task AddAsync(Guid fileId, Guid objectId, Guid faId)
        {
            return ExecuteAsync(fileId, objectId, faId);
        }
    }
}
