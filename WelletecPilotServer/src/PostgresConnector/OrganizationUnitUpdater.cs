/*
 * Inserts one organization_units row per unit, with an integer id and parent id and a text title.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class OrganizationUnitUpdater : UpdaterBase
    {
        public OrganizationUnitUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.organization_units (id, title, parent_id) VALUES ($1, $2, $3)",
                NpgsqlDbType.Integer, NpgsqlDbType.Text, NpgsqlDbType.Integer)
        {
        }

        public Task UpdateAsync(DOrganisationUnit unit)
        {
            // The values go in column order; a null Title is written as NULL.
            return ExecuteAsync(unit.Id, unit.Title, unit.ParentId);
        }
    }
}
