// Stand-in for UnityEngine.ColorUtility: a colour as an HTML hex string.
namespace UnityEngine
{
    public static class ColorUtility
    {
        static string Hex(float channel) => ((byte)Mathf.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");

        public static string ToHtmlStringRGB(Color color) => Hex(color.r) + Hex(color.g) + Hex(color.b);

        public static string ToHtmlStringRGBA(Color color) => ToHtmlStringRGB(color) + Hex(color.a);
    }
}
