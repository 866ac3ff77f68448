/*
 * Keeps one Stopwatch per path string in a shared static dictionary. Start creates the timer on
 * first use and resumes it on later calls, so elapsed time adds up across calls. Stop on an
 * unknown path does nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Utilities.Profiling
{
    public static class PathProfilerSupport
    {
        static readonly Dictionary<string, Stopwatch> timers = new Dictionary<string, Stopwatch>();

        public static void Start(string path)
        {
            if (!timers.TryGetValue(path, out Stopwatch timer))
                timers[path] = timer = new Stopwatch();
            timer.Start();
        }

        public static void Stop(string path)
        {
            if (timers.TryGetValue(path, out Stopwatch timer))
                timer.Stop();
        }
    }
}
