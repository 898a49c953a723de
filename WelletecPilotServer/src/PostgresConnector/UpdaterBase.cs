using System;
using System.Threading.Tasks;
using Npgsql;
using NpgsqlTypes;

namespace Welletec.Pilot.PostgresConnector
{
    /// <summary>
    /// An updater that runs one command, built in the constructor, whose positional parameters
    /// ($1, $2, ...) take the values given to ExecuteAsync in order; null is written as NULL.
    /// </summary>
    public abstract class UpdaterBase : DisposableCommandBase
    {
        private readonly NpgsqlCommand _command;

        protected UpdaterBase(NpgsqlConnection connection, string commandText, params NpgsqlDbType[] types) : base(connection)
        {
            _command = new NpgsqlCommand(commandText, connection);
            foreach (var type in types)
                _command.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = type });
        }

        protected Task ExecuteAsync(params object[] values)
        {
            for (var i = 0; i < values.Length; i++)
                _command.Parameters[i].Value = values[i] ?? DBNull.Value;
            return _command.ExecuteNonQueryAsync();
        }

        public override void Dispose()
        {
            _command.Dispose();
        }
    }
}
