/*
 * Opens the settings file at the given path and deserializes it with XmlSerializer into a
 * ConfigurationMigration. A missing file or malformed XML surfaces as the exception thrown by
 * StreamReader or XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace PgMigration.Core
{
    public class ConfigurationMigrationSerializer
    {
        public static ConfigurationMigration Deserialize(string settingPath)
        {
            using (var reader = new StreamReader(settingPath))
            {
                var serializer = new XmlSerializer(typeof(ConfigurationMigration));
                var c = (ConfigurationMigration) serializer.Deserialize(reader);
                reader.Close();
                return c;
            }
        }
    }
}
