/*
 * Describes the shape of the XML settings file read during migration: the root element is named
 * Configuration, and public fields map to child elements of the same name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server.Core;

namespace PgMigration.Core
{
    [Serializable]
    [XmlRoot("Configuration")]
    public class ConfigurationMigration
    {
        [System.Runtime.Serialization.OptionalField]
        public List<DatabaseParameters> Databases;

        [System.Runtime.Serialization.OptionalField]
        public bool IsExtendedLoggingEnabled;

        [System.Runtime.Serialization.OptionalField]
        public bool IsAutomationLoggingEnabled;

        [System.Runtime.Serialization.OptionalField]
        public bool CheckChangeCreator;

        [System.Runtime.Serialization.OptionalField]
        public bool IsFileReadJournalingEnabled;

        [System.Runtime.Serialization.OptionalField]
        public string RealIpHeaderName;

        [System.Runtime.Serialization.OptionalField]
        public OidcServer OidcServer;

        [System.Runtime.Serialization.OptionalField]
        public HashSet<EventKind> IgnoreUserActions;

        [System.Runtime.Serialization.OptionalField]
        public HashSet<AdminEventKind> IgnoreAdminActions;

        /// <summary>
        /// XmlSerializer calls this constructor before filling fields, so absent elements keep
        /// these defaults. Databases starts as an empty list rather than null, and
        /// CheckChangeCreator starts true while the other bools stay false.
        /// </summary>
        public ConfigurationMigration()
        {
            Databases = new List<DatabaseParameters>();
            CheckChangeCreator = true;
        }
    }
}
