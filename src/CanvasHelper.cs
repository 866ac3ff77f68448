/*
 * Tracks one active window and deactivates the previous window when a different one is activated,
 * unless the fix flag is off.
 */
using UnityEngine;

public static class CanvasHelper
{
    public static GameObject activeWindow;

    public static void ActivateWindow(GameObject window, bool activate = true, bool doLastWindowActiveFix = true)
    {
        if (activate && doLastWindowActiveFix && activeWindow != null && activeWindow != window)
            activeWindow.SetActive(false);
        if (window != null)
            window.SetActive(activate);
        // Deactivating a window leaves activeWindow unchanged, so it can still point at a window
        // that is now hidden.
        if (activate)
            activeWindow = window;
    }
}
