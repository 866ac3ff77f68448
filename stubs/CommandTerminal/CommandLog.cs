// Stand-in for CommandTerminal.CommandLog: the console's log, which keeps its lines and writes each to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommandTerminal
{
    public struct LogItem
    {
        public LogType type;
        public string message;
    }

    public class CommandLog
    {
        public List<LogItem> Logs { get; } = new List<LogItem>();

        public void HandleLog(string message, LogType type = LogType.Log)
        {
            Logs.Add(new LogItem { type = type, message = message });
            Console.WriteLine(type == LogType.Error ? "Error: " + message : message);
        }

        public void Clear()
        {
            Logs.Clear();
        }
    }
}
