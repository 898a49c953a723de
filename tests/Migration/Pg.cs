/*
 * Helpers for running the migration program in-process and querying PostgreSQL. Connection comes
 * from PG_TEST_CONNECTION, or a local default when that variable is unset. Open, Scalar and
 * DropDatabases reuse Connection with only the database swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Npgsql;
using PostgresMigration;

namespace Welletec.Pilot.Tests.Migration
{
    /// <summary>
    /// Runs the migration program and reads what it left in the local PostgreSQL.
    /// </summary>
    public static class Pg
    {
        public static readonly string Connection = Environment.GetEnvironmentVariable("PG_TEST_CONNECTION")
            ?? "Host=localhost;Username=postgres;Password=postgres;Database=postgres";

        /// <summary>
        /// Runs the program's entry point in this process with args and captures standard output
        /// and standard error into two strings. The console is restored in finally, so it is put
        /// back even when the program throws, which reaches the caller wrapped in a
        /// TargetInvocationException.
        /// </summary>
        public static (string output, string errors) RunProgram(params string[] args)
        {
            var output = new StringWriter();
            var errors = new StringWriter();
            var (stdout, stderr) = (Console.Out, Console.Error);
            Console.SetOut(output);
            Console.SetError(errors);
            try
            {
                // args is wrapped in an object array because Invoke takes the entry point's
                // arguments as an array, and this one receives the whole string array as a single
                // argument.
                typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }
            return (output.ToString(), errors.ToString());
        }

        public static void DropDatabases(params string[] names)
        {
            // Pooled connections left open by the in-process program are cleared first, so a later
            // run does not reuse a connection cut by the forced drop.
            NpgsqlConnection.ClearAllPools();
            foreach (var name in names)
                Scalar("postgres", $"drop database if exists \"{name}\" with (force)");
        }

        public static NpgsqlConnection Open(string database)
        {
            // Pooling is turned off so that disposing the connection really closes it and leaves
            // no idle session on the database.
            var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(Connection) { Database = database, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        public static object Scalar(string database, string sql)
        {
            using var connection = Open(database);
            using var command = new NpgsqlCommand(sql, connection);
            // Returns the first column of the first row, null when there are no rows, and
            // DBNull.Value for an SQL null. A count(*) arrives as a long, hence the 0L
            // comparisons.
            return command.ExecuteScalar();
        }

        public static List<T> Query<T>(NpgsqlConnection connection, string sql)
        {
            using var command = new NpgsqlCommand(sql, connection);
            using var reader = command.ExecuteReader();
            var rows = new List<T>();
            while (reader.Read())
                rows.Add(reader.IsDBNull(0) ? default : reader.GetFieldValue<T>(0));
            return rows;
        }
    }
}
