/// <summary>
/// Owns one VisualIndexData, created with the subsector and never replaced.
/// </summary>
public class VisualSubsector
{
    public readonly VisualIndexData visualIndexData = new VisualIndexData();
}
