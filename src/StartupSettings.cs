/*
 * Static startup flags plus a shared event raised when configuration completes.
 */
using UnityEngine.Events;

public static class StartupSettings
{
    public static bool servingFile;
    public static bool usedArchipelago;
    public static readonly UnityEvent onConfigurationComplete = new UnityEvent();
}
