/// <summary>
/// Holds one process-wide isHeadless flag that any code can read or set.
/// </summary>
public static class GlobalRefCache
{
    public static bool isHeadless;
}
