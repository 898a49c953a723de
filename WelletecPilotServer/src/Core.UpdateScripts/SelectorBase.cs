using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading.Tasks;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Base of the readers of an old SQLite file: one command, built in the constructor.
    /// </summary>
    public abstract class SelectorBase : IDisposable
    {
        protected readonly SQLiteCommand Command;

        protected SelectorBase(ConnectionPool pool, string commandText)
        {
            Command = new SQLiteCommand(commandText, pool.Connection);
        }

        protected SQLiteParameter AddParameter(string name, System.Data.DbType type)
        {
            var parameter = new SQLiteParameter(name, type);
            Command.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Runs the command and reads every row it gives with read.
        /// </summary>
        protected async Task<List<T>> ReadAllAsync<T>(Func<DbDataReader, T> read)
        {
            using (var reader = await Command.ExecuteReaderAsync())
            {
                var result = new List<T>();
                while (await reader.ReadAsync())
                    result.Add(read(reader));
                return result;
            }
        }

        public void Dispose()
        {
            Command.Dispose();
        }
    }
}
