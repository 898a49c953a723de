/*
 * Inserts one falist row per call, reusing the single command that UpdaterBase builds in the
 * constructor.
 */
using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    public class FAListEntryInserter : UpdaterBase
    {
        public FAListEntryInserter(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.falist (id, file_name, change_time, is_deleted) VALUES ($1, $2, $3, $4)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Text, NpgsqlDbType.TimestampTz, NpgsqlDbType.Boolean)
        {
        }

        public Task InsertAsync(Guid id, string fileName, DateTime changeTime, bool isDeleted)
        {
            // The values fill $1 to $4 in this order, matching the four types given to the base
            // constructor.
            return ExecuteAsync(id, fileName, changeTime, isDeleted);
        }
    }
}
