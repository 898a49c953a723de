/*
 * Builds an old-format SQLite main file for the migration tests. It creates the tables the
 * migration reads, fills each one with a few rows, and exposes the ids it used as public fields so
 * tests can find the migrated rows in PostgreSQL by value. All of its writes share one transaction
 * that commits at the end. Execute, also used by OldMessagesFile, binds its values by position as
 * @p0, @p1 and so on.
 */
using System;
using System.Data.SQLite;
using Welletec.Pilot.Core.UpdateScripts;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Tests.Migration
{
    /// <summary>
    /// Writes an old main file with rows in every table: people 1 and 2, the object ObjectId with
    /// both as subscribers and a child object without any, and historyCount history items.
    /// </summary>
    public static class OldFiles
    {
        /// <summary>
        /// These ids are fixed rather than generated so that tests can query migrated rows by
        /// value, for example the subscriptions of ObjectId.
        /// </summary>
        public static readonly Guid ObjectId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c01");
        public static readonly Guid ChildId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c02");
        public static readonly Guid RuleId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c03");
        public static readonly Guid DataId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c04");
        public static readonly Guid FileId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c05");
        public static readonly Guid ArchiveId = new Guid("0b7d1e2a-3c4f-4a5b-8c6d-7e8f9a0b1c06");
        /// <summary>
        /// The Kind is Unspecified, so tests compare stored values with Date.ToUniversalTime().
        /// </summary>
        public static readonly DateTime Date = new DateTime(2024, 3, 1, 12, 30, 0);

        /// <summary>
        /// version goes into database_version, which lets a test write a file one version behind.
        /// historyCount sets the number of history rows.
        /// </summary>
        public static void WriteMainFile(string path, int version, int historyCount = 2)
        {
            // Opening a path that does not exist yet creates the SQLite file there.
            using var connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = path }.ConnectionString);
            connection.Open();
            // If any statement throws, the transaction is disposed without a commit, so no partial
            // file content is committed.
            using var transaction = connection.BeginTransaction();
            Execute(connection, @"
create table database_version (version int);
create table database_id (id guid);
create table metadata (version int, data blob);
create table changesets (id int primary key, creator_id int, data blob);
create table rules (id guid primary key, name text);
create table changeset_data (identity guid primary key, data blob);
create table rule_changeset_data (rule_id guid, data_identity guid);
create table people (id int primary key, login text, display_name text, icon blob);
create table organization_units (id int primary key, title text, parent_id int);
create table notifications (person_id int, changeset_id int);
create table settings (key text primary key, value text);
create table counters (name text primary key, value int);
create table objects (id guid primary key, parent_id guid, type_id int, creator_id int);
create table subscriptions (object_id guid, person_id int);
create table inheritable_access (object_id guid, org_unit_id int, access int);
create table history_items (id guid primary key, object_id guid, reason text, creator_id int, created datetime, object blob);
create table falist (id guid primary key, file_name text, change_time datetime, is_deleted bit);
create table famediator (file_id guid, object_id guid, fa_id guid);");
            Execute(connection, "insert into database_version values (@p0)", version);
            Execute(connection, "insert into database_id values (@p0)", Guid.NewGuid());
            Execute(connection, "insert into metadata values (7, @p0)", new byte[] { 1, 2, 3 });
            // Changeset 2 has null data, so the file holds both a filled blob and a null blob.
            Execute(connection, "insert into changesets values (1, 1, @p0), (2, 2, null)", new byte[] { 4 });
            Execute(connection, "insert into rules values (@p0, 'rule')", RuleId);
            Execute(connection, "insert into changeset_data values (@p0, @p1)", DataId, new byte[] { 5 });
            Execute(connection, "insert into rule_changeset_data values (@p0, @p1)", RuleId, DataId);
            // Only person 1 gets an icon. The migration tests count exactly one non-null icon
            // afterwards.
            Execute(connection, "insert into people values (1, 'admin', 'Admin', @p0), (2, 'user', 'User', null)", new byte[] { 6 });
            Execute(connection, "insert into organization_units values (1, 'Company', null), (2, 'Office', 1)");
            Execute(connection, "insert into notifications values (2, 1)");
            Execute(connection, "insert into settings values ('theme', 'dark')");
            Execute(connection, "insert into counters values ('documents', 42)");
            // ChildId's parent is ObjectId. Its type is 2 and its creator is person 2, while
            // ObjectId has type 1 and creator 1.
            Execute(connection, "insert into objects values (@p0, @p1, 1, 1), (@p2, @p0, 2, 2)", ObjectId, Guid.Empty, ChildId);
            // @p0 appears twice in this statement and binds the same ObjectId to both rows.
            Execute(connection, "insert into subscriptions values (@p0, 1), (@p0, 2)", ObjectId);
            Execute(connection, "insert into inheritable_access values (@p0, 1, 3), (@p0, 2, 1)", ObjectId);
            // Every history row stores this same serialized DObject, so a reader can check that
            // each item's Object.Id is ObjectId.
            var state = ProtoSerializer.Serialize(new DObject { Id = ObjectId, TypeId = 1, CreatorId = 1 });
            for (var i = 0; i < historyCount; i++)
                Execute(connection, "insert into history_items values (@p0, @p1, 'edit', 1, @p2, @p3)", Guid.NewGuid(), ObjectId, Date, state);
            Execute(connection, "insert into falist values (@p0, 'file.bin', @p1, 0)", FileId, Date);
            // Links file FileId to ObjectId, which ties the falist row to an existing object.
            Execute(connection, "insert into famediator values (@p0, @p1, @p2)", FileId, ObjectId, ArchiveId);
            transaction.Commit();
        }

        internal static void Execute(SQLiteConnection connection, string sql, params object[] values)
        {
            using var command = new SQLiteCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            command.ExecuteNonQuery();
        }
    }
}
