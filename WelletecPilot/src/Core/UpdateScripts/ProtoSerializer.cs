using System.IO;
using ProtoBuf;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Reads and writes the protobuf-net blobs that the database files keep.
    /// </summary>
    public static class ProtoSerializer
    {
        public static T Deserialize<T>(Stream stream)
        {
            return Serializer.Deserialize<T>(stream);
        }

        public static byte[] Serialize<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, value);
                return stream.ToArray();
            }
        }
    }
}
