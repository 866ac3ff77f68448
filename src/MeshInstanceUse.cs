/// <summary>
/// Holds a single mesh index for one instance use.
/// </summary>
public struct MeshInstanceUse
{
    public int meshIndex;
}
