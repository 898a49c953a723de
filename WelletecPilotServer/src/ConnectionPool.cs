using System.Data.SQLite;

namespace Welletec.Pilot.Server
{
    /// <summary>
    /// The connections the readers of an old SQLite file take their commands from; here one open
    /// connection that every reader shares.
    /// </summary>
    public class ConnectionPool
    {
        public ConnectionPool(SQLiteConnection connection)
        {
            Connection = connection;
        }

        public SQLiteConnection Connection { get; }
    }

    public static class ConnectionPoolExtensions
    {
        public static ConnectionPool AsConnectionPool(this SQLiteConnection connection)
        {
            return new ConnectionPool(connection);
        }
    }
}
