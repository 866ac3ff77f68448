// Stand-in for UnityEngine.Debug: writes each message as a line to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}
