// Stand-in for CommandTerminal.Terminal, the in-game console: its shell, its log, and whether its window is open.
using UnityEngine;

namespace CommandTerminal
{
    public class Terminal : MonoBehaviour
    {
        public static CommandLog Buffer { get; } = new CommandLog();

        public static CommandShell Shell { get; } = new CommandShell();

        public static bool IsClosed { get; set; } = true;

        public static bool IsClosing { get; set; }

        public bool HideTerminalChat { get; set; }

        public static void Log(string message)
        {
            Buffer.HandleLog(message, LogType.Log);
        }

        public static void LogError(string message)
        {
            Buffer.HandleLog(message, LogType.Error);
        }

        public static void IssueCommand(string line)
        {
            Buffer.HandleLog("> " + line, LogType.Log);
        }

        public void Close_Immediate()
        {
            IsClosed = true;
            IsClosing = false;
        }
    }
}
