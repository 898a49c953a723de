/*
 * Builds the runtime Configuration for the migration from an XML settings file plus values the
 * caller supplies. GetConfiguration deserializes the file through ConfigurationMigrationSerializer
 * and copies its logging, OIDC and ignore-list settings. It then has GetDatabases produce one
 * DatabaseParameters entry for each database listed in the file. Each entry gets its own Postgres
 * connection string, derived from one base connection string.
 */
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.PostgresConnector;
using Welletec.Pilot.RedisConnector;
using Welletec.Pilot.Server.Core;
using Npgsql;

namespace PgMigration.Core
{
    public class ConfigurationConverter
    {
        /// <summary>
        /// The default database name, the Redis string and the administrators come from the
        /// arguments, not the file, and IsScalabeMode is set to true whatever the file says.
        /// </summary>
        public static Configuration GetConfiguration(string settingsPath, string defaultDbName, string redisConnectionString, List<ServerAdministratorPg> administrators,
            string postgresConnectionString)
        {
            var configuration = ConfigurationMigrationSerializer.Deserialize(settingsPath);
            return new Configuration
            {
                DefaultDbName = defaultDbName,
                RedisConnectionString = !string.IsNullOrEmpty(redisConnectionString) ? RedisStatics.GetRedisConnectionString(redisConnectionString) : null,
                Databases = GetDatabases(configuration, postgresConnectionString),
                AdministratorsPg = administrators,
                IsExtendedLoggingEnabled = configuration.IsExtendedLoggingEnabled,
                IsAutomationLoggingEnabled = configuration.IsAutomationLoggingEnabled,
                CheckChangeCreator = configuration.CheckChangeCreator,
                IsFileReadJournalingEnabled = configuration.IsFileReadJournalingEnabled,
                RealIpHeaderName = configuration.RealIpHeaderName,
                IsScalabeMode = true,
                OidcServer = configuration.OidcServer,
                IgnoreUserActionsLogging = configuration.IgnoreUserActions,
                IgnoreAdminActionsLogging = configuration.IgnoreAdminActions,
            };
        }

        private static List<DatabaseParameters> GetDatabases(ConfigurationMigration configuration, string connectionString)
        {
            var databases = new List<DatabaseParameters>();
            // One builder is reused for every entry and only Database is overwritten each time, so
            // host, credentials and other options from the base string carry over. For example, a
            // base string with Host=db1 and entries named A and B yields two strings that differ
            // only in Database.
            var builder = new NpgsqlConnectionStringBuilder(connectionString);

            foreach (var configurationDatabase in configuration.Databases)
            {
                var databaseParameter = new DatabaseParameters();
                databaseParameter.Id = configurationDatabase.Id;
                databaseParameter.Name = configurationDatabase.Name;
                // IsLaunched is derived from State and is true only for DatabaseState.Launched.
                databaseParameter.IsLaunched = configurationDatabase.State == DatabaseState.Launched;
                databaseParameter.State = configurationDatabase.State;
                databaseParameter.FileArchiveFolders = configurationDatabase.FileArchiveFolders;
                builder.Database = configurationDatabase.Name;
                databaseParameter.PgConnectionString = ConnectionSettings.GetPgConnectionString(builder.ToString());
                // Migrated databases always start with WarmUp off.
                databaseParameter.WarmUp = false;
                databases.Add(databaseParameter);
            }
            return databases;
   }
    }
}
