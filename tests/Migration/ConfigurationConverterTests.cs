/*
 * Checks how ConfigurationConverter.GetConfiguration turns an old settings XML, written by
 * SettingsFile.Write into a temp file, into a configuration object. One case checks the launch
 * flags, an empty Redis argument and each database's PostgreSQL connection string. The other
 * checks what is read when the CheckChangeCreator element is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;
using PgMigration.Core;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;
using Xunit;

namespace Welletec.Pilot.Tests.Migration
{
    public class ConfigurationConverterTests
    {
        /// <summary>
        /// The converter is expected to keep this Host, Username and Password, and to give each
        /// database a string whose Database is that database's own name instead of postgres.
        /// </summary>
        private const string PgConnection = "Host=pg.local;Username=pilot;Password=p;Database=postgres";

        [Fact]
        public void ConverterSetsLaunchedFromStateNoRedisAndEachDatabasesOwnConnection()
        {
            var path = Path.GetTempFileName();
            // The second entry has IsLaunched = true but State = Failed, and the expected flags
            // are true then false. So the converter takes the flag from State: Launched gives
            // true, and Failed gives false even with IsLaunched set.
            SettingsFile.Write(path,
                new DatabaseParameters { Id = Guid.NewGuid(), Name = "first", State = DatabaseState.Launched },
                new DatabaseParameters { Id = Guid.NewGuid(), Name = "second", State = DatabaseState.Failed, IsLaunched = true });

            // The empty third argument is the Redis string, and it is expected to come back as a
            // null RedisConnectionString.
            var configuration = ConfigurationConverter.GetConfiguration(path, "postgres", "", new List<ServerAdministratorPg>(), PgConnection);

            Assert.Null(configuration.RedisConnectionString);
            Assert.Equal(new[] { true, false }, configuration.Databases.Select(d => d.IsLaunched));
            // Each PgConnectionString is parsed back rather than compared as text, so key order or
            // spelling in the converter's output does not matter.
            var builders = configuration.Databases.Select(d => new NpgsqlConnectionStringBuilder(d.PgConnectionString)).ToList();
            Assert.Equal(new[] { "first", "second" }, builders.Select(b => b.Database));
            Assert.All(builders, b => Assert.Equal(("pg.local", "pilot", "p"), (b.Host, b.Username, b.Password)));
        }

        [Fact]
        public void SettingsFileWithoutCheckChangeCreatorKeepsItOn()
        {
            var path = Path.GetTempFileName();
            // The file is written with no databases. The Contains check proves the writer emits
            // the element as true, so removing that exact text leaves the setting missing rather
            // than false.
            SettingsFile.Write(path);
            var xml = File.ReadAllText(path);
            Assert.Contains("<CheckChangeCreator>true</CheckChangeCreator>", xml);
            File.WriteAllText(path, xml.Replace("<CheckChangeCreator>true</CheckChangeCreator>", ""));

            var configuration = ConfigurationConverter.GetConfiguration(path, "postgres", "localhost:6379", new List<ServerAdministratorPg>(), PgConnection);

            // A missing element must read as on, and this file must also give X-Real-IP as the
            // header name.
            Assert.True(configuration.CheckChangeCreator);
            Assert.Equal("X-Real-IP", configuration.RealIpHeaderName);
        }
    }
}
