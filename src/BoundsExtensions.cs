/*
 * Scales a bounds' size by a factor while keeping the same center.
 */
using UnityEngine;

public static class BoundsExtensions
{
    public static Bounds AdjustedBoundsAroundLocalSpace(this Bounds bounds, float multiplier)
    {
        return new Bounds(bounds.center, bounds.size * multiplier);
    }
}
