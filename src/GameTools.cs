/*
 * Static helper that writes a message to the Unity console log.
 */
using UnityEngine;

public static class GameTools
{
    public static void Print(string message)
    {
        Debug.Log(message);
    }
}
