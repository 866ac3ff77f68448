/*
 * Passes warning and error messages straight to Unity's Debug log.
 */
using UnityEngine;

namespace Logs
{
    public static class Logging
    {
        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
