using System;
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Core
{
    /// <summary>
    /// One database of the server configuration. The old settings file gives Filename, the path of
    /// its SQLite main file; the new configuration gives PgConnectionString.
    /// </summary>
    public class DatabaseParameters
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Filename { get; set; }
        public DatabaseState State { get; set; }
        public bool IsLaunched { get; set; }
        public List<string> FileArchiveFolders { get; set; } = new List<string>();
        public string PgConnectionString { get; set; }
        public bool WarmUp { get; set; }
    }
}
