// Stand-in for UnityEngine.Graphics, RenderSettings and Gizmos: the settings are kept; nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
