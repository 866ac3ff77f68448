// Stand-in for UnityEngine.Texture2D: a 2D texture asset; no pixels are held.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        static Texture2D black;

        public static Texture2D blackTexture => black ??= new Texture2D { name = "BlackTexture" };
    }
}
