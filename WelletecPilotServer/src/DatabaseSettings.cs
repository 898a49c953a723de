namespace Welletec.Pilot.Server
{
    public static class DatabaseSettings
    {
        /// <summary>
        /// The messages file lies beside the main file: "base.dbp" gives "base.messages.dbp".
        /// </summary>
        public static string GetMessagesDatabaseFilename(string mainDatabaseFilename)
        {
            return mainDatabaseFilename.Replace(".dbp", ".messages.dbp");
        }
    }
}
