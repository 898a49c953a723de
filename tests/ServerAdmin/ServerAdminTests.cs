/*
 * Drives the ServerAdmin console program end to end. Each test calls the program's entry point
 * with command-line arguments and compares the captured console text with the expected answer. An
 * AdminPipeListener started in the constructor answers on the admin pipe in the same process. A
 * fresh temporary folder holds the database and archive paths, and Dispose stops the listener and
 * deletes that folder. Commands that pass the client's argument checks get the listener's reply.
 * Rows with bad arguments expect the program's own message instead. Most server tests first attach
 * db1 so later commands have a database to address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PilotServer;
using Welletec.Pilot.Server.Pipes;
using Welletec.Pilot.ServerAdmin;
using Xunit;

namespace Welletec.Pilot.Tests.ServerAdmin
{
    /// <summary>
    /// Runs ServerAdmin's Main with the stand-in server listening on the admin pipe in-process.
    /// </summary>
    public class ServerAdminTests : IDisposable
    {
        /// <summary>
        /// Started in the constructor and stopped in Dispose. One test stops it early, so Dispose
        /// then calls Stop a second time.
        /// </summary>
        private readonly AdminPipeListener _server = new AdminPipeListener();
        /// <summary>
        /// The Guid suffix gives each test instance its own folder. xUnit builds a new instance per
        /// test, so tests never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "serveradmin_tests_" + Guid.NewGuid().ToString("N"));

        public ServerAdminTests()
        {
            Directory.CreateDirectory(_dir);
            _server.Start();
        }

        public void Dispose()
        {
            _server.Stop();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Swaps Console.Out for a StringWriter, runs the ServerAdmin assembly's entry point, and
        /// restores the previous writer in finally even if the entry point throws. Trimming drops
        /// the trailing newline, so single-line answers compare exactly. Console.Out is
        /// process-wide, so anything else writing to the console meanwhile would appear in the
        /// result.
        /// </summary>
        private static string Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // args is wrapped in an object[] because Invoke takes the parameter list. Passing
                // args itself would spread its strings as separate parameters.
                typeof(CommandsController).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString().Trim();
        }

        private void Attach()
        {
            // Attaches db1 with its file db1.dbp and archive folder fa1 under the test folder.
            // Later tests rely on db1 existing and on fa1 being its only archive.
            Assert.Equal(PipeResponces.ATTACH_SUCCESS, Run("--attach", "db1", Path.Combine(_dir, "db1.dbp"), Path.Combine(_dir, "fa1")));
        }

        [Fact]
        public void Help_ListsEveryCommandWithTheKeysTheParserAccepts()
        {
            var help = Run("--help");

            foreach (var name in new[] { "--start", "--stop", "--status", "--backup", "--compress", "-rc", "-wc", "--admin", "--attach",
                "--attachpg", "--detach", "--listdb", "--famigrate", "--famigrateanalysis", "--faverify", "--fainfo", "--faadd",
                "--faadds3", "--fadelete", "--fawritable", "--version" })
            {
                Assert.Contains(name, help);
            }
            // The help must print the optional keys of the migrate commands with the exact
            // placeholders the parser documents.
            Assert.Contains("[--from={from date}] [--to={to date}] [--mask={file mask}] [--parentid={parentId}]", help);
            // After removing every "--from=", any remaining "-from=" would mean a single-dash form
            // is still printed.
            Assert.DoesNotContain("-from=", help.Replace("--from=", ""));
        }

        [Theory]
        [InlineData]
        [InlineData("--bogus")]
        public void NoOrUnknownCommand_PrintsTheHelpHint(params string[] args)
        {
            // The empty InlineData row passes an empty array. Both an empty and an unknown command
            // must print the help hint.
            Assert.Contains("--help, -h, -?' for help.", Run(args));
        }

        [Fact]
        public void Service_StartStatusStop_ReportTheServiceState()
        {
            // Stopping first makes the status check start from a stopped service, whatever state
            // the listener began in. The short keys are checked against the same answers.
            // Repeating a start or a stop gives the "already" message.
            Run("--stop");

            Assert.Equal("PilotServer service is stopped", Run("--status"));
            Assert.Equal("PilotServer service is running", Run("--start"));
            Assert.Equal("PilotServer service is running", Run("-s"));
            Assert.Equal("PilotServer is already running", Run("-1"));
            Assert.Equal("PilotServer service is stopped", Run("--stop"));
            Assert.Equal("PilotServer is already stopped", Run("-0"));
        }

        [Fact]
        public void AttachListDetach_ChangeTheServersDatabases()
        {
            Attach();
            // -atpg is the short key for --attachpg, taking a name, a connection string and a
            // folder.
            Assert.Equal(PipeResponces.ATTACH_SUCCESS, Run("-atpg", "pg1", "Host=localhost", _dir));
            // --listdb prints one database name per line, here in attach order.
            Assert.Equal("db1" + Environment.NewLine + "pg1", Run("--listdb"));

            Assert.Equal(PipeResponces.DETACH_SUCCESS, Run("--detach", "db1", "true"));
            // After db1 is detached, the short key -l lists only pg1.
            Assert.Equal("pg1", Run("-l"));
        }

        [Fact]
        public void FileArchiveCommands_AddInfoWritableDelete()
        {
            Attach();
            var fa2 = Path.Combine(_dir, "fa2");

            // FA_ADD_OK takes the new archive's id. fa1 came from Attach, so the added folder
            // archive gets 2 and the S3 archive gets 3.
            Assert.Equal(string.Format(PipeResponces.FA_ADD_OK, 2), Run("--faadd", "db1", "second", fa2));
            Assert.Equal(string.Format(PipeResponces.FA_ADD_OK, 3),
                Run("--faadds3", "db1", "s3", "s3folder", "http://localhost:9000", "key", "secret", "bucket"));
            Assert.Equal(string.Format(PipeResponces.FA_SET_WRITABLE_OK, "second"), Run("--fawritable", "db1", "second"));
            // -fad deletes an archive by name, and the answer repeats the archive's name and
            // folder.
            Assert.Equal(string.Format(PipeResponces.FA_DELETE_OK, "fa1", Path.Combine(_dir, "fa1")), Run("-fad", "db1", "fa1"));
            // After fa1 is gone, --fainfo prints the remaining archives one per line. The flag is
            // true only for "second", the archive set by --fawritable. The S3 archive shows its
            // folder name instead of a path.
            Assert.Equal(string.Format(PipeResponces.FA_INFO_FORMAT, "Id:", 2, "second", true, fa2) + Environment.NewLine
                + string.Format(PipeResponces.FA_INFO_FORMAT, "Id:", 3, "s3", false, "s3folder"), Run("--fainfo", "db1"));
        }

        /// <summary>
        /// Every row must pass the client's checks and get SUCCESS from the listener. The -b row
        /// shows values wrapped in braces or brackets are accepted. The --famigrate row writes
        /// --parentId in mixed case, while the help prints --parentid.
        /// </summary>
        [Theory]
        [InlineData("--backup", "db1", "/tmp")]
        [InlineData("-b", "{db1}", "[/tmp]")]
        [InlineData("--compress", "db1")]
        [InlineData("--faverify", "db1")]
        [InlineData("--famigrate", "db1", "second", "first", "all", "--from=2024-01-01", "--to=2024-02-01", "--mask=*.pdf;*.docx",
            "--parentId=6f9619ff-8b86-d011-b42d-00cf4fc964ff")]
        [InlineData("--famigrateanalysis", "db1", "second", "Actual")]
        [InlineData("-a", "admin", "password")]
        public void ServerCommand_SendsItsKeys_AndPrintsTheAnswer(params string[] args)
        {
            Attach();
            Assert.Equal(PipeResponces.SUCCESS, Run(args));
        }

        [Fact]
        public void Version_PrintsTheServersVersion()
        {
            Assert.StartsWith(PipeConstants.APP_NAME + " ", Run("--version"));
        }

        [Fact]
        public void ReadAndWriteConfiguration_RoundTripTheServersState()
        {
            var file = Path.Combine(_dir, "config.json");
            Attach();

            // -rc stores the server's configuration in the file, whose folder exists here.
            Assert.Equal(PipeResponces.SUCCESS, Run("-rc", file));
            Run("--detach", "db1");
            // -wc sends the saved file back. It only passes the client's check because the file
            // now exists, and afterwards db1 is listed again.
            Assert.Equal(PipeResponces.SUCCESS, Run("-wc", file));
            Assert.Equal("db1", Run("--listdb"));
        }

        [Theory]
        [InlineData("-rc")]
        [InlineData("-rc", "/no/such/folder/config.json")]
        [InlineData("--readconfiguration", "/tmp/config")]
        [InlineData("-wc", "/no/such/config.json")]
        [InlineData("--writeconfiguration")]
        public void Configuration_ClientSideChecks_PrintAndSendNothing(params string[] args)
        {
            // The expected text follows from the row. Fewer than two arguments gives the
            // missing-parameter message. -wc with a path gives the file-exists message.
            // "/tmp/config" gives the file-name message. Any other path gives the missing-folder
            // message for its directory, e.g. "-rc /no/such/folder/config.json" gives
            // "/no/such/folder directory does not exist.".
            var expected = args.Length < 2 ? "Configuration file parameter is missing."
                : args[0] == "-wc" ? "Configuration file does not exist."
                : args[1] == "/tmp/config" ? "File name is missing in /tmp/config"
                : "/no/such/folder directory does not exist.";
            Assert.Equal(expected, Run(args));
        }

        [Theory]
        [InlineData("Database name is not specified", "--backup")]
        [InlineData("Destination folder is not specified", "-b", "db1")]
        [InlineData("Database name is not specified", "--detach")]
        [InlineData("Path to file archive folder or marker file is missed", "--attach", "db1", "/tmp/db1.dbp")]
        [InlineData("Missed pg database attach params", "--attachpg", "pg1", "Host=localhost")]
        [InlineData("Bucket name is not specified", "--faadds3", "db1", "s3", "folder", "url", "key", "secret")]
        [InlineData("Document version is not specified", "--famigrate", "db1", "second", "first")]
        [InlineData("Source file archive is not specified", "-fama", "db1")]
        [InlineData("Unknown value for parameter {document version}", "-fam", "db1", "second", "first", "latest")]
        [InlineData("Unknown number of parameters", "--admin", "admin")]
        public void MissingArgument_PrintsItsMessage_AndSendsNothing(string message, params string[] args)
        {
            // No database is attached for these rows. The text compared is the argument check's
            // own message: -fam rejects "latest" as a document version, while the server test
            // above sends "Actual" to --famigrateanalysis.
            Assert.Equal(message, Run(args));
        }

        public static IEnumerable<object[]> BadOptionalKeys()
        {
            // Tomorrow's date in the yyyy-MM-dd form the parser reads keeps the "later than today"
            // row failing on any run day.
            var tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
            yield return new object[] { "--from=someday", "Value for the {from date} parameter has invalid format: someday" };
            yield return new object[] { "--from=" + tomorrow, "{from date} parameter can not be later than today" };
            yield return new object[] { "--to=2024-13-45", "Value for the {to date} parameter has invalid format: 2024-13-45" };
            yield return new object[] { "--mask=*.pdf;", "Illegal format for document extension masks: *.pdf;" };
            yield return new object[] { "--parentid=42", "Illegal format for parentId: 42" };
            // Options are split on spaces, so this row gives two --mask keys, and the second one
            // is reported as duplicated.
            yield return new object[] { "--mask=*.pdf --mask=*.doc", "Duplicated parameter: --mask=*.doc" };
            yield return new object[] { "--size=1", "Unknown key for the named parameter: --size" };
            // A single dash with a colon fails as bad syntax, not as an unknown key.
            yield return new object[] { "-from:2024-01-01", "Optional parameter has an invalid syntax: -from:2024-01-01" };
        }

        [Theory]
        [MemberData(nameof(BadOptionalKeys))]
        public void BadOptionalKey_PrintsWhy_AndSendsNothing(string options, string message)
        {
            Attach();
            // Each bad key follows a complete --famigrateanalysis command, so the key is the only
            // thing the parser can reject.
            var args = new List<string> { "--famigrateanalysis", "db1", "second", "all" };
            args.AddRange(options.Split(' '));

            Assert.Equal(message, Run(args.ToArray()));
        }

        [Fact]
        public void FromDate_TodayIsAccepted()
        {
            Attach();
            // Today is the boundary: a from date equal to today passes, while tomorrow is refused
            // above.
            Assert.Equal(PipeResponces.SUCCESS, Run("-fam", "db1", "second", "first", "all", "--from=" + DateTime.Today.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void LoneBrace_IsSentAsAnEmptyValue()
        {
            // A lone "{" is sent as an empty database name. The listener then answers
            // database-not-found, which the client passes on.
            Assert.Equal(PipeResponces.DATABASE_NOT_FOUND_ERROR, Run("--compress", "{"));
        }

        [Fact]
        public void NoServerListening_PrintsTheTimeoutMessage()
        {
            // With the listener stopped, the client prints its timeout text. Dispose then calls
            // Stop again.
            _server.Stop();
            Assert.Equal(CommandSender.SERVER_CONNECTION_TIMEOUT, Run("--listdb"));
        }
    }
}
