/// <summary>
/// Nested enum choosing no, horizontal or vertical automatic orientation.
/// </summary>
public class ProceduralBuilder
{
    public enum AutoOrientationDirection
    {
        None,
        Horizontal,
        Vertical
    }
}
