/*
 * Turns the tool's command-line arguments into requests sent to the Pilot server over a pipe, or
 * into direct start, stop and status calls on the local Windows service. RegisterCommands must run
 * first, because it fills the list of entries, each with aliases, help text and a handler.
 * InvokeCommand then picks the first entry whose aliases contain args[0], strips bracket wrappers
 * from the other arguments and passes the whole array to that handler. Each handler checks the
 * count and values, prints a message and returns on the first problem; otherwise it builds a
 * PipeCommand and hands it to CommandSender.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using Welletec.Pilot.Pipes;

namespace Welletec.Pilot.ServerAdmin
{
    internal class CommandsController : IDisposable
    {
        /// <summary>
        /// These messages cover a missing required positional argument. Handlers check positions in
        /// order and print only the message for the first missing one.
        /// </summary>
        private const string cDatabaseMissedMessage = "Database name is not specified";
        private const string cDatabasePathMissedMessage = "Path to the database file is not specified";
        private const string cFaNameMissedMessage = "File archive name is not specified";
        private const string cDestFolderMissedMessage = "Destination folder is not specified";
        private const string cSourceFaMissed = "Source file archive is not specified";
        private const string cDestFaMissed = "Destination file archive is not specified";
        private const string cDocVersionMissed = "Document version is not specified";
        private const string cFileArchiveFolderOrMarkerMissedMessage = "Path to file archive folder or marker file is missed";
        private const string cAttachPgDatabaseParmsMissedMessage = "Missed pg database attach params";
        private const string cUrlFileArchiveMissedMessage = "Url for s3 is not specified";
        private const string cAccessKeyFileArchiveMissedMessage = "Access key is not specified";
        private const string cSecretKeyFileArchiveMissedMessage = "Secret access key is not specified";
        private const string cBucketNameFileArchiveMissedMessage = "Bucket name is not specified";
        
        private readonly string _appName;
        private readonly CommandSender _commandSender;
        /// <summary>
        /// Registration order is the order help lists commands and the order GetCommand searches,
        /// so an alias registered twice resolves to the earlier entry.
        /// </summary>
        private readonly List<CommandParams> _commands = new List<CommandParams>();
        /// <summary>
        /// The status, start and stop commands act on this service directly through the service
        /// manager, not through the pipe.
        /// </summary>
        private readonly PilotServiceController _serviceController = new PilotServiceController("PilotServer");

        public CommandsController(string appName, CommandSender commandSender)
        {
            _appName = appName;
            _commandSender = commandSender;
        }
        
        public void Dispose()
        {
           
        }

        /// <summary>
        /// This must be called before InvokeCommand, which finds nothing in an empty list. Calling
        /// it twice appends a second copy of every entry, and help would then print each command
        /// twice.
        /// </summary>
        internal void RegisterCommands()
        {
            _commands.Add(new CommandParams
            {
                Names = { "-h", "-?", "--help"},
                Description = "Show help.",
                Function = PrintHelpCommand,
            });
            _commands.Add(new CommandParams
            {
                Names = { "-1", "--start" },
                Description = "Start Pilot-Server service",
                Function = StartServiceCommand
            });
            _commands.Add(new CommandParams
            {
                Names = { "-0", "--stop" },
                Description = "Stop Pilot-Server service",
                Function = StopServiceCommand
            });
            _commands.Add(new CommandParams
            {
                Names = { "-s", "--status" },
                Description = "Show Pilot-Server service status",
                Function = PrintStatusCommand
            });
            // GenericCommandExecutor maps its descriptors to positions in order, so here args[1]
            // is sent as databaseName and args[2] as destination.
            _commands.Add(new CommandParams()
            {
                Names = {"-b", "--backup"},
                Description = "Create database snapshot to specified location",
                Params = {"{database name}", "{destination}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage),
                        new Tuple<string, string>("destination", cDestFolderMissedMessage));
                }
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-c", "--compress" },
                Description = "Run defragmentation for specified database",
                Params = { "{database name}" },
                Function = args => { GenericCommandExecutor(args, new Tuple<string, string>("databaseName", cDatabaseMissedMessage)); }
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-rc", "--readconfiguration" },
                Description = "Read configuration from postgres configuration db and save in file",
                Params = { "{path to configuration file}" },
                Function = ReadConfiguration
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-wc", "--writeconfiguration" },
                Description = "Write configuration to postgres configuration db (requires server restart)",
                Params = { "{path to configuration file}" },
                Function = WriteConfiguration
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-a", "--admin" },
                Description = "Create server administrator",
                Params = { "{login}", "{password}" },
                Function = AddServerAdministrator
            });
            // Params are help text only, and each handler does its own counting. The trailing '+'
            // marks archive paths that may repeat, each sent under its own numbered key.
            _commands.Add(new CommandParams()
            {
                Names = {"-at", "--attach"},
                Description = "Attach a specified database to a running server",
                Params = {"{database name}", "{database file path}", "{file archive folder or marker file}+"},
                Function = AttachDatabase
            });
            // AttachPgDatabase requires only the first four positions, so this command can also go
            // out with no archive path.
            _commands.Add(new CommandParams()
            {
                Names = {"-atpg", "--attachpg"},
                Description = "Attach a specified database to a running server",
                Params = {"{database name}", "{database connection string}",
                    "{index path}",  "{file archive folder or marker file}+"},
                Function = AttachPgDatabase
            });
            // The optional flag is forwarded as typed; DetachDatabase does not check that it is
            // true or false.
            _commands.Add(new CommandParams()
            {
                Names = {"-de", "--detach"},
                Description = "Stop and detach a specified database from a running server (optional resetDatabaseId flag, default: false)",
                Params = {"{database name}, [true|false]"},
                Function = DetachDatabase
            });
            // The option keys shown in Params are the ones in _predefinedMigrationOptParams, the
            // list AddOptionalParameters checks.
            _commands.Add(new CommandParams()
            {
                Names = { "-fam", "--famigrate" },
                Description = "Migrate files from one file archive to another",
                Params = { "{database name}", "{source file archive}", "{destination file archive}", "{document version}", "[--from={from date}]",
                "[--to={to date}]", "[--mask={file mask}]", "[--parentid={parentId}]" },
                Function = MigrateFilesBetweenArchives
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-fama", "--famigrateanalysis" },
                Description = "Perform files migration preanalysis",
                Params = { "{database name}", "{source file archive}", "{document version}", "[--from={from date}]",
                    "[--to={to date}]", "[--mask={file mask}]", "[--parentid={parentId}]" },
                Function = MigrateFilesAnalysisCommand
            }); 
            _commands.Add(new CommandParams()
            {
                Names = {"-fav", "--faverify"},
                Description = "Verify an integrity of the file archive",
                Params = {"{database name}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage));
                }
            });
            _commands.Add(new CommandParams()
            {
                Names = {"-fai", "--fainfo"},
                Description = "Get database file archive(s) information",
                Params = {"{database name}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage));
                }
            });
            _commands.Add(new CommandParams()
            {
                Names = {"-faa", "--faadd"},
                Description = "Add a new file archive to the database",
                Params = {"{database name}", "{file archive name}", "{destination folder}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage),
                        new Tuple<string, string>("filearchivename", cFaNameMissedMessage),
                        new Tuple<string, string>("destination", cDestFolderMissedMessage));
                }
            });
            // There are seven descriptors, so the request is sent only when args has at least
            // eight entries. The secret access key goes under the "privatekeyfilearchive" key.
            _commands.Add(new CommandParams()
            {
                Names = {"-faas3", "--faadds3"},
                Description = "Add a new s3 file archive to the database",
                Params = {"{database name}", "{file archive name}", "{destination folder}", "{url}",
                    "{access key id}", "{secret access key}", "{bucket name}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage),
                        new Tuple<string, string>("filearchivename", cFaNameMissedMessage),
                        new Tuple<string, string>("destination", cDestFolderMissedMessage),
                        new Tuple<string, string>("urlfilearchive", cUrlFileArchiveMissedMessage),
                        new Tuple<string, string>("accesskeyfilearchive", cAccessKeyFileArchiveMissedMessage),
                        new Tuple<string, string>("privatekeyfilearchive", cSecretKeyFileArchiveMissedMessage),
                        new Tuple<string, string>("bucketfilearchive", cBucketNameFileArchiveMissedMessage));
                }
            });
            _commands.Add(new CommandParams()
            {
                Names = {"-fad", "--fadelete"},
                Description = "Delete file archive from the database",
                Params = {"{database name}", "{file archive name}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage),
                        new Tuple<string, string>("filearchivename", cFaNameMissedMessage));
                }
            });
            _commands.Add(new CommandParams()
            {
                Names = {"-faw", "--fawritable"},
                Description = "Set file archive writable",
                Params = {"{database name}", "{file archive name}"},
                Function = args =>
                {
                    GenericCommandExecutor(args,
                        new Tuple<string, string>("databaseName", cDatabaseMissedMessage),
                        new Tuple<string, string>("filearchivename", cFaNameMissedMessage));
                }
            });
            // With no descriptors, GenericCommandExecutor sends only the command name and ignores
            // any extra arguments.
            _commands.Add(new CommandParams()
            {
                Names = { "-v", "--version" },
                Description = "Show Pilot-Server version.",
                Params = {  },
                Function = args => GenericCommandExecutor(args)
            });
            _commands.Add(new CommandParams()
            {
                Names = { "-l", "--listdb" },
                Description = "List all databases registered on the server.",
                Params = {  },
                Function = args => GenericCommandExecutor(args)
            });
        }
        /// <summary>
        /// Requires the command, database name, connection string and index path. Each further
        /// argument becomes a numbered archive path, so args[4] is sent as filearchivepath1 and
        /// args[5] as filearchivepath2.
        /// </summary>
        private void AttachPgDatabase(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine(cAttachPgDatabaseParmsMissedMessage);
                return;
            }
            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    {"databaseName", args[1]},
                    {"pgDatabaseConnectionString", args[2]},
                    { "indexPath", args[3] }
                }
            };

            for (int i = 4; i < args.Length; i++)
            {
                command.Args["filearchivepath" + (i - 3)] = args[i];
            }

            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// resetDatabaseId carries the third argument's text, or an empty string when there is no
        /// third argument.
        /// </summary>
        private void DetachDatabase(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(cDatabaseMissedMessage);
                return;
            }

            var command = new PipeCommand
            {
                CommandName = args[0], 
                Args = { {"databaseName", args[1] }, {"resetDatabaseId", args.Length > 2 ? args[2] : string.Empty}}
            };
            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// Returns false when args is empty or args[0] matches no alias, which lets Main print the
        /// help hint. Otherwise it runs the handler and returns true, even if the handler rejected
        /// its arguments and sent nothing.
        /// </summary>
        internal bool InvokeCommand(string[] args)
        {
            if (args.GetLength(0) > 0 && GetCommand(args[0]) != null)
            {
                var command = GetCommand(args[0]);
                if (command == null) return false;
                if (args.Length > 1) //remove " and {
                {
                    // The loop rewrites the caller's array in place and leaves args[0] as typed,
                    // so the alias can be sent as the command name.
                    for (int i = 1; i < args.Length; i++)
                    {
                        args[i] = RemoveExtraCharacter(args[i]);
                    }
                }

                command.Function(args);
                return true;
            }


            return false;
        }
        /// <summary>
        /// When an argument begins with '[' or '{', its first and last characters are dropped,
        /// whatever the last one is. So "{mydb}" becomes "mydb", "[--to=1/1/2020]" becomes
        /// "--to=1/1/2020", and a lone "{" becomes empty. Any other argument is returned unchanged.
        /// </summary>
        private static string RemoveExtraCharacter(string arg)
        {
            if(string.IsNullOrEmpty(arg)) return arg;
            if (arg[0] == '[' || arg[0] == '{')
            {
                return arg.Length > 1 ? arg.Substring(1,arg.Length-2) : string.Empty;
            }

            return arg;
        }
        /// <summary>
        /// Accepts only text with exactly one '='. The key is trimmed and lowercased and the value
        /// trimmed: " --From = 1/2/2020 " gives key "--from" and value "1/2/2020". A value that
        /// itself contains '=' fails, and "--mask=" yields an empty value for the handler to judge.
        /// </summary>
        private static bool KeyParameterParsed(string argument, out string key, out string val)
        {
            key = val = null;
            var splittedParamByEquSymbol = argument.Split('=');
            if (splittedParamByEquSymbol.Length != 2) return false;
            key = splittedParamByEquSymbol[0].Trim().ToLower();
            val = splittedParamByEquSymbol[1].Trim();
            return true;
        }
        /// <summary>
        /// Alias matching is exact and case-sensitive, so "--Help" finds no command.
        /// </summary>
        private CommandParams GetCommand(string commandName)
        {
            return _commands.FirstOrDefault(c => c.Names.Contains(commandName));
        }
        /// <summary>
        /// Descriptor i gives the request key for args[i+1] and the message printed when that
        /// position is absent. The first loop reports only the first gap. With two descriptors and
        /// args {"-b", "db"}, i=0 passes (2 is not below 2) and i=1 fails (2 &lt; 3), printing the
        /// destination message. Arguments beyond the descriptors are not sent.
        /// </summary>
        private void GenericCommandExecutor(string[] args, params Tuple<string, string>[] cmdDescriptors)
        {
            for (int i = 0; i < cmdDescriptors.Length; i++)
            {
                if (args.Length < i + 2)
                {
                    Console.WriteLine(cmdDescriptors[i].Item2);
                    return;
                }
                
            }

            // CommandName is the alias as the user typed it, so "-b" and "--backup" produce
            // requests with different command names.
            var command = new PipeCommand { CommandName = args[0] };
            for (int i = 0; i < cmdDescriptors.Length; i++)
            {
                command.Args[cmdDescriptors[i].Item1] = args[i + 1];
            }
            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// Prints one line per registered command in registration order. Each line is a tab, then
        /// for example "-b,--backup {database name} {destination} - Create database snapshot to
        /// specified location". A command without params gets no space before the dash separator.
        /// args is ignored.
        /// </summary>
        private void PrintHelpCommand(string[] args)
        {
            Console.WriteLine("{0} command-line client.", _appName);
            Console.WriteLine();
            Console.WriteLine("Usage: " + _appName + " <command> [args]");
            Console.WriteLine("Available commands:");
            foreach (var command in _commands)
            {
                var strBuilder = new StringBuilder();

                var names = string.Join(",", command.Names);
                strBuilder.Append("\t" + names);

                var parms = string.Join(" ", command.Params);
                if (!string.IsNullOrEmpty(parms)) strBuilder.Append(" ");
                 
                strBuilder.Append(parms);

                strBuilder.Append(" - ");
                strBuilder.Append(command.Description);

                Console.WriteLine(strBuilder.ToString());
            }
            Console.WriteLine();
        }
        /// <summary>
        /// Positions are checked one by one, so the message names the first missing value. The
        /// document version sits at args[3] here because there is no destination archive, and
        /// optional key=value arguments start at index 4. Nothing is sent if any optional argument
        /// is rejected.
        /// </summary>
        private void MigrateFilesAnalysisCommand(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(cDatabaseMissedMessage);
                return;
            }
            if (args.Length < 3)
            {
                Console.WriteLine(cSourceFaMissed);
                return;
            }
            if (args.Length < 4)
            {
                Console.WriteLine(cDocVersionMissed);
                return;
            }
            if (!IsDocVersionKnown(args[3]))
            {
                Console.WriteLine("Unknown value for parameter {document version}");
                return;
            }

            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    {"databaseName", args[1]},
                    {"sourcefilearchive", args[2]},
                    {"documentversion", args[3]}
                }
            };

            if (!AddOptionalParameters(4, args, command))
                return;

            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// Runs the same checks as the analysis command, shifted by one for the destination
        /// archive. The document version is args[4], and optional arguments start at index 5.
        /// </summary>
        private void MigrateFilesBetweenArchives(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(cDatabaseMissedMessage);
                return;
            }
            if (args.Length < 3)
            {
                Console.WriteLine(cSourceFaMissed);
                return;
            }
            if (args.Length < 4)
            {
                Console.WriteLine(cDestFaMissed);
                return;
            }
            if (args.Length < 5)
            {
                Console.WriteLine(cDocVersionMissed);
                return;
            }
            if (!IsDocVersionKnown(args[4]))
            {
                Console.WriteLine("Unknown value for parameter {document version}");
                return;
            }

            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    {"databaseName", args[1]},
                    {"sourcefilearchive", args[2]},
                    {"destfilearchive", args[3]},
                    {"documentversion", args[4]},
                }
            };

            if(!AddOptionalParameters(5, args, command))
                return;

            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        private void ReadConfiguration(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Configuration file parameter is missing.");
                return;
            }

            // A directory part, when given, must exist here, on the client. The path is then sent
            // as written, so a relative path is resolved by the server process, not against this
            // tool's working directory.
            var fileDir = Path.GetDirectoryName(args[1]);
            if (!string.IsNullOrEmpty(fileDir) && !Directory.Exists(fileDir))
            {
                Console.WriteLine(fileDir + " directory does not exist.");
                return;
            }
            
            // A path without an extension is rejected as lacking a file name: "C:\conf\pilot"
            // fails and "C:\conf\pilot.xml" passes. The file itself need not exist yet.
            if (string.IsNullOrEmpty(Path.GetExtension(args[1])))
            {
                Console.WriteLine("File name is missing in " + args[1]);
                return;
            }
            

            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    {"configfile", args[1]}, 
                }
            };
            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// Unlike reading, the file must already exist. File.Exists resolves a relative path
        /// against this tool's working directory, but the path text is sent unchanged.
        /// </summary>
        private void WriteConfiguration(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Configuration file parameter is missing.");
                return;
            }

            if (!File.Exists(args[1]))
            {
                Console.WriteLine("Configuration file does not exist.");
                return;
            }

            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    {"configfile", args[1]},
                }
            };
            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// Each entry holds the lowercase option key as typed, the request key the value is stored
        /// under, and a handler. The handler validates the value, stores it, or prints a message
        /// and returns false.
        /// </summary>
        private readonly static List<Tuple<string, string, Func<string, string, PipeCommand, bool>>> _predefinedMigrationOptParams =
            new List<Tuple<string, string, Func<string, string, PipeCommand, bool>>>
            {
                new Tuple<string, string, Func<string, string, PipeCommand, bool>>("--from",
                "datefrom",FromDateHandler),
                
                new Tuple<string, string, Func<string, string, PipeCommand, bool>>("--to",
                "dateto",ToDateHandler),
                
                new Tuple<string, string, Func<string, string, PipeCommand, bool>>("--mask",
                "filemask",MaskHandler),
                
                new Tuple<string, string, Func<string, string, PipeCommand, bool>>("--parentid",
                "parentId",ParentIdHandler)
            };

        /// <summary>
        /// Every argument from startIndex on must be a key=value pair with a known key; keys match
        /// after lowercasing, so "--ParentId=..." is accepted. The first bad argument prints a
        /// message and returns false, and the caller then sends nothing, even though earlier
        /// options may already be in command.Args.
        /// </summary>
        private static bool AddOptionalParameters(int startIndex, string[] args, PipeCommand command)
        {
            for (int i = startIndex; i < args.Length; i++)
            {
                if (!KeyParameterParsed(args[i], out var key, out var val))
                {
                    Console.WriteLine("Optional parameter has an invalid syntax: " + args[i]);
                    return false;
                }

                if (!_predefinedMigrationOptParams.Select(tuple => tuple.Item1).Contains(key))
                {
                    Console.WriteLine("Unknown key for the named parameter: " + key);
                    return false;
                }


                foreach (var tuple in _predefinedMigrationOptParams)
                {
                    if (key == tuple.Item1)
                    {
                        // A duplicate is detected because the tag is absent until its first
                        // occurrence is stored: "--to=1/1/2020 --to=2/1/2020" fails on the second.
                        // The required positional keys never share a name with these tags, so they
                        // cannot trigger this check.
                        if (command.Args.ContainsKey(tuple.Item2))
                        {
                            Console.WriteLine("Duplicated parameter: " + args[i]);
                            return false;
                        }

                        if (!tuple.Item3(val, tuple.Item2, command))
                            return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Demands exactly a login and a password. Unlike the other handlers, it rejects extra
        /// arguments as well as missing ones.
        /// </summary>
        private void AddServerAdministrator(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("Unknown number of parameters");
                return;
            }
                
            var command = new PipeCommand
            {
                CommandName = args[0],
                Args =
                {
                    { "adminlogin", args[1] },
                    { "adminpassword", args[2] }
                }
            };

            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
        /// <summary>
        /// The stored value is the parsed date rewritten in the current culture's short date form,
        /// without any time part, not the text as typed.
        /// </summary>
        private static bool FromDateHandler(string value, string tag, PipeCommand command)
        {
            if (!IsDateFormat(value, out var date))
            {
                Console.WriteLine("Value for the {from date} parameter has invalid format: " + value);
                return false;
            }

            // The from date may not be later than today's local date; today's date itself is
            // accepted.
            if (!IsDateValueInInterval(date))
            {
                Console.WriteLine("{from date} parameter can not be later than today");
                return false;
            }

            command.Args[tag] = date.ToShortDateString();
            return true;
        }
        /// <summary>
        /// Any parseable date is accepted, with no bound against today or against the from date. It
        /// is reformatted the same way as the from date.
        /// </summary>
        private static bool ToDateHandler(string value, string tag, PipeCommand command)
        {
            if (!IsDateFormat(value, out var date))
            {
                Console.WriteLine("Value for the {to date} parameter has invalid format: " + value);
                return false;
            }
            command.Args[tag] = date.ToShortDateString();
            return true;
        }
        /// <summary>
        /// Stores the value as typed, so surrounding quotes, which are trimmed only for the check,
        /// stay in the request.
        /// </summary>
        private static bool MaskHandler(string value, string tag, PipeCommand command)
        {
            if (!IsMaskConformsFormat(value))
            {
                Console.WriteLine("Illegal format for document extension masks: " + value);
                return false;
            }
            command.Args[tag] = value;
            return true;
        }
        /// <summary>
        /// Guid.TryParse accepts the usual GUID text forms, with or without hyphens, braces or
        /// parentheses. The text as typed is stored, not a normalized GUID.
        /// </summary>
        private static bool ParentIdHandler(string value, string tag, PipeCommand command)
        {
            if (!Guid.TryParse(value, out _))
            {
                Console.WriteLine("Illegal format for parentId: " + value);
                return false;
            }

            command.Args[tag] = value;
            return true;
        }
        /// <summary>
        /// Accepts "all", "actual" or "nonactual" in any letter case; callers still send the value
        /// with the case the user typed.
        /// </summary>
        private static bool IsDocVersionKnown(string docVersionValue)
        {
            return docVersionValue.Equals("all", StringComparison.CurrentCultureIgnoreCase)
                || docVersionValue.Equals("actual", StringComparison.CurrentCultureIgnoreCase)
                || docVersionValue.Equals("nonactual", StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Surrounding quotes are trimmed. Then every ';'-separated field must be non-empty and
        /// free of invalid file-name characters other than the wildcards '*' and '?': "*.pdf;*.docx"
        /// passes, while "*.pdf;" fails on its empty field.
        /// </summary>
        private static bool IsMaskConformsFormat(string mask)
        {
            if (string.IsNullOrEmpty(mask))
                return false;

            mask = mask.Trim('"');
            // Text made only of double quotes is empty after trimming and fails here.
            if (string.IsNullOrEmpty(mask))
                return false;
            
            var fields = mask.Split(';');
            return fields.All(field => field.Length != 0 && !field.Any(ch => ch != '*' && ch != '?' && Path.GetInvalidFileNameChars().Contains(ch)));
        }
        /// <summary>
        /// Parsing follows the current culture, so "03/04/2021" reads as March 4 or as 3 April
        /// depending on the machine's settings.
        /// </summary>
        private static bool IsDateFormat(string val, out DateTime date)
        {
            return DateTime.TryParse(val, out date);
        }
        /// <summary>
        /// Only calendar dates are compared, in local time: any time today passes, and tomorrow
        /// fails.
        /// </summary>
        private static bool IsDateValueInInterval(DateTime date)
        {
            var now = DateTime.Now;
            return date.Date <= now.Date;
        }
        /// <summary>
        /// args is ignored, which lets the start and stop handlers call this with null to show the
        /// final state.
        /// </summary>
        private void PrintStatusCommand(string[] args)
        {
            Console.WriteLine("{0} service is {1}", _serviceController.GetService().ServiceName, _serviceController.GetStatus());
            Console.WriteLine();
        }
        /// <summary>
        /// Running or StartPending counts as already started. In any other state, Paused included,
        /// it starts the service and blocks with no time limit until the service reports Running,
        /// then prints the status.
        /// </summary>
        private void StartServiceCommand(string[] args)
        {
            var service = _serviceController.GetService();
            if (service.Status == ServiceControllerStatus.Running || service.Status == ServiceControllerStatus.StartPending)
            {
                Console.WriteLine("{0} is already running", service.ServiceName);
                Console.WriteLine();
                return;
            }

            service.Start();
            service.WaitForStatus(ServiceControllerStatus.Running);
            PrintStatusCommand(null);
        }
        /// <summary>
        /// Stopped or StopPending counts as already stopped. Otherwise it stops the service and
        /// waits with no time limit for Stopped before printing the status.
        /// </summary>
        private void StopServiceCommand(string[] args)
        {
            var service = _serviceController.GetService();
            if (service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
            {
                Console.WriteLine("{0} is already stopped", service.ServiceName);
                Console.WriteLine();
                return;
            }

            service.Stop();
            service.WaitForStatus(ServiceControllerStatus.Stopped);
            PrintStatusCommand(null);
        }
        /// <summary>
        /// Needs the database name, file path and at least one archive folder or marker file.
        /// args[3] is sent as filearchivepath1, args[4] as filearchivepath2, and so on.
        /// </summary>
        private void AttachDatabase(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(cDatabaseMissedMessage);
                return;
            }

            if (args.Length < 3)
            {
                Console.WriteLine(cDatabasePathMissedMessage);
                return;
            }

            if (args.Length < 4)
            {
                Console.WriteLine(cFileArchiveFolderOrMarkerMissedMessage);
                return;
            }

            var command = new PipeCommand
            {
                
                CommandName = args[0],
                Args =
                {
                    {"databaseName", args[1]}, 
                    {"databasePath", args[2]}
                }
            };

            for (int i = 3; i < args.Length; i++)
            {
                command.Args["filearchivepath" + (i-2)] = args[i];
            }

            _commandSender.SendToServer(command);
            Console.WriteLine();
        }
    }
}
