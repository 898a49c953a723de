/*
 * Runs the migration program's entry point in-process through Pg.RunProgram, on settings files
 * that list old SQLite main files, and checks both its console output and what it leaves in
 * PostgreSQL. Four cases are covered. A file one version behind gets a version error while the
 * next database still migrates. A database whose file does not exist is skipped without errors.
 * The history selector reads past its first page. Too few arguments print a usage message. Each
 * case works in a fresh temp directory and drops its target databases first, so an earlier run
 * leaves no trace.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PostgresMigration;
using Welletec.Pilot.Core;
using Welletec.Pilot.Server;
using Welletec.Pilot.Server.Core;
using Xunit;
using PgMigrationRunner = PgMigration.Core.PgMigration;

namespace Welletec.Pilot.Tests.Migration
{
    public class MainFileMigrationTests
    {
        [Fact]
        public void OtherVersionPrintsVersionErrorAndNextDatabaseStillMigrates()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var old = new DatabaseParameters { Id = Guid.NewGuid(), Name = "mig4a_version_old", Filename = Path.Combine(dir, "old.dbp") };
            var good = new DatabaseParameters { Id = Guid.NewGuid(), Name = "mig4a_version_good", Filename = Path.Combine(dir, "good.dbp") };
            // Writing CurrentVersion - 1 forces the mismatch. For example, with CurrentVersion 5
            // the file says 4, and the expected error reads "version is 4. Expected version is 5".
            OldFiles.WriteMainFile(old.Filename, PgMigrationRunner.CurrentVersion - 1);
            OldFiles.WriteMainFile(good.Filename, PgMigrationRunner.CurrentVersion);
            // Only the good database gets a messages file, at the path DatabaseSettings derives
            // from its main file name.
            OldMessagesFile.Write(DatabaseSettings.GetMessagesDatabaseFilename(good.Filename));
            // The databases are dropped first so that row counts and the stored version reflect
            // this run only.
            Pg.DropDatabases(old.Name, good.Name);

            // Four program arguments are passed: the settings path, the server connection and two
            // empty strings. With fewer, the program prints the usage message checked further
            // down.
            var (output, errors) = Pg.RunProgram(WriteSettings(dir, old, good), Pg.Connection, "", "");

            Assert.Contains($"Version error. Pilot database version is {PgMigrationRunner.CurrentVersion - 1}. Expected version is {PgMigrationRunner.CurrentVersion}", errors);
            // The query succeeds, so the old database and its dbp schema exist, yet no metadata
            // row was copied into it.
            Assert.Equal(0L, Pg.Scalar(old.Name, "select count(*) from dbp.metadata"));
            Assert.Contains("Migration of mig4a_version_good completed.", output);
            Assert.Equal(PgMigrationRunner.CurrentVersion, Pg.Scalar(good.Name, "select version from dbp.database_version"));
            // Both subscribers of ObjectId must arrive, joined in id order as "1,2".
            Assert.Equal("1,2", Pg.Scalar(good.Name, $"select string_agg(person_id::text, ',' order by person_id) from dbp.subscriptions where object_id = '{OldFiles.ObjectId}'"));
            // Only person 1 has an icon in the old file, so exactly one non-null icon shows that
            // blobs are copied and that nulls stay null.
            Assert.Equal(1L, Pg.Scalar(good.Name, "select count(*) from dbp.people where icon is not null"));
            Assert.Equal(OldFiles.RuleId, Pg.Scalar(good.Name, $"select rule_id from dbp.rule_changeset_data where data_identity = '{OldFiles.DataId}'"));
            // ToUniversalTime treats the unspecified OldFiles.Date as local time, so the expected
            // value is that wall time shifted by the machine's UTC offset.
            Assert.Equal(OldFiles.Date.ToUniversalTime(), Pg.Scalar(good.Name, "select min(created) from dbp.history_items"));
        }

        [Fact]
        public void DatabaseWithMissingFileIsSkipped()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            // No file is ever written at missing.dbp.
            var missing = new DatabaseParameters { Id = Guid.NewGuid(), Name = "mig4a_missing", Filename = Path.Combine(dir, "missing.dbp") };
            Pg.DropDatabases(missing.Name);

            var (_, errors) = Pg.RunProgram(WriteSettings(dir, missing), Pg.Connection, "", "");

            // The database is skipped silently: nothing goes to the error stream and no PostgreSQL
            // database of that name is created.
            Assert.Equal("", errors);
            Assert.Equal(0L, Pg.Scalar("postgres", "select count(*) from pg_database where datname = 'mig4a_missing'"));
        }

        [Fact]
        public void HistoryIsReadAcrossMoreThanOnePage()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "history.dbp");
            // PageSize + 1 forces a second page holding exactly one item. For example, a PageSize
            // of 100 gives 101 rows, read as pages of 100 and 1.
            var count = DataSelectorLimitExtensions.PageSize + 1;
            OldFiles.WriteMainFile(file, PgMigrationRunner.CurrentVersion, count);

            // The SQLite file is read directly through DatabaseConnector, with neither the program
            // nor PostgreSQL involved.
            using var connection = new DatabaseConnector().Connect(file);
            using var history = new HistoryItemsAllSelectorLimit(connection);
            var items = history.Enumerate(CancellationToken.None).ToList();

            // Counting distinct ids catches both a repeated page and a lost page, because either
            // one lowers the count below count.
            Assert.Equal(count, items.Select(x => x.Id).Distinct().Count());
            Assert.All(items, x => Assert.Equal(OldFiles.ObjectId, x.Object.Id));
        }

        [Fact]
        public void FewerThanFourArgumentsPrintIncorrectParameters()
        {
            var settings = WriteSettings(Directory.CreateTempSubdirectory().FullName);

            // Only three arguments are passed: the settings path, the connection and one empty
            // string.
            var (output, _) = Pg.RunProgram(settings, Pg.Connection, "");

            // The double space is part of the expected text, so a message printed with a single
            // space would not match.
            Assert.Contains("Incorrect  parameters. See documentation for more details", output);
        }

        /// <summary>
        /// Writes settings.xml into dir, listing the given databases, or none when only dir is
        /// passed.
        /// </summary>
        private static string WriteSettings(string dir, params DatabaseParameters[] databases)
        {
            var path = Path.Combine(dir, "settings.xml");
            SettingsFile.Write(path, databases);
            return path;
        }
    }
}
