// Stand-in for UnityEngine.Texture: the base of texture assets.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
