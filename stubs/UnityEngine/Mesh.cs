// Stand-in for UnityEngine.Mesh: a mesh asset.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
