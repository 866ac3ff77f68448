/// <summary>
/// Nested enum grading a machine's size as small, medium or large.
/// </summary>
public class ProceduralObject
{
    public enum MachineSizeCategory
    {
        Small,
        Medium,
        Large
    }
}
