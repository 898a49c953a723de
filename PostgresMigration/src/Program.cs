/*
 * Migrates each database listed in an old settings file into PostgreSQL, one after another. Main
 * checks the arguments, builds the new configuration and can write it to a configuration database,
 * then calls MigrateDb for every configured database. MigrateDb skips files it cannot open
 * exclusively, creates the database, applies the schema and copies the data; its failures are
 * printed and the loop moves on. ProgressBar draws a text bar on a timer, rewriting only the
 * changed tail of the line with backspaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Pilot.Common.DataProtection;
using Welletec.Pilot.PostgresConnector;
using Welletec.Pilot.Server.Core;
using Npgsql;
using PgMigration.Core;

namespace PostgresMigration
{
    internal class Program
    {
        private int _progress = -1;
        
        private const string animation = "|/-\\";
        static void Main(string[] args)
        {
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionTrapper;
            // Arguments are the settings file path, a PostgreSQL connection string, a config
            // string, a config database name, and optionally an administrator login and password.
            if (!ValidateArguments(args))
            {
                Console.WriteLine("Incorrect  parameters. See documentation for more details");
                return;
            }

            var settingsFilePath = args[0];
            var dbConnection = args[1];
            var configString = args[2];
            var configDb = args[3];

            List<ServerAdministratorPg> administrator = new();
            // The administrator is added only when exactly six arguments are given; five arguments
            // silently add none.
            if (args.Length == 6)
            {
                administrator.Add(GetAdministrator(args[4], args[5]));
            }

            var pgConnectionStringBuilder = new NpgsqlConnectionStringBuilder(dbConnection);
            // Without a user name or database in the connection string the tool exits with no
            // message.
            if (string.IsNullOrEmpty(pgConnectionStringBuilder.Username) || string.IsNullOrEmpty(pgConnectionStringBuilder.Database))
                return;

            var configuration = ConfigurationConverter.GetConfiguration(settingsFilePath, pgConnectionStringBuilder.Database, configString, administrator, dbConnection);

            // The settings are read a second time here so that each database id can be mapped back
            // to its source file name.
            var sqlitesettings = ConfigurationMigrationSerializer.Deserialize(settingsFilePath);

            // An empty fourth argument skips writing the configuration database.
            if (!string.IsNullOrEmpty(configDb))
                ConfigurationDatabaseWriter.CreateConfigDb(dbConnection, configDb, configuration);
            // This connection targets the database named in the connection string and is shared to
            // create every target database.
            using (var tempConnection = new NpgsqlConnection(dbConnection))
            {
                tempConnection.Open();
                var connectionStringBuilder = new NpgsqlConnectionStringBuilder(dbConnection);
                foreach (var db in configuration.Databases)
                {
                    // Only Database changes between iterations, so host, user and other settings
                    // carry over to each per-database connection string.
                    connectionStringBuilder.Database = db.Name;
                    // Blocking on each task migrates databases strictly one at a time, in
                    // configuration order.
                    MigrateDb(tempConnection, db,
                        GetSqlLitePath(sqlitesettings, db.Id),
                        connectionStringBuilder.ToString(),
                        connectionStringBuilder.Username).GetAwaiter().GetResult();
                }

            }
        }

        private static bool ValidateArguments(string[] args)
        {
            // Only the count, the settings file's existence and a database name are checked here.
            if (args.Length < 4) return false;
            if (!File.Exists(args[0])) return false;
            if (string.IsNullOrEmpty(new NpgsqlConnectionStringBuilder(args[1]).Database)) return false;
            return true;
        }

        private static string GetSqlLitePath(ConfigurationMigration settings, Guid id)
        {
            // First throws when no entry has this id; that happens in Main before MigrateDb's try
            // block, so it ends the whole run.
            return settings.Databases.First(x => x.Id == id).Filename;
        }
        private static ServerAdministratorPg GetAdministrator(string login, string password)
        {
            // A new Guid is generated on every run, and only the password hash is stored.
            return new ServerAdministratorPg()
            {
                Id = Guid.NewGuid(),
                DisplayName = "Server Administrator",
                Login = login,
                PasswordHash = PasswordEx.CreateHash(password)
            };
        }

        private static async Task MigrateDb(NpgsqlConnection defaultConnection, 
            DatabaseParameters db, 
            string sqlFilePath, string dbConnectionString,
            string username)
        {
            // A source file that cannot be opened exclusively is skipped with no database created.
            if (IsFileInUse(sqlFilePath))
                return;
            try
            {
                // The database is created through the shared default connection, since the new
                // database cannot be connected to until it exists.
                using (var createDbCommand = new DatabaseCreator(defaultConnection))
                {
                    await createDbCommand.CreateAsync(db.Name, username);
                }

                Console.WriteLine("Database " + db.Name + " created.");

                // A separate connection to the newly created database is opened so the schema and
                // data land there and not in the default database.
                using (var pgConnection = new NpgsqlConnection(dbConnectionString))
                {
                    pgConnection.Open();
                    using (var schemaCommand = new DatabaseSchemaCreator(pgConnection))
                    {
                        await schemaCommand.CreateSchemaAsync(username,
                            "Welletec.Pilot.PostgresConnector.Schemes.schema.sql");
                    }

                    Console.WriteLine("Schema created.");

                    Console.WriteLine("Migration of " + db.Name + " started.");
                    // Migrate receives a factory instead of a bar, so it decides when each
                    // ProgressBar is created.
                    await PgMigration.Core.PgMigration.Migrate(sqlFilePath, pgConnection, () => new ProgressBar());
                    Console.WriteLine("Migration of " + db.Name + " completed.");
                }
            }
            catch (Exception e)
            {
                // Only the message is printed, so one failed database does not stop the others.
                Console.Error.WriteLine(e.Message);
            }
        }

        static bool IsFileInUse(string sqliteDbFileName)
        {
            var fileInfo = new FileInfo(sqliteDbFileName);

            try
            {
                // FileShare.None makes the open fail while any other handle is open; any
                // exception, including a missing file, counts as in use.
                using (fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return true;
            }

            return false;
        }

        public static string GetJournalDatabaseFilename(string mainDatabaseFilename)
        {
            return mainDatabaseFilename.Replace(".dbp", ".journal.dbp");
        }

        public void OnProgress(int processed, string message, int count)
        {
            var progress = processed * 100 / count;
            if (_progress != progress)
            {
                if (progress == 100)
                {
                    Console.Write("Done");
                }
                Console.Write("\r{1}{0}%", progress, message);
                _progress = progress;
            }
        }

        private static void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            Console.WriteLine(e.ExceptionObject.ToString());
            Console.ReadLine();
            Environment.Exit(1);
        }
    }

    public class ProgressBar : IDisposable, IProgress<double>
    {
        private const int BLOCK_COUNT = 10;
        private const string ANIMATION = @"|/-\";

        /// <summary>
        /// 1/8 second gives eight redraws per second.
        /// </summary>
        private readonly TimeSpan _animationInterval = TimeSpan.FromSeconds(1.0 / 8);
        private readonly Timer _timer;

        private double _currentProgress = 0;
        private string _currentText = string.Empty;
        private bool _disposed = false;
        private int _animationIndex = 0;

        public ProgressBar()
        {
            // Created with no due time, the timer stays idle until ResetTimer schedules it.
            _timer = new Timer(TimerHandler);

            // A progress bar is only for temporary display in a console window.
            // If the console output is redirected to a file, draw nothing.
            // Otherwise, we'll end up with a lot of garbage in the target file.
            if (!Console.IsOutputRedirected)
            {
                // Without this call the timer never fires, so redirected output gets no animation.
                ResetTimer();
            }
        }

        public void Report(double value)
        {
            // Make sure value is in [0..1] range
            value = Math.Max(0, Math.Min(1, value));
            // Interlocked.Exchange keeps the timer thread from seeing a torn double.
            Interlocked.Exchange(ref _currentProgress, value);
            // At exactly 1 the final frame is drawn at once, under the ticks' lock, and the timer is
            // disposed and marked so no later tick redraws or re-arms it.
            if (value == 1)
            {
                lock (_timer)
                {
                    Progress();
                    _timer.Dispose();
                    _disposed = true;
                }
            }
        }

        private void TimerHandler(object state)
        {
            // Locking on the timer serialises ticks with Dispose, so nothing is drawn after the
            // bar is erased.
            lock (_timer)
            {
                if (_disposed) return;

                Progress();

                // The timer is one-shot and re-armed after each draw, so ticks never overlap.
                ResetTimer();
            }
        }

        private void Progress()
        {
            // For 0.37 this gives 3 blocks and 37 percent, drawn as "[###-------]  37% |".
            var progressBlockCount = (int)(_currentProgress * BLOCK_COUNT);
            var percent = (int)(_currentProgress * 100);
            var text = string.Format("[{0}{1}] {2,3}% {3}",
                new string('#', progressBlockCount), new string('-', BLOCK_COUNT - progressBlockCount),
                percent,
                ANIMATION[_animationIndex++ % ANIMATION.Length]);
            UpdateText(text);
        }

        private void UpdateText(string text)
        {
            // Get length of common portion
            var commonPrefixLength = 0;
            var commonLength = Math.Min(_currentText.Length, text.Length);
            // Going from "[###-------]  37% |" to "[###-------]  38% /", the shared prefix is 15
            // characters.
            while (commonPrefixLength < commonLength && text[commonPrefixLength] == _currentText[commonPrefixLength])
            {
                commonPrefixLength++;
            }

            // Backtrack to the first differing character
            var outputBuilder = new StringBuilder();
            // In that example this writes 4 backspaces, then the new suffix "8% /".
            outputBuilder.Append('\b', _currentText.Length - commonPrefixLength);

            // Output new suffix
            outputBuilder.Append(text.Substring(commonPrefixLength));

            // If the new text is shorter than the old one: delete overlapping characters
            var overlapCount = _currentText.Length - text.Length;
            // Spaces blank the leftover characters of a longer old line, and the backspaces return
            // the cursor to the end of the new text.
            if (overlapCount > 0)
            {
                outputBuilder.Append(' ', overlapCount);
                outputBuilder.Append('\b', overlapCount);
            }

            Console.Write(outputBuilder);
            // The drawn text is remembered so the next call can diff against it.
            _currentText = text;
        }

        private void ResetTimer()
        {
            // An infinite period disables repetition, giving a single firing.
            _timer.Change(_animationInterval, Timeout.InfiniteTimeSpan);
        }

        public void Dispose()
        {
            lock (_timer)
            {
                _disposed = true;
                _timer.Dispose();
                // Diffing against an empty string backspaces over the whole bar and blanks it.
                UpdateText(string.Empty);
            }
        }
    }
}
