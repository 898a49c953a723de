/*
 * Inserts one people row per person, taking the icon bytes as a separate argument rather than from
 * DPerson.
 */
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.PostgresConnector
{
    public class PersonUpdater : UpdaterBase
    {
        public PersonUpdater(NpgsqlConnection connection)
            : base(connection, $"INSERT INTO {SchemaName}.people (id, login, display_name, icon) VALUES ($1, $2, $3, $4)",
                NpgsqlDbType.Integer, NpgsqlDbType.Text, NpgsqlDbType.Text, NpgsqlDbType.Bytea)
        {
        }

        public Task UpdateAsync(DPerson person, byte[] icon)
        {
            // A null icon is stored as NULL, since ExecuteAsync maps null to DBNull.
            return ExecuteAsync(person.Id, person.Login, person.DisplayName, icon);
        }
    }
}
