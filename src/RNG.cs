/*
 * Random helpers; Global uses seed 0, so its sequence repeats each run.
 */
using System;

public static class RNG
{
    public static readonly Random Global = new Random(0);

    public static int RandRangeInt(int minInclusive, int maxExclusive, Random random)
    {
        // Empty or inverted ranges return the minimum.
        return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
    }
}
