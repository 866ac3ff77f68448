// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: image assets; no pixels are held.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        static Texture2D black;

        public static Texture2D blackTexture => black ??= new Texture2D { name = "BlackTexture" };
    }

    public class RenderTexture : Texture
    {
    }
}
