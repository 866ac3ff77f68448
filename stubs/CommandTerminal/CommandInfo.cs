// Stand-in for CommandTerminal.CommandInfo: one registered console command, and the table of commands keyed by each of their names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommandTerminal
{
    public sealed class CommandInfo
    {
        internal Action<CommandArg[]> proc;

        public string Name { get; internal set; }

        public string Help { get; internal set; }

        public string Hint { get; internal set; }

        public int MinArgCount { get; internal set; }

        public int MaxArgCount { get; internal set; }
    }

    public sealed class CommandTable : Dictionary<string, CommandInfo>
    {
        public CommandTable() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public new IEnumerable<CommandInfo> Values => base.Values.Distinct();
    }
}
