using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Replaces the inheritable access records of an object: its old records are removed, and
    /// the given ones are written when the updater saves (isSave), so otherwise it only removes.
    /// </summary>
    public class InheritableAccessUpdater : UpdaterBase
    {
        private readonly bool _isSave;
        private readonly NpgsqlCommand _delete;

        public InheritableAccessUpdater(NpgsqlConnection connection, bool isSave)
            : base(connection, $"INSERT INTO {SchemaName}.inheritable_access (object_id, org_unit_id, access) VALUES ($1, $2, $3)",
                NpgsqlDbType.Uuid, NpgsqlDbType.Integer, NpgsqlDbType.Integer)
        {
            _isSave = isSave;
            _delete = new NpgsqlCommand($"DELETE FROM {SchemaName}.inheritable_access WHERE object_id = $1", connection);
            _delete.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Uuid });
        }

        public async Task UpdateAsync(Guid objectId, List<DAccessRecord> records)
        {
            _delete.Parameters[0].Value = objectId;
            await _delete.ExecuteNonQueryAsync();
            if (!_isSave)
                return;
            foreach (var record in records)
                await ExecuteAsync(objectId, record.OrgUnitId, record.Access);
        }

        public override void Dispose()
        {
            _delete.Dispose();
            base.Dispose();
        }
    }
}
