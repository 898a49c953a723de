using System.IO;
using System.IO.Pipes;
using System.Text;

namespace Welletec.Pilot.Pipes
{
    /// <summary>
    /// Client end of a named pipe: sends one PipeCommand and reads the server's answer, a single
    /// BinaryWriter string.
    /// </summary>
    public class PipeClient
    {
        private readonly string _pipeName;
        private NamedPipeClientStream _stream;

        public PipeClient(string pipeName)
        {
            _pipeName = pipeName;
        }

        /// <summary>
        /// Throws TimeoutException when no server accepts the connection within timeout milliseconds.
        /// </summary>
        public void Start(int timeout)
        {
            _stream = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut);
            _stream.Connect(timeout);
        }

        public string SendMessage(PipeCommand command)
        {
            using (var writer = new BinaryWriter(_stream, Encoding.UTF8, true))
            using (var reader = new BinaryReader(_stream, Encoding.UTF8, true))
            {
                command.Write(writer);
                return reader.ReadString();
            }
        }

        public void Stop()
        {
            _stream?.Dispose();
            _stream = null;
        }
    }
}
