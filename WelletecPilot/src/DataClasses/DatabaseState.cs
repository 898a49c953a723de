namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// State of a database in the server configuration; only Launched databases are started.
    /// </summary>
    public enum DatabaseState
    {
        Stopped,
        Launched,
        Failed
    }
}
