/*
 * Extensions that run a callback when a bool is false or true, and return the value unchanged for
 * chaining.
 */
using System;

public static class BoolExtensions
{
    public static bool ToFalse(this bool value, Action onFalse)
    {
        if (!value)
            onFalse();
        return value;
    }

    public static bool ToTrue(this bool value, Action onTrue)
    {
        if (value)
            onTrue();
        return value;
    }
}
