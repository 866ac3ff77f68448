/*
 * Defines seed filter flags and a helper that takes up to count items from a stack slot.
 */
using System;

public static class CommandMachine
{
    [Flags]
    public enum ResourceFilterType
    {
        None = 0,
        Seed = 1
    }

    public static int TakeOneStackHelper(ref ResourceStack slot, int count)
    {
        // Both count and amount are clamped at zero. For example, count 5 on amount 3 takes 3, and
        // any negative input takes 0.
        int taken = Math.Min(Math.Max(count, 0), Math.Max(slot.amount, 0));
        slot.amount -= taken;
        return taken;
    }
}
