/*
 * Logs a hint preset and its subject to the Unity console only.
 */
using UnityEngine;

public static class DynamicHint
{
    public static void NPCReactionFromPreset(string presetName, string subject)
    {
        Debug.Log($"Hint {presetName}: {subject}");
    }
}
