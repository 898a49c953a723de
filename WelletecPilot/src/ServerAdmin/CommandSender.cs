/*
 * Sends one PipeCommand over the named pipe "pilot_server_admin" and prints whatever SendMessage
 * returns. Stop runs even when Start or SendMessage throws. A TimeoutException from either call
 * prints a fixed message, and any other exception prints its source and message, so no exception
 * reaches the caller.
 */
using System;
using Welletec.Pilot.Pipes;

namespace Welletec.Pilot.ServerAdmin
{
    internal class CommandSender
    {
        public static readonly string SERVER_CONNECTION_TIMEOUT = "Can not connect with the Server due to the timeout.";

        public void SendToServer(PipeCommand command, int timeOut = 1000)
        {
            try
            {
                var pipeClient = new PipeClient("pilot_server_admin");
                try
                {
                    pipeClient.Start(timeOut);
                    Console.WriteLine(pipeClient.SendMessage(command));
                }
                finally
                {
                    pipeClient.Stop();
                }
            }
            catch (TimeoutException)
            {
                Console.WriteLine(SERVER_CONNECTION_TIMEOUT);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception Error: [" + e.Source + "] " + e.Message);
            }
        }
    }
}
