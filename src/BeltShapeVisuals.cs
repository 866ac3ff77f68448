/// <summary>
/// Class with no members.
/// </summary>
public class BeltShapeVisuals
{
}
