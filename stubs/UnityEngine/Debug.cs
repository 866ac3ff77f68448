// Stand-in for UnityEngine.Debug: writes each message as a line to standard output and to the player log file.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        static StreamWriter log;
        static string logPath;

        public static void Log(object message) => Write(message?.ToString());

        /// <summary>
        /// The context object is ignored here, while Unity uses it to highlight that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);

        public static void LogWarning(object message) => Write("Warning: " + message);

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message) => Write("Error: " + message);

        public static void LogFormatted(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogException(Exception exception) => Write("Exception: " + exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assertion failed");
            }
        }

        /// <summary>
        /// Does nothing in this stub, while Unity draws the line in the Scene view for the given
        /// duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        static void Write(string line)
        {
            Console.WriteLine(line);
            OpenLog();
            log?.WriteLine(line);
        }

        internal static void OpenLog()
        {
            if (logPath != Application.consoleLogPath)
            {
                log?.Dispose();
                logPath = Application.consoleLogPath;
                try
                {
                    log = new StreamWriter(logPath, false) { AutoFlush = true };
                }
                catch (Exception)
                {
                    log = null;
                }
            }
        }
    }
}
