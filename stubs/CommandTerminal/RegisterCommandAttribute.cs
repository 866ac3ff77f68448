// Stand-in for CommandTerminal.RegisterCommandAttribute: marks a static method as a console command, with its names and argument limits.
using System;

namespace CommandTerminal
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RegisterCommandAttribute : Attribute
    {
        public RegisterCommandAttribute(string name = null)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string Help { get; set; }

        public string Hint { get; set; }

        public int MinArgCount { get; set; } = 0;

        public int MaxArgCount { get; set; } = -1;

        public string AutocompleteMethod { get; set; }
    }
}
