using System.Collections.Generic;
using System.IO;

namespace Welletec.Pilot.Pipes
{
    /// <summary>
    /// One admin command sent over the pipe: its switch as typed and its named values. On the wire
    /// it is the name, the count of values, then each key and value, as BinaryWriter strings.
    /// </summary>
    public class PipeCommand
    {
        public string CommandName { get; set; }
        public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();

        public void Write(BinaryWriter writer)
        {
            writer.Write(CommandName ?? string.Empty);
            writer.Write(Args.Count);
            foreach (var arg in Args)
            {
                writer.Write(arg.Key);
                writer.Write(arg.Value ?? string.Empty);
            }
            writer.Flush();
        }

        public static PipeCommand Read(BinaryReader reader)
        {
            var command = new PipeCommand { CommandName = reader.ReadString() };
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var key = reader.ReadString();
                command.Args[key] = reader.ReadString();
            }
            return command;
        }
    }
}
