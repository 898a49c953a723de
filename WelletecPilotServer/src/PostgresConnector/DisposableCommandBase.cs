using System;
using Npgsql;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// Base of every PostgreSQL command: holds the connection and the schema the commands write to.
    /// </summary>
    public abstract class DisposableCommandBase : IDisposable
    {
        public const string DefaultSchemaName = "dbp";

        public static string SchemaName = DefaultSchemaName;

        protected readonly NpgsqlConnection Connection;

        protected DisposableCommandBase(NpgsqlConnection connection)
        {
            Connection = connection;
        }

        /// <summary>
        /// The first schema of the connection's search path, else dbp; quoted for SQL when asked.
        /// </summary>
        public static string GetSchemaName(NpgsqlConnection connection, bool quoted)
        {
            var searchPath = new NpgsqlConnectionStringBuilder(connection.ConnectionString).SearchPath;
            var name = string.IsNullOrWhiteSpace(searchPath) ? DefaultSchemaName : searchPath.Split(',')[0].Trim();
            return quoted ? "\"" + name + "\"" : name;
        }

        public virtual void Dispose()
        {
        }
    }
}
