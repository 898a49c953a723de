using System.Threading.Tasks;
using Npgsql;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Creates a PostgreSQL database through a connection to another database of the same server.
    /// </summary>
    public class DatabaseCreator : DisposableCommandBase
    {
        public DatabaseCreator(NpgsqlConnection connection) : base(connection)
        {
        }

        public async Task CreateAsync(string name, string owner)
        {
            // CREATE DATABASE takes no parameters, so the names are quoted as identifiers.
            using (var command = new NpgsqlCommand($"CREATE DATABASE {QuoteIdentifier(name)} OWNER {QuoteIdentifier(owner)}", Connection))
            {
                await command.ExecuteNonQueryAsync();
            }
        }

        public static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
