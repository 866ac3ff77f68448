/*
 * Global stopwatch started when its field initializes, used to measure elapsed time since then.
 */
using System.Diagnostics;

public static class Starting
{
    public static readonly Stopwatch watch = Stopwatch.StartNew();
}
