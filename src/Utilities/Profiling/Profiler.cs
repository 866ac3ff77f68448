/*
 * Provides MarkAllThreadsDirty, whose body is empty, so calling it has no effect.
 */
namespace Utilities.Profiling
{
    public static class Profiler
    {
        public static void MarkAllThreadsDirty()
        {
        }
    }
}
