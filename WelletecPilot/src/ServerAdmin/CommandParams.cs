/*
 * Describes one console command: its aliases, help-only parameter placeholders, description, and
 * the handler that receives the full argument array.
 */
using System.Collections.Generic;

namespace Welletec.Pilot.ServerAdmin
{
    internal class CommandParams
    {
        public delegate void FunctionDelegate(string[] args);

        public readonly List<string> Names = new List<string>();
        public readonly List<string> Params = new List<string>();

        public string Description;
        public FunctionDelegate Function;
    }
}
