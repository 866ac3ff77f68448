// Stand-in for UnityEngine.Texture and RenderTexture: image assets; no pixels are held.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }
}
