// A plain stand-in for Pilot-Server, the host program whose admin pipe ServerAdmin talks to:
// it only listens on the pipe until the process is stopped.
using System;
using System.Threading;
using Welletec.Pilot.Server.Pipes;

namespace PilotServer
{
    class Program
    {
        static void Main(string[] args)
        {
            new AdminPipeListener().Start();
            Console.WriteLine(PipeConstants.APP_NAME + " stand-in listens on pipe " + PipeConstants.PIPE_NAME + ", Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
