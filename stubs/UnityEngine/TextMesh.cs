// Stand-in for UnityEngine.TextMesh: a 3D text component; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
    }
}
