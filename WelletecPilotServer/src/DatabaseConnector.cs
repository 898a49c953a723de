using System.Data.SQLite;

namespace Welletec.Pilot.Server
{
    /// <summary>
    /// Opens an old SQLite database file; a missing file is an error rather than a new empty file.
    /// </summary>
    public class DatabaseConnector
    {
        public SQLiteConnection Connect(string fileName)
        {
            var builder = new SQLiteConnectionStringBuilder { DataSource = fileName, FailIfMissing = true };
            var connection = new SQLiteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
