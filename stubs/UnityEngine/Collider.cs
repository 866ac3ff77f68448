// Stand-in for UnityEngine.Collider: the base of physics colliders.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
