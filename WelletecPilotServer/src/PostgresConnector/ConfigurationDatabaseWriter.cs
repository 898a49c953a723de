using System.Text.Json;
using System.Text.Json.Serialization;
using Npgsql;
using NpgsqlTypes;
using Welletec.Pilot.Server.Core;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Writes the server configuration into its own database: one row of table configuration
    /// holding the whole configuration as JSON.
    /// </summary>
    public static class ConfigurationDatabaseWriter
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Converters = { new JsonStringEnumConverter() }
        };

        /// <summary>
        /// Creates the database dbName, owned by the connection string's user, through the database
        /// the connection string names; an existing database throws.
        /// </summary>
        public static void CreateConfigDb(string connectionString, string dbName, Configuration configuration)
        {
            var builder = new NpgsqlConnectionStringBuilder(connectionString);
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (var creator = new DatabaseCreator(connection))
                {
                    creator.CreateAsync(dbName, builder.Username).GetAwaiter().GetResult();
                }
            }

            builder.Database = dbName;
            using (var connection = new NpgsqlConnection(builder.ToString()))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("CREATE TABLE configuration (id integer PRIMARY KEY, data jsonb NOT NULL)", connection))
                {
                    command.ExecuteNonQuery();
                }
                using (var command = new NpgsqlCommand("INSERT INTO configuration (id, data) VALUES (1, @data)", connection))
                {
                    command.Parameters.AddWithValue("data", NpgsqlDbType.Jsonb, JsonSerializer.Serialize(configuration, JsonOptions));
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
