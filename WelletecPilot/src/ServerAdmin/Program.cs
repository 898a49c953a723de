/*
 * Entry point: it names the tool after the app domain's friendly name without its extension,
 * registers the commands, and runs the one named by the first argument. It prints a help hint when
 * no command matches.
 */
using System;
using System.IO;


namespace Welletec.Pilot.ServerAdmin
{
    class Program
    {
        static void Main(string[] args)
        {
            var appName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);

            using (var commandsController = new CommandsController(appName, new CommandSender()))
            {
                commandsController.RegisterCommands();

                if (!commandsController.InvokeCommand(args))
                {
                    Console.WriteLine("Type '" + appName + " --help, -h, -?' for help.");
                    Console.WriteLine();
                }
            }
        }
    }
}
