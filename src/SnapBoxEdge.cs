/// <summary>
/// Snap-box edge enum whose only member is None.
/// </summary>
public enum SnapBoxEdge
{
    None
}
