// Stand-in for UnityEngine.Texture2D: a 2D texture asset.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
