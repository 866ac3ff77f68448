/// <summary>
/// Declares the four collider shapes: box, sphere, capsule and mesh.
/// </summary>
public class MachineColliderManager
{
    public enum ColliderType
    {
        Box,
        Sphere,
        Capsule,
        Mesh
    }
}
