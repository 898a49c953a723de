/*
 * Reads a schema script embedded as a manifest resource and appends a statement that gives the
 * default schema to the owner. Both then run in one command on the connection.
 */
using System.IO;
using System.Threading.Tasks;
using Npgsql;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Applies a schema script embedded in this library to the connection's database and hands the
    /// schema to its owner.
    /// </summary>
    public class DatabaseSchemaCreator : DisposableCommandBase
    {
        public DatabaseSchemaCreator(NpgsqlConnection connection) : base(connection)
        {
        }

        public async Task CreateSchemaAsync(string owner, string resourceName)
        {
            string script;
            // The resource name must match a resource embedded in this assembly exactly; otherwise
            // FileNotFoundException is thrown before any SQL runs.
            using (var stream = typeof(DatabaseSchemaCreator).Assembly.GetManifestResourceStream(resourceName)
                ?? throw new FileNotFoundException("Schema resource not found", resourceName))
            using (var reader = new StreamReader(stream))
            {
                script = await reader.ReadToEndAsync();
            }

            // The owner is quoted as an identifier because ALTER SCHEMA takes no parameters, and
            // the script must create DefaultSchemaName for this statement to succeed.
            using (var command = new NpgsqlCommand(script + $"\nALTER SCHEMA {DefaultSchemaName} OWNER TO {DatabaseCreator.QuoteIdentifier(owner)};", Connection))
            {
                await command.ExecuteNonQueryAsync();
            }
        }
    }
}
