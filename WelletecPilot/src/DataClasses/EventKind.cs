namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// Kinds of user actions the server can log; the configuration lists the ones it ignores.
    /// </summary>
    public enum EventKind
    {
        Create,
        Change,
        Delete,
        Read
    }

    /// <summary>
    /// Kinds of administrator actions the server can log; the configuration lists the ones it ignores.
    /// </summary>
    public enum AdminEventKind
    {
        DatabaseChange,
        UserChange,
        AccessChange
    }
}
