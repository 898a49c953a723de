/*
 * Serializes a ConfigurationMigration holding the given database parameters into an XML file at
 * the given path. Tests use it to start from a settings file in that format.
 */
using System.IO;
using System.Xml.Serialization;
using PgMigration.Core;
using Welletec.Pilot.Server.Core;

namespace Welletec.Pilot.Tests.Migration
{
    /// <summary>
    /// Writes an old settings file: what XmlSerializer makes of ConfigurationMigration.
    /// </summary>
    public static class SettingsFile
    {
        public static void Write(string path, params DatabaseParameters[] databases)
        {
            var settings = new ConfigurationMigration { RealIpHeaderName = "X-Real-IP" };
            // Databases is expected to exist once the object is constructed. AddRange keeps the
            // argument order, and a call with no databases writes an empty list.
            settings.Databases.AddRange(databases);
            using (var writer = new StreamWriter(path))
                new XmlSerializer(typeof(ConfigurationMigration)).Serialize(writer, settings);
        }
    }
}
