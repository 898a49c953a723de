// A plain stand-in for Pilot-Server's handling of admin commands: it checks the keys each command
// needs and answers with the texts of PipeResponces, from the databases, file archives and
// administrators it holds in memory. -rc writes them to a file, -wc reads such a file back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Welletec.Pilot.Pipes;
using Welletec.Pilot.Server.Pipes;
using N = Welletec.Pilot.Server.Pipes.PipeCommandNames;
using K = Welletec.Pilot.Server.Pipes.PipeConstants;
using R = Welletec.Pilot.Server.Pipes.PipeResponces;

namespace PilotServer
{
    public class AdminCommandHandler
    {
        public class FileArchive
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Folder { get; set; }
            public bool Writable { get; set; }
        }

        public class Database
        {
            public string Name { get; set; }
            public string Path { get; set; }
            public string IndexPath { get; set; }
            public List<FileArchive> FileArchives { get; set; } = new List<FileArchive>();
        }

        public class ServerState
        {
            public List<Database> Databases { get; set; } = new List<Database>();
            public List<string> Administrators { get; set; } = new List<string>();
            public int LastFileArchiveId { get; set; }
        }

        private static readonly Dictionary<string, string> _missingKeyMessages = new Dictionary<string, string>
        {
            { K.DB_NAME_PARAM, R.DATABASE_NOT_FOUND_ERROR },
            { K.DB_PATH_PARAM, R.DATABASE_PATH_NOT_FOUND_ERROR },
            { K.PG_DB_CONNECTION_STRING_PARAM, R.DATABASE_CONNECTION_STRING_NOT_FOUND_ERROR },
            { K.DB_INDEX_PATH, R.DATABASE_INDEX_PATH_NOT_FOUND_ERROR },
            { K.FA_PATH_PREFIX + 1, R.FAS_NOT_FOUND },
            { K.DEST_FOLDER_PARAM, R.DEST_FOLDER_NOT_FOUND_ERROR },
            { K.SOURCE_FILE_ARCHIVE_PARAM, R.SOURCE_FA_NOT_FOUND_ERROR },
            { K.DEST_FILE_ARCHIVE_PARAM, R.DEST_FA_NOT_FOUND_ERROR },
            { K.DOCUMENT_VERSION_PARAM, R.DOCVERSION_NOT_FOUND_ERROR },
            { K.FA_NAME_PARAM, R.FA_NAME_NOT_FOUND },
            { K.URL_FILE_ARCHIVE_S3_PARAM, R.URL_FA_NOT_FOUND_ERROR },
            { K.ACCESS_KEY_FILE_ARCHIVE_S3_PARAM, R.ACCESS_KEY_FA_NOT_FOUND_ERROR },
            { K.SECRET_KEY_FILE_ARCHIVE_S3_PARAM, R.SECRET_KEY_FA_NOT_FOUND_ERROR },
            { K.BUCKET_FILE_ARCHIVE_S3_PARAM, R.BUCKET_NAME_FA_NOT_FOUND_ERROR },
            { K.ADMIN_LOGIN_PARAM, R.LOGIN_NOT_FOUND_ERROR },
            { K.ADMIN_PASSWORD_PARAM, R.PASSWORD_NOT_FOUND_ERROR },
            { K.CONFIGURATION_FILE_PARAM, R.CONFIG_FILE_NOT_FOUND_ERROR },
        };

        private readonly Dictionary<string, Tuple<string[], Func<PipeCommand, string>>> _commands =
            new Dictionary<string, Tuple<string[], Func<PipeCommand, string>>>();
        private ServerState _state = new ServerState();

        public AdminCommandHandler()
        {
            Func<PipeCommand, string> success = c => R.SUCCESS;
            Add(N.START_SERVICE_COMMAND, N.START_SERVICE_COMMAND_SHORT, success);
            Add(N.STOP_SERVICE_COMMAND, N.STOP_SERVICE_COMMAND_SHORT, success);
            Add(N.SERVICE_STATUS_COMMAND, N.SERVICE_STATUS_COMMAND_SHORT, success);
            Add(N.VERSION_COMMAND, N.VERSION_COMMAND_SHORT,
                c => K.APP_NAME + " " + typeof(AdminCommandHandler).Assembly.GetName().Version);
            Add(N.LIST_DATABASES_COMMAND, N.LIST_DATABASES_COMMAND_SHORT,
                c => string.Join(Environment.NewLine, _state.Databases.Select(d => d.Name)));
            Add(N.ADMIN_COMMAND, N.ADMIN_COMMAND_SHORT, AddAdministrator, K.ADMIN_LOGIN_PARAM, K.ADMIN_PASSWORD_PARAM);
            Add(N.READ_CONFIGURATION_COMMAND, N.READ_CONFIGURATION_COMMAND_SHORT, c =>
            {
                File.WriteAllText(c.Args[K.CONFIGURATION_FILE_PARAM], JsonSerializer.Serialize(_state, new JsonSerializerOptions { WriteIndented = true }));
                return R.SUCCESS;
            }, K.CONFIGURATION_FILE_PARAM);
            Add(N.WRITE_CONFIGURATION_COMMAND, N.WRITE_CONFIGURATION_COMMAND_SHORT, c =>
            {
                _state = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(c.Args[K.CONFIGURATION_FILE_PARAM]));
                return R.SUCCESS;
            }, K.CONFIGURATION_FILE_PARAM);
            Add(N.ADD_DATABASE_CONFIG_COMMAND, N.ADD_DATABASE_CONFIG_COMMAND_SHORT, success, K.DB_NAME_PARAM, K.DB_PATH_PARAM);
            Add(N.ATTACH_DATABASE_COMMAND, N.ATTACH_DATABASE_COMMAND_SHORT, c => Attach(c, K.DB_PATH_PARAM),
                K.DB_NAME_PARAM, K.DB_PATH_PARAM, K.FA_PATH_PREFIX + 1);
            Add(N.ATTACH_PG_DATABASE_COMMAND, N.ATTACH_PG_DATABASE_COMMAND_SHORT, c => Attach(c, K.PG_DB_CONNECTION_STRING_PARAM),
                K.DB_NAME_PARAM, K.PG_DB_CONNECTION_STRING_PARAM, K.DB_INDEX_PATH);
            Add(N.DETACH_DATABASE_COMMAND, N.DETACH_DATABASE_COMMAND_SHORT, WithDatabase((c, db) =>
            {
                _state.Databases.Remove(db);
                return R.DETACH_SUCCESS;
            }), K.DB_NAME_PARAM);
            var databaseSuccess = WithDatabase((c, db) => R.SUCCESS);
            Add(N.BACKUP_COMMAND, N.BACKUP_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM, K.DEST_FOLDER_PARAM);
            Add(N.COMPRESS_COMMAND, N.COMPRESS_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM);
            Add(N.CLEANUP_ARCHIVE_COMMAND, N.CLEANUP_ARCHIVE_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM);
            Add(N.VERIFY_ARCHIVE_COMMAND, N.VERIFY_ARCHIVE_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM);
            Add(N.MIGRATE_COMMAND, N.MIGRATE_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM,
                K.SOURCE_FILE_ARCHIVE_PARAM, K.DEST_FILE_ARCHIVE_PARAM, K.DOCUMENT_VERSION_PARAM);
            Add(N.MIGRATE_ANALYSIS_COMMAND, N.MIGRATE_ANALYSIS_COMMAND_SHORT, databaseSuccess, K.DB_NAME_PARAM,
                K.SOURCE_FILE_ARCHIVE_PARAM, K.DOCUMENT_VERSION_PARAM);
            Add(N.GET_FARCHIVE_INFO_COMMAND, N.GET_FARCHIVE_INFO_COMMAND_SHORT, WithDatabase((c, db) =>
                string.Join(Environment.NewLine, db.FileArchives.Select(fa =>
                    string.Format(R.FA_INFO_FORMAT, "Id:", fa.Id, fa.Name, fa.Writable, fa.Folder)))), K.DB_NAME_PARAM);
            Add(N.ADD_FILEARCHIVE_COMMAND, N.ADD_FILEARCHIVE_COMMAND_SHORT, WithDatabase(AddFileArchive),
                K.DB_NAME_PARAM, K.FA_NAME_PARAM, K.DEST_FOLDER_PARAM);
            Add(N.ADD_FILEARCHIVE_S3_COMMAND, N.ADD_FILEARCHIVE_S3_COMMAND_SHORT, WithDatabase(AddFileArchive),
                K.DB_NAME_PARAM, K.FA_NAME_PARAM, K.DEST_FOLDER_PARAM, K.URL_FILE_ARCHIVE_S3_PARAM,
                K.ACCESS_KEY_FILE_ARCHIVE_S3_PARAM, K.SECRET_KEY_FILE_ARCHIVE_S3_PARAM, K.BUCKET_FILE_ARCHIVE_S3_PARAM);
            Add(N.DELETE_FILEARCHIVE_COMMAND, N.DELETE_FILEARCHIVE_COMMAND_SHORT, WithFileArchive((db, fa) =>
            {
                if (fa.Writable)
                    return string.Format(R.FA_CANT_DELETE, fa.Name);
                db.FileArchives.Remove(fa);
                return string.Format(R.FA_DELETE_OK, fa.Name, fa.Folder);
            }), K.DB_NAME_PARAM, K.FA_NAME_PARAM);
            Add(N.SET_FILEARCHIVE_WRITABLE_COMMAND, N.SET_FILEARCHIVE_WRITABLE_COMMAND_SHORT, WithFileArchive((db, fa) =>
            {
                db.FileArchives.ForEach(other => other.Writable = other == fa);
                return string.Format(R.FA_SET_WRITABLE_OK, fa.Name);
            }), K.DB_NAME_PARAM, K.FA_NAME_PARAM);
        }

        public string Handle(PipeCommand command)
        {
            lock (_commands)
            {
                if (!_commands.TryGetValue(command.CommandName, out var entry))
                    return "Unknown command: " + command.CommandName;

                foreach (var key in entry.Item1)
                {
                    if (!command.Args.TryGetValue(key, out var value) || string.IsNullOrEmpty(value))
                        return _missingKeyMessages[key];
                }
                return entry.Item2(command);
            }
        }

        private void Add(string name, string shortName, Func<PipeCommand, string> handler, params string[] keys)
        {
            _commands[name] = _commands[shortName] = Tuple.Create(keys, handler);
        }

        private Func<PipeCommand, string> WithDatabase(Func<PipeCommand, Database, string> handler)
        {
            return c =>
            {
                var name = c.Args[K.DB_NAME_PARAM];
                var database = _state.Databases.FirstOrDefault(d => d.Name == name);
                return database == null ? string.Format(R.DATABASE_NAME_NOT_FOUND_ERROR, name) : handler(c, database);
            };
        }

        private Func<PipeCommand, string> WithFileArchive(Func<Database, FileArchive, string> handler)
        {
            return WithDatabase((c, db) =>
            {
                var fileArchive = db.FileArchives.FirstOrDefault(fa => fa.Name == c.Args[K.FA_NAME_PARAM]);
                return fileArchive == null ? R.FA_NOT_FOUND : handler(db, fileArchive);
            });
        }

        private string AddAdministrator(PipeCommand command)
        {
            var login = command.Args[K.ADMIN_LOGIN_PARAM];
            if (!_state.Administrators.Contains(login))
                _state.Administrators.Add(login);
            return R.SUCCESS;
        }

        /// <summary>
        /// Replaces a database of the same name. Its archives are named after their folders or
        /// marker files; the first is writable.
        /// </summary>
        private string Attach(PipeCommand command, string pathKey)
        {
            var database = new Database
            {
                Name = command.Args[K.DB_NAME_PARAM],
                Path = command.Args[pathKey],
                IndexPath = command.Args.TryGetValue(K.DB_INDEX_PATH, out var indexPath) ? indexPath : null
            };
            for (int i = 1; command.Args.TryGetValue(K.FA_PATH_PREFIX + i, out var folder); i++)
            {
                var name = Path.GetFileNameWithoutExtension(folder.TrimEnd('/', '\\'));
                database.FileArchives.Add(new FileArchive { Id = ++_state.LastFileArchiveId, Name = name, Folder = folder, Writable = i == 1 });
            }
            _state.Databases.RemoveAll(d => d.Name == database.Name);
            _state.Databases.Add(database);
            return R.ATTACH_SUCCESS;
        }

        private string AddFileArchive(PipeCommand command, Database database)
        {
            var name = command.Args[K.FA_NAME_PARAM];
            var folder = command.Args[K.DEST_FOLDER_PARAM];
            if (database.FileArchives.Any(fa => fa.Name == name || fa.Folder == folder))
                return R.FA_FOLDER_DUPLICATE_ERROR;

            var fileArchive = new FileArchive { Id = ++_state.LastFileArchiveId, Name = name, Folder = folder };
            database.FileArchives.Add(fileArchive);
            return string.Format(R.FA_ADD_OK, fileArchive.Id);
        }
    }
}
