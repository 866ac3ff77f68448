/*
 * Times a using block: the stopwatch starts at construction and Dispose stores the elapsed
 * milliseconds under the label.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class ScopedPerformanceTimer : IDisposable
{
    public static readonly Dictionary<string, double> lastElapsedMilliseconds = new Dictionary<string, double>();

    readonly string label;
    readonly Stopwatch stopwatch = Stopwatch.StartNew();

    public ScopedPerformanceTimer(string label)
    {
        this.label = label;
    }

    public void Dispose()
    {
        stopwatch.Stop();
        // Overwrites any earlier timing with the same label, so only the last one disposed
        // remains.
        lastElapsedMilliseconds[label] = stopwatch.Elapsed.TotalMilliseconds;
    }
}
