/*
 * Static logging helpers that forward to Unity's console, plus a global threshold check that
 * decides whether a level should alert.
 */
using UnityEngine;

public static class ADebug
{
    public enum DebugLevel
    {
        Verbose,
        Warning,
        Error,
        None
    }

    public static DebugLevel alertLevel = DebugLevel.Warning;

    public static bool IsOnOrAboveAlert(DebugLevel level)
    {
        // None never alerts, even when alertLevel is itself None.
        return level >= alertLevel && level != DebugLevel.None;
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}
