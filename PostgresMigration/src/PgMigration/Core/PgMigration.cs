/*
 * Copies a Pilot server database from its SQLite files into PostgreSQL, table group by table
 * group, after checking that the SQLite schema version matches exactly. Migrate is the only public
 * entry point: it opens the main SQLite file, sets the shared Postgres schema name, then calls
 * each private Migrate* step in a fixed order, so rows that other rows refer to are written first.
 * The chat, member, message, message-person and relation steps read from a second SQLite file
 * derived from the same file name. Those steps also write through SafeExecute, which skips rows
 * that fail a foreign-key check instead of stopping the run. Each step with a progress argument
 * gets a fresh IProgress<double> from the supplied factory and reports the fraction of its rows
 * written so far.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using Welletec.Pilot.Server.Core;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using Welletec.Pilot.Common;
using Welletec.Pilot.Core;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.PostgresConnector;
using Welletec.Pilot.Server;
using Welletec.Pilot.Core.UpdateScripts;
using Welletec.Pilot.Core.UpdateScripts.S20220210Core;
using System.Data.SQLite;
using PostgresMigration;

namespace PgMigration.Core
{
    /// <summary>
    /// Callback shape taking a processed count, a text message and a total count.
    /// </summary>
    public interface IProgressListener
    {
        void OnProgress(int processed, string message, int count);
    }    

    public class PgMigration
    {
        /// <summary>
        /// The SQLite database must report exactly this version or Migrate throws before anything
        /// is written to Postgres.
        /// </summary>
        public static int CurrentVersion = 20251029;

        /// <summary>
        /// The factory is invoked once per progress-reporting step, so each step reports its own
        /// 0-to-1 range to a new listener. Steps run one after another on the same Postgres
        /// connection, and a failure in any step propagates and stops the remaining steps.
        /// </summary>
        public static async Task Migrate(string fileName, NpgsqlConnection pgConnection, Func<IProgress<double>> getProgressListener)
        {
            using var connection = new DatabaseConnector().Connect(fileName);

            int sqliteVersion = 0;
            using (var versionSelector = new DatabaseVersionSelector(connection.AsConnectionPool()))
            {
                // The selector's result is cast to int before it is compared with CurrentVersion.
                sqliteVersion = (int)await versionSelector.GetVersionAsync();
            }

            // Exact equality is required: for example, a file at 20250101 is rejected even though
            // it is older, and a newer file is rejected as well.
            if (CurrentVersion != sqliteVersion)
            {
                throw new Exception($"Version error. Pilot database version is {sqliteVersion}. Expected version is {CurrentVersion}");
            }

            // The schema name is a static shared by the Postgres command classes, so it has to be
            // set here before any updater below is created.
            DisposableCommandBase.SchemaName = DisposableCommandBase.GetSchemaName(pgConnection, false);

            // Metadata and changesets go first, and rules follow them because MigrateRules writes
            // changeset data and links rules to it.
            await MigrateMetadata(connection, pgConnection);
            Console.WriteLine("Metadata migrated");

            Console.WriteLine("Changesets migration started...");
            await MigrateChangesets(connection, pgConnection, getProgressListener());
            Console.WriteLine("Changesets migrated");

            await MigrateRules(connection, pgConnection);
            Console.WriteLine("Rules migrated");

            Console.WriteLine("People migration started...");
            await MigratePeople(connection, pgConnection, getProgressListener());
            Console.WriteLine("People migrated");

            Console.WriteLine("Org units migration started...");
            await MigrateOrgUnits(connection, pgConnection, getProgressListener());
            Console.WriteLine("Org units migrated");

            Console.WriteLine("Notifications migration started...");
            await MigrateNotifications(connection, pgConnection, getProgressListener());
            Console.WriteLine("Notifications migrated");
            
            await MigrateSettings(connection, pgConnection);
            Console.WriteLine("Settings migrated");

            await MigrateCounter(connection, pgConnection);
            Console.WriteLine("Counters migrated");

            // Writes the source database id and the checked version number into Postgres. Because
            // of the check above, the version written always equals CurrentVersion.
            await MigrateDatabaseid(pgConnection, connection, sqliteVersion);


            Console.WriteLine("Objects migration started...");
            // Objects, their access entries, history and file archive records are copied after
            // people, org units and the database id have been written.
            await MigrateObjects(connection, pgConnection, getProgressListener());
            Console.WriteLine("Objects migrated");

            Console.WriteLine("Access migration started...");
            await MigrateInheritableAccess(connection, pgConnection, getProgressListener());
            Console.WriteLine("Access migrated");

            Console.WriteLine("History migration started...");
            await MigrateHistory(connection, pgConnection, getProgressListener());
            Console.WriteLine("History migrated");

            Console.WriteLine("File archive information migration started...");
            await MigrateFA(connection, pgConnection, getProgressListener());
            Console.WriteLine("File archive information migrated");

            // The messages database is a separate SQLite file whose name is derived from the main
            // file name; it is opened in WAL mode by SetConnection.
            using var messagesConnection = new SQLiteConnection();
            SetConnection(DatabaseSettings.GetMessagesDatabaseFilename(fileName), messagesConnection);

            Console.WriteLine("Chats migration started...");
            // These steps are synchronous and block on each async write, so the rows are inserted
            // strictly one after another.
            MigrateChats(messagesConnection, pgConnection, getProgressListener());
            Console.WriteLine("Chats migrated");

            Console.WriteLine("Chat members migration started...");
            MigrateChatMembers(messagesConnection, pgConnection, getProgressListener());
            Console.WriteLine("Chat members migrated");

            Console.WriteLine("Messages migration started...");
            // MigrateChats drops the chats-to-last-message foreign key, so chats can be inserted
            // before the messages they point to exist.
            MigrateMessages(messagesConnection, pgConnection, getProgressListener());

            // Re-adds the foreign key only after all messages are in, so Postgres validates every
            // chat's last_message_id against the migrated messages at this point.
            using (var command = new NpgsqlCommand("alter table dbp.chats add constraint fk_chats_last_message FOREIGN KEY(last_message_id)  REFERENCES dbp.messages(id);", pgConnection))
            {
                command.ExecuteNonQuery();
            }

            Console.WriteLine("Messages migrated");

            Console.WriteLine("Messages notifications migration started...");
            MigrateMessagePerson(messagesConnection, pgConnection, getProgressListener());
            Console.WriteLine("Messages notifications migrated");

            Console.WriteLine("Relations migration started...");
            MigrateRelations(messagesConnection, pgConnection, getProgressListener());
            Console.WriteLine("Relations migrated");
        }

        /// <summary>
        /// Copies chat relation pairs from the messages database; each pair is passed to the
        /// updater as its two tuple items.
        /// </summary>
        private static void MigrateRelations(SQLiteConnection messagesConnection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var selector = new RelationsSelector(messagesConnection);
            using var updater = new ChatRelationUpdater(pgConnection);
            var chatRelations = selector.Select();
            // Held as a double so processed / count is a fractional division; for example, 3 of 4
            // relations reports 0.75.
            double count = chatRelations.Count;

            var processed = 0;
            foreach (var chatRelation in chatRelations)
            {
                // A relation that references a row missing in Postgres is logged and skipped by
                // SafeExecute; any other database error stops the migration.
                SafeExecute(() => updater.UpdateAsync(chatRelation.Item1, chatRelation.Item2).GetAwaiter().GetResult());
                processed++;
                progress.Report(processed / count);
            }
        }

        /// <summary>
        /// Runs one write and swallows only a PostgresException with the SQLSTATE checked below,
        /// printing its message to the console. Every other exception, including non-Postgres ones,
        /// is rethrown unchanged.
        /// </summary>
        private static void SafeExecute(Action action)
        {
            try
            {
                action();
            }
            catch (PostgresException e)
            {
                // This SQLSTATE is the PostgreSQL foreign-key violation code; the row is skipped,
                // so rows pointing at chats, messages or people that were not migrated are dropped
                // rather than failing the run.
                if (e.SqlState != "23503")
                    throw;
                
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Copies per-person message state (unread mark, date, sent flag) for each message and
        /// chat.
        /// </summary>
        private static void MigrateMessagePerson(SQLiteConnection messagesConnection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var messagePersonSelector = new MessagePersonSelector(messagesConnection);
            using var messagePersonUpdater = new MessagePersonUpdater(pgConnection);
            var messagePersons = messagePersonSelector.Select();
            double count = messagePersons.Count;
            var processed = 0;
            foreach (var messagePerson in messagePersons)
            {
                // Converted to UTC before writing; a DateTime whose Kind is Unspecified is treated
                // as local time by ToUniversalTime.
                messagePerson.Date = messagePerson.Date.ToUniversalTime();
                SafeExecute(() => messagePersonUpdater.UpdateAsync(messagePerson.PersonId, messagePerson.MessageId, messagePerson.ChatId, messagePerson.MarkAsUnread, messagePerson.Date, messagePerson.IsSent).GetAwaiter().GetResult());

                processed++;
                progress.Report(processed / count);
            }
        }

        /// <summary>
        /// Copies chat messages; this must run after chats and chat members and before the foreign
        /// key from chats to messages is restored.
        /// </summary>
        private static void MigrateMessages(SQLiteConnection messagesConnection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var messageSelector = new MessagesSelector(messagesConnection);
            using var messageUpdater = new MessageUpdater(pgConnection);
            var messages = messageSelector.Select();
            double count = messages.Count;
            var processed = 0;
            foreach (var dMessage in messages)
            {
                // A message without a server date keeps it missing.
                dMessage.ServerDate = dMessage.ServerDate?.ToUniversalTime();
                // LocalDate is not nullable, so it is always converted to UTC.
                dMessage.LocalDate = dMessage.LocalDate.ToUniversalTime();
                SafeExecute(() => messageUpdater.UpdateAsync(dMessage).GetAwaiter().GetResult());

                processed++;
                progress.Report(processed / count);
            }
        }

        /// <summary>
        /// Copies chat membership rows; the update date is normalized to UTC before each write.
        /// </summary>
        private static void MigrateChatMembers(SQLiteConnection messagesConnection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var chatMembersSelector = new MembersSelector(messagesConnection);
            using var chatMemberUpdater = new ChatMemberUpdater(pgConnection);
            var chatMembers = chatMembersSelector.Load();
            double count = chatMembers.Count;
            var processed = 0;
            foreach (var member in chatMembers)
            {
                member.DateUpdatedUtc = member.DateUpdatedUtc.ToUniversalTime();
                SafeExecute(() => chatMemberUpdater.UpdateAsync(member).GetAwaiter().GetResult());

                processed++;
                progress.Report(processed / count);
            }
        }

        /// <summary>
        /// Drops the chats-to-last-message foreign key first. Migrate restores it after
        /// MigrateMessages, and if this step fails partway the constraint stays dropped.
        /// </summary>
        private static void MigrateChats(SQLiteConnection messagesConnection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using (var command = new NpgsqlCommand("ALTER TABLE dbp.chats drop constraint fk_chats_last_message;", pgConnection))
            {
                command.ExecuteNonQuery();
            }

            using var chatsSelector = new ChatsSelector(messagesConnection);
            using var chatUpdater = new ChatUpdater(pgConnection);
            var chats = chatsSelector.Select();
            double count = chats.Count;
            var processed = 0;
            // Each chat is written with its creation date in UTC; chats rejected by a foreign-key
            // check are skipped.
            foreach (var chat in chats)
            {
                chat.CreationDateUtc = chat.CreationDateUtc.ToUniversalTime();
                SafeExecute(() => chatUpdater.UpdateAsync(chat).GetAwaiter().GetResult());

                processed++;
                progress.Report(processed / count);
            }
        }

        /// <summary>
        /// Configures the given connection for the SQLite file at fileName with a 4096-byte page
        /// size, a cache size of 10000 and WAL journaling, then opens it. The caller owns the
        /// connection and disposes it.
        /// </summary>
        private static void SetConnection(string fileName, SQLiteConnection connection)
        {
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = fileName,
                PageSize = 4096,
                CacheSize = 10000,
                JournalMode = SQLiteJournalModeEnum.Wal
            };
            if (connection == null) throw new Exception("Failed to create sqlite connection");
            connection.ConnectionString = builder.ConnectionString;
            connection.Open();
        }

        /// <summary>
        /// Copies file archive entries first, with progress, then copies the links between files,
        /// objects and archive ids without reporting progress.
        /// </summary>
        private static async Task MigrateFA(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var faSelector = new FAListSelector(connection.AsConnectionPool());
            using var faUpdater = new FAListEntryInserter(pgConnection);
            var faFiles = await faSelector.SelectAsync();
            var count = faFiles.Count;
            var i = 0d;
            foreach (var file in faFiles)
            {
                // Change times are converted to UTC before insertion, as in the other steps.
                var date = file.ChangeTime.ToUniversalTime();
                await faUpdater.InsertAsync(file.Id, file.FileName, date, file.IsDeleted);
                progress.Report(++i / count);
            }

            // These links are written after every archive entry, so each link refers to an entry
            // that has already been inserted.
            using var faMediatorSelector = new FAMediatorSelector(connection);
            using var faMediatorUpdater = new FAMediatorFilesAdder(pgConnection);
            foreach (var item in faMediatorSelector.Select())
            {
                await faMediatorUpdater.AddAsync(item.FileId, item.ObjectId, item.FaId);
            }
        }

        /// <summary>
        /// Copies history items one at a time from an enumerator, using a separate count query for
        /// the progress total.
        /// </summary>
        private static async Task MigrateHistory(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var historyCountSelector = new HistoryCountSelector(connection);
            using var history = new HistoryItemsAllSelectorLimit(connection);
            using var historyItemUpdater = new HistoryItemUpdater(pgConnection);
            // The total comes from a separate query, so progress reaches 1 only if the enumeration
            // yields exactly this many items.
            var count = historyCountSelector.Select();
            var i = 0d;
            foreach (var item in history.Enumerate(CancellationToken.None))
            {
                item.Created = item.Created.ToUniversalTime();
                await historyItemUpdater.UpdateAsync(item);
                progress.Report(++i / count);
            }
        }

        /// <summary>
        /// Copies inheritable access entries as key/value pairs, writing each key with its value
        /// turned into a list.
        /// </summary>
        private static async Task MigrateInheritableAccess(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var accessLoader = new InheritableAccessAllSelector(connection.AsConnectionPool());
            using var accessUpdater = new InheritableAccessUpdater(pgConnection, isSave: true);
            var items = await accessLoader.SelectAsync();
            var count = items.Count;
            var i = 0d;
            foreach (var pair in items)
            {
                await accessUpdater.UpdateAsync(pair.Key, pair.Value.AsList());
                progress.Report(++i / count);
            }
        }

        /// <summary>
        /// Copies objects and then each object's subscribers. The total comes from a count query,
        /// while the objects themselves come from an enumerator driven by the guid selector.
        /// </summary>
        private static async Task MigrateObjects(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var objectGuidSelector = new ObjectsAllGuidsSelector(connection.AsConnectionPool());
            using var objectsSelector = new ObjectsAllSelectorLimit(connection.AsConnectionPool());
            using var objCountSelector = new ObjectsCountSelector(connection.AsConnectionPool());
            using var objectUpdater = new ObjectUpdater(pgConnection);
            using var subscriptionUpdater = new SubscriptionsUpdater(pgConnection);
            var count = await objCountSelector.SelectAsync();
            var i = 0;
            // Each object row is written before its subscriptions, so the subscription rows refer
            // to an object already present in Postgres.
            foreach (var objects in objectsSelector.EnumerateToUpdate(objectGuidSelector, CancellationToken.None))
            {
                await objectUpdater.UpdateAsync(objects);
                foreach (var subscriber in objects.Subscribers)
                {
                    await subscriptionUpdater.UpdateAsync(objects.Id, subscriber);
                }
                // The int counter is cast to double so the division is fractional; for example,
                // 250 of 1000 objects reports 0.25.
                progress.Report(++i / (double)count);
            }
        }

        /// <summary>
        /// Reads the database id from SQLite and writes it to Postgres, then writes the given
        /// version number.
        /// </summary>
        private static async Task MigrateDatabaseid(NpgsqlConnection pgConnection, SQLiteConnection connection, int sqliteVersion)
        {
            using var databaseIdUpdater = new DatabaseIdUpdater(pgConnection);
            using var databaseIdSelector = new DatabaseIdSelector(connection.AsConnectionPool());
            using var versionUpdater = new DatabaseVersionUpdater(pgConnection);
            var id = await databaseIdSelector.GetIdAsync();
            await databaseIdUpdater.UpdateAsync(id);
            await versionUpdater.UpdateAsync(sqliteVersion);
        }

        /// <summary>
        /// Copies every counter row exactly as read, without progress reporting.
        /// </summary>
        private static async Task MigrateCounter(SQLiteConnection connection, NpgsqlConnection pgConnection)
        {
            using var countersSelector = new CounterAllSelector(connection.AsConnectionPool());
            using var counterUpdater = new CounterUpdater(pgConnection);
            foreach (var item in await countersSelector.SelectAsync())
            {
                await counterUpdater.UpdateAsync(item);
            }
        }

        /// <summary>
        /// Loads all setting keys, then fetches and writes the value for each key in turn, issuing
        /// one SQLite query per key.
        /// </summary>
        private static async Task MigrateSettings(SQLiteConnection connection, NpgsqlConnection pgConnection)
        {
            using var settingKeysLoader = new SettingsAllKeysSelector(connection.AsConnectionPool());
            using var settingsUpdater = new SettingsUpdater(pgConnection);
            using var settingsLoader = new SettingsSelector(connection.AsConnectionPool());
            foreach (var key in await settingKeysLoader.SelectAsync())
            {
                // Each value is fetched by its key and written under that same key.
                var item = await settingsLoader.SelectAsync(key);
                await settingsUpdater.UpdateAsync(key, item);
            }
        }

        /// <summary>
        /// Copies notifications as pairs, passing both tuple items to the inserter.
        /// </summary>
        private static async Task MigrateNotifications(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var notificationsSelector = new NotificationAllSelector(connection.AsConnectionPool());
            using var notificationUpdater = new NotificationInserter(pgConnection);
            var items = await notificationsSelector.SelectAsync();
            var count = items.Count;
            var i = 0d;
            foreach (var item in items)
            {
                await notificationUpdater.InsertAsync(item.Item1, item.Item2);
                progress.Report(++i / count);
            }
        }

        /// <summary>
        /// Copies organization units one by one; this runs after people have been migrated.
        /// </summary>
        private static async Task MigrateOrgUnits(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var orgUnitsSelector = new OrganizationUnitSelector(connection.AsConnectionPool());
            using var orgUnitUpdater = new OrganizationUnitUpdater(pgConnection);
            var items = await orgUnitsSelector.SelectAsync();
            var count = items.Count;
            var i = 0d;
            foreach (var item in items)
            {
                await orgUnitUpdater.UpdateAsync(item);
                progress.Report(++i / count);
            }
        }

        /// <summary>
        /// Copies people from the person list and adds each person's icon, which is looked up
        /// separately.
        /// </summary>
        private static async Task MigratePeople(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var peopleSelector = new PersonSelector(connection.AsConnectionPool());
            using var personFinder = new PersonFinder(connection.AsConnectionPool());
            using var personUpdater = new PersonUpdater(pgConnection);
            var items = await peopleSelector.SelectAsync();
            var i = 0d;
            var count = items.Count;
            foreach (var person in items)
            {
                // A second query per person supplies the icon that the list query does not return.
                var data = await personFinder.SelectAsync(person.Id);
                await personUpdater.UpdateAsync(person, data.icon);
                progress.Report(++i / count);
            }
        }

        /// <summary>
        /// For each rule, writes the rule, then its changeset data, and then the links between the
        /// rule and that data.
        /// </summary>
        private static async Task MigrateRules(SQLiteConnection connection, NpgsqlConnection pgConnection)
        {
            using var rulesSelector = new RulesAllSelector(connection.AsConnectionPool());
            using var ruleChangesetSelector = new ChangesetDataByRuleIdSelector(connection.AsConnectionPool());
            using var rulesUpdater = new RuleUpdater(pgConnection);
            using var ruleChangesetUpdater = new RuleChangesetDataUpdater(pgConnection);
            using var changesetDataUpdater = new ChangesetDataUpdater(pgConnection);
            var rules = await rulesSelector.SelectAsync();
            foreach (var rule in rules)
            {
                await rulesUpdater.UpdateAsync(rule);
                var changesetDatas = await ruleChangesetSelector.SelectAsync(rule.Id);
                foreach (var changesetData in changesetDatas)
                {
                    await changesetDataUpdater.UpdateAsync(changesetData);
                }
                // The changeset data is read again before the links are written, so the links use
                // the Identity values that this second read returns.
                changesetDatas = await ruleChangesetSelector.SelectAsync(rule.Id);
                foreach (var changesetData in changesetDatas)
                {
                    await ruleChangesetUpdater.UpdateAsync(rule.Id, changesetData.Identity);
                }
            }
        }

        /// <summary>
        /// Copies all changesets; this runs right after metadata and before rules.
        /// </summary>
        private static async Task MigrateChangesets(SQLiteConnection connection, NpgsqlConnection pgConnection, IProgress<double> progress)
        {
            using var changesetsSelector = new ChangesetSelector(connection.AsConnectionPool());
            using var changesetsUpdater = new ChangesetUpdater(pgConnection);
            // The range from 0 to long.MaxValue is passed so the selector returns every changeset
            // in one list.
            var changesets = await changesetsSelector.SelectAsync(0, long.MaxValue);
            var counter = 0;
            // Reports 0 first so the listener starts at zero even when there are no changesets,
            // since no progress is reported inside the loop then.
            progress.Report(0d);
            foreach (var changeset in changesets)
            {
                await changesetsUpdater.UpdateAsync(changeset);
                counter++;
                progress.Report(counter / (double)changesets.Count);
            }
        }

        /// <summary>
        /// Reads the whole metadata object from SQLite and writes it to Postgres in a single
        /// update.
        /// </summary>
        private static async Task MigrateMetadata(SQLiteConnection connection, NpgsqlConnection pgConnection)
        {
            using var metaSelector = new MetadataSelector(connection.AsConnectionPool());
            using var metaUpdater = new MetadataUpdater(pgConnection);
            var dMeta = await metaSelector.SelectAsync();
            await metaUpdater.UpdateAsync(dMeta);
        }
    }
}
