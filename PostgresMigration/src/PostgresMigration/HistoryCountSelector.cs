/*
 * Returns the number of rows in history_items through a single-value query. Dispose tolerates a
 * null command.
 */
using System;
using System.Data.SQLite;

namespace PostgresMigration
{
    public class HistoryCountSelector : IDisposable
    {
        private readonly SQLiteCommand _command;

        public HistoryCountSelector(SQLiteConnection connection)
        {
            _command = new SQLiteCommand(connection) { CommandText = @"SELECT Count(1) FROM [history_items]" };
        }

        public int Select()
        {
            using (var reader = _command.ExecuteReader())
            {
                // Count always produces exactly one row, so the result of Read is not checked
                // before reading column 0.
                reader.Read();
                return reader.GetInt32(0);
            }
        }

        public void Dispose()
        {
            _command?.Dispose();
        }
    }
}
