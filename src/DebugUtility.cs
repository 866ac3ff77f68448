/*
 * Thin wrappers over Unity logging, plus soft assertions. The assertions never throw: a failed
 * check logs an error, or a warning when logErrorOnFail is false, and execution carries on. The
 * convenience asserts all route through the three-argument overload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DebugUtility
{
    public const bool IS_PC_BUILD = true;

    /// <summary>
    /// Because of the Conditional attribute, calls and their argument expressions are dropped from
    /// builds that lack UNITY_EDITOR.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Print(string label, string value)
    {
        Debug.Log(label + " " + value);
    }

    public static string GetDebugName(this GameObject gameObject)
    {
        // The instance id tells apart objects that share a name, and Unity's null check also
        // catches destroyed objects.
        return gameObject == null ? "<null>" : gameObject.name + " (" + gameObject.GetInstanceID() + ")";
    }

    public static void LogVerbose(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string context, string message)
    {
        Debug.LogWarning("[" + context + "] " + message);
    }

    public static void LogError(string context, string message)
    {
        Debug.LogError("[" + context + "] " + message);
    }

    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }

    public static void Assert(bool condition)
    {
        Assert(condition, "Assertion failed");
    }

    public static void Assert(bool condition, string message, bool logErrorOnFail = true)
    {
        if (condition)
        {
            return;
        }
        if (logErrorOnFail)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.LogWarning(message);
        }
    }

    public static void AssertNotInGame(bool condition, string message)
    {
        Assert(condition, message);
    }

    public static void AssertNotNull(object value)
    {
        Assert(value != null, "Expected a value, got null");
    }

    public static void AssertKeyForStd<TKey, TValue>(TKey key, string typeName, string methodName, IDictionary<TKey, TValue> dictionary)
    {
        Assert(dictionary.ContainsKey(key), typeName + "." + methodName + ": no entry for key " + key);
    }
}
