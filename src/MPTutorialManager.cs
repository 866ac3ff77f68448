/// <summary>
/// Holds one global IsOn flag, false until set.
/// </summary>
public static class MPTutorialManager
{
    public static bool IsOn;
}
