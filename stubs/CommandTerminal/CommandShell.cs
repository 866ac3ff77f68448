// Stand-in for CommandTerminal.CommandShell: finds the [RegisterCommand] methods of the loaded assemblies and runs the lines a player types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CommandTerminal
{
    public class CommandShell
    {
        public CommandShell()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => RegisterCommands(e.LoadedAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                RegisterCommands(assembly);
            }
        }

        public CommandTable Commands { get; } = new CommandTable();

        public string CurrentCommand { get; private set; }

        public void RunCommand(string line)
        {
            foreach (string command in Split(line ?? "", ';', false))
            {
                List<string> words = Split(command, ' ', true).Where(w => w.Length > 0).ToList();
                if (words.Count == 0)
                {
                    continue;
                }
                string name = words[0];
                CommandArg[] args = words.Skip(1).Select(w => new CommandArg(w)).ToArray();
                if (!Commands.TryGetValue(name, out CommandInfo info))
                {
                    Terminal.LogError($"Command {name} could not be found");
                    continue;
                }
                if (args.Length < info.MinArgCount || (info.MaxArgCount >= 0 && args.Length > info.MaxArgCount))
                {
                    string expected = info.MaxArgCount < 0 ? $"at least {info.MinArgCount}"
                        : info.MinArgCount == info.MaxArgCount ? $"{info.MinArgCount}"
                        : $"between {info.MinArgCount} and {info.MaxArgCount}";
                    Terminal.LogError($"{name} takes {expected} arguments, {args.Length} given");
                    continue;
                }
                CurrentCommand = command;
                try
                {
                    info.proc(args);
                }
                catch (Exception e)
                {
                    Terminal.LogError($"{name} failed: {e}");
                }
            }
        }

        void RegisterCommands(Assembly assembly)
        {
            string stubs = typeof(RegisterCommandAttribute).Assembly.GetName().Name;
            if (assembly.IsDynamic || (assembly.GetName().Name != stubs && assembly.GetReferencedAssemblies().All(a => a.Name != stubs)))
            {
                return;
            }
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attribute = method.GetCustomAttribute<RegisterCommandAttribute>();
                    ParameterInfo[] parameters = method.GetParameters();
                    if (attribute == null || parameters.Length != 1 || parameters[0].ParameterType != typeof(CommandArg[]) || method.ContainsGenericParameters)
                    {
                        continue;
                    }
                    var info = new CommandInfo
                    {
                        Name = string.IsNullOrWhiteSpace(attribute.Name) ? SnakeCase(method.Name) : attribute.Name,
                        Help = attribute.Help,
                        Hint = attribute.Hint,
                        MinArgCount = attribute.MinArgCount,
                        MaxArgCount = attribute.MaxArgCount,
                        proc = (Action<CommandArg[]>)Delegate.CreateDelegate(typeof(Action<CommandArg[]>), method),
                    };
                    foreach (string key in info.Name.Split('|').Select(n => n.Trim()).Where(n => n.Length > 0))
                    {
                        Commands.TryAdd(key, info);
                    }
                }
            }
        }

        static string SnakeCase(string name)
        {
            var result = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0 && char.IsLower(name[i - 1]))
                {
                    result.Append('_');
                }
                result.Append(char.ToLowerInvariant(name[i]));
            }
            return result.ToString();
        }

        static List<string> Split(string text, char separator, bool dropQuotes)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    if (dropQuotes)
                    {
                        continue;
                    }
                }
                if (!quoted && (c == separator || (dropQuotes && char.IsWhiteSpace(c))))
                {
                    parts.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString().Trim());
            return parts;
        }
    }
}
