using Npgsql;

namespace Welletec.Pilot.PostgresConnector
{
    public static class ConnectionSettings
    {
        /// <summary>
        /// The PostgreSQL connection string the configuration stores for a database, in Npgsql's
        /// canonical form; an invalid string throws.
        /// </summary>
        public static string GetPgConnectionString(string connectionString)
        {
            return new NpgsqlConnectionStringBuilder(connectionString).ConnectionString;
        }
    }
}
