/*
 * Runs the whole migration program with six arguments on two old main files and their messages
 * files. It then checks the printed progress, the configuration JSON stored in a separate
 * database, the administrator's password hash, and that every migrated dbp table has rows. Two
 * smaller cases use reflection to reach private members: ProgressBar's timer handler after the
 * final report, and the choice in PgMigration.SafeExecute of which PostgreSQL errors to swallow.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using Npgsql;
using PostgresMigration;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;
using Welletec.Pilot.Server.Core;
using Xunit;
using PgMigrationRunner = PgMigration.Core.PgMigration;

namespace Welletec.Pilot.Tests.Migration
{
    public class MigrationEndToEndTests
    {
        [Fact]
        public void ProgramWritesConfigurationAndMigratesBothDatabases()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            // One Launched and one Stopped database, which should appear as IsLaunched true and
            // false in the stored configuration.
            var databases = new[]
            {
                new DatabaseParameters { Id = Guid.NewGuid(), Name = "mig4b_e2e_a", Filename = Path.Combine(dir, "a.dbp"), State = DatabaseState.Launched },
                new DatabaseParameters { Id = Guid.NewGuid(), Name = "mig4b_e2e_b", Filename = Path.Combine(dir, "b.dbp"), State = DatabaseState.Stopped }
            };
            foreach (var db in databases)
            {
                OldFiles.WriteMainFile(db.Filename, PgMigrationRunner.CurrentVersion);
                OldMessagesFile.Write(DatabaseSettings.GetMessagesDatabaseFilename(db.Filename));
            }
            var settings = Path.Combine(dir, "settings.xml");
            SettingsFile.Write(settings, databases);
            // The configuration database is dropped too, because the program writes the
            // configuration into it.
            Pg.DropDatabases("mig4b_e2e_a", "mig4b_e2e_b", "mig4b_e2e_config");

            // After the settings path and server connection come the Redis string, the
            // configuration database name, and the administrator's login and password.
            var (text, _) = Pg.RunProgram(settings, Pg.Connection, "localhost:6379", "mig4b_e2e_config", "admin", "secret");

            Assert.Contains("Migration of mig4b_e2e_a completed.", text);
            Assert.Contains("Migration of mig4b_e2e_b completed.", text);
            // A full bar of ten marks at 100% must appear once all the work has been reported.
            Assert.Contains("[##########] 100%", text);

            // The data column of the configuration table is cast to text so it can be parsed as
            // JSON.
            using var json = JsonDocument.Parse((string)Pg.Scalar("mig4b_e2e_config", "select data::text from configuration"));
            var configuration = json.RootElement;
            Assert.Equal("localhost:6379", configuration.GetProperty("RedisConnectionString").GetString());
            Assert.Equal(new[] { true, false }, configuration.GetProperty("Databases").EnumerateArray().Select(d => d.GetProperty("IsLaunched").GetBoolean()));
            var admin = configuration.GetProperty("AdministratorsPg")[0];
            Assert.Equal("admin", admin.GetProperty("Login").GetString());
            // The hash is split on '$'. Part 2 is the iteration count, part 3 the base64 salt and
            // part 4 the base64 key. Recomputing PBKDF2 with SHA-256 and a 32-byte output from
            // "secret" must reproduce part 4.
            var hash = admin.GetProperty("PasswordHash").GetString().Split('$');
            Assert.Equal(hash[4], Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2("secret", Convert.FromBase64String(hash[3]), int.Parse(hash[2]), HashAlgorithmName.SHA256, 32)));

            foreach (var db in databases)
            {
                using var connection = Pg.Open(db.Name);
                var tables = Pg.Query<string>(connection, "select table_name from information_schema.tables where table_schema = 'dbp'");
                // Every table in the dbp schema must hold at least one row. The table name is
                // passed as the failure message, so a failure names the empty table.
                Assert.All(tables, table => Assert.True(Pg.Query<long>(connection, $"select count(*) from dbp.\"{table}\"")[0] > 0, table));
                // The orphan member (person 99) is skipped, the other two are copied.
                Assert.Equal(new[] { 1, 2 }, Pg.Query<int>(connection, "select person_id from dbp.chat_members order by person_id"));
                // The foreign key from chats to their last message must exist after the data is
                // copied.
                Assert.Single(Pg.Query<string>(connection, "select conname::text from pg_constraint where conname = 'fk_chats_last_message'"));
                // "nulls last" puts the reply, which has no server date, in second place.
                var serverDates = Pg.Query<DateTime?>(connection, "select date_time_server_utc from dbp.messages order by date_time_server_utc nulls last");
                Assert.Equal(new DateTime?[] { OldMessagesFile.ServerDate.ToUniversalTime(), null }, serverDates);
                // Every non-null server date must come back with Kind Utc, not Unspecified or
                // Local.
                Assert.All(serverDates.Where(d => d != null), d => Assert.Equal(DateTimeKind.Utc, d.Value.Kind));
            }
        }

        [Fact]
        public void TickAfterTheFinalReportDrawsNothing()
        {
            // A tick already running or queued when Report(1) disposes the timer.
            var tick = typeof(ProgressBar).GetMethod("TimerHandler", BindingFlags.NonPublic | BindingFlags.Instance);
            // The console is captured here and restored in the finally block, so later cases write
            // to the real console again.
            var (output, stdout) = (new StringWriter(), Console.Out);
            Console.SetOut(output);
            try
            {
                using var bar = new ProgressBar();
                bar.Report(1);
                var drawn = output.ToString();
                // The handler is called directly after the final report, with a single null
                // argument for its one parameter.
                tick.Invoke(bar, new object[] { null });
                // Output equal to the snapshot shows that the late tick drew nothing.
                Assert.Equal(drawn, output.ToString());
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }

        [Fact]
        public void SafeExecuteSkipsOnlyForeignKeyViolations()
        {
            var safeExecute = typeof(PgMigrationRunner).GetMethod("SafeExecute", BindingFlags.NonPublic | BindingFlags.Static);
            // In PostgreSQL, SQLSTATE 23503 is a foreign key violation and 23505 is a unique
            // violation.
            Action orphan = () => throw new PostgresException("orphan row", "ERROR", "ERROR", "23503");
            Action duplicate = () => throw new PostgresException("duplicate row", "ERROR", "ERROR", "23505");

            // The foreign key violation must be swallowed, so this call returns normally.
            safeExecute.Invoke(null, new object[] { orphan });
            // Reflection wraps the thrown exception in a TargetInvocationException, so the inner
            // exception is checked to confirm the original unique violation passed through
            // unchanged.
            var e = Assert.Throws<TargetInvocationException>(() => safeExecute.Invoke(null, new object[] { duplicate }));
            Assert.Equal("23505", Assert.IsType<PostgresException>(e.InnerException).SqlState);
        }
    }
}
