// A plain stand-in for Pilot-Server's admin pipe listener (the server host itself is not here):
// it accepts one connection at a time on PipeConstants.PIPE_NAME, reads a PipeCommand and writes
// back the answer of AdminCommandHandler.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Pilot.Pipes;
using Welletec.Pilot.Server.Pipes;

namespace PilotServer
{
    public class AdminPipeListener
    {
        private readonly AdminCommandHandler _handler = new AdminCommandHandler();
        private CancellationTokenSource _cancel;
        private Task _loop;

        public void Start()
        {
            _cancel = new CancellationTokenSource();
            var first = CreateServer();
            _loop = Task.Run(() => Listen(first, _cancel.Token));
        }

        public void Stop()
        {
            _cancel.Cancel();
            _loop.Wait();
        }

        private static NamedPipeServerStream CreateServer()
        {
            return new NamedPipeServerStream(PipeConstants.PIPE_NAME, PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        private async Task Listen(NamedPipeServerStream server, CancellationToken token)
        {
            while (true)
            {
                try
                {
                    await server.WaitForConnectionAsync(token);
                }
                catch (OperationCanceledException)
                {
                    server.Dispose();
                    return;
                }

                // The next instance listens before this one closes, so no client finds the pipe gone.
                var current = server;
                server = CreateServer();
                using (current)
                {
                    Answer(current);
                }
            }
        }

        private void Answer(Stream stream)
        {
            try
            {
                using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
                using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    string answer;
                    try
                    {
                        answer = _handler.Handle(PipeCommand.Read(reader));
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        answer = e.Message;
                    }
                    writer.Write(answer);
                    writer.Flush();
                }
            }
            catch (IOException e)
            {
                Console.WriteLine("Pipe error: " + e.Message);
            }
        }
    }
}
