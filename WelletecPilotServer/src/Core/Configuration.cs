using System;
using System.Collections.Generic;
using Welletec.Pilot.DataClasses;

namespace Welletec.Pilot.Server.Core
{
    /// <summary>
    /// The server configuration as the configuration database stores it.
    /// </summary>
    public class Configuration
    {
        public string DefaultDbName { get; set; }
        public string RedisConnectionString { get; set; }
        public List<DatabaseParameters> Databases { get; set; } = new List<DatabaseParameters>();
        public List<ServerAdministratorPg> AdministratorsPg { get; set; } = new List<ServerAdministratorPg>();
        public bool IsExtendedLoggingEnabled { get; set; }
        public bool IsAutomationLoggingEnabled { get; set; }
        public bool CheckChangeCreator { get; set; }
        public bool IsFileReadJournalingEnabled { get; set; }
        public string RealIpHeaderName { get; set; }
        public bool IsScalabeMode { get; set; }
        public OidcServer OidcServer { get; set; }
        public HashSet<EventKind> IgnoreUserActionsLogging { get; set; }
        public HashSet<AdminEventKind> IgnoreAdminActionsLogging { get; set; }
    }

    /// <summary>
    /// A server administrator; only the hash of the password is kept (PasswordEx.CreateHash).
    /// </summary>
    public class ServerAdministratorPg
    {
        public Guid Id { get; set; }
        public string DisplayName { get; set; }
        public string Login { get; set; }
        public string PasswordHash { get; set; }
    }

    /// <summary>
    /// The OpenID Connect server that signs users in, when the configuration names one.
    /// </summary>
    public class OidcServer
    {
    }
}
