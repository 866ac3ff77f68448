// Stand-in for UnityEngine's immediate-mode GUI: calls are accepted and the layout keeps the last rectangle; nothing is drawn.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly float width;

        internal GUILayoutOption(float width)
        {
            this.width = width;
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing in this stub and records the rectangle as the last one, while Unity draws
        /// the text and GetLastRect reports only GUILayout controls.
        /// </summary>
        public static void Label(Rect position, string text)
        {
            GUILayoutUtility.last = position;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);

        public static void Label(string text, params GUILayoutOption[] options)
        {
            float width = options.Length > 0 ? options[0].width : text.Length * 8f;
            GUILayoutUtility.last = new Rect(GUILayoutUtility.last.x + GUILayoutUtility.last.width, GUILayoutUtility.last.y, width, 20f);
        }

        public static void Space(float pixels)
        {
            GUILayoutUtility.last = new Rect(0f, GUILayoutUtility.last.y + GUILayoutUtility.last.height, 0f, pixels);
        }

        public static void BeginHorizontal()
        {
            GUILayoutUtility.last = new Rect(0f, GUILayoutUtility.last.y + GUILayoutUtility.last.height, 0f, 0f);
        }

        public static void EndHorizontal()
        {
        }
    }

    public static class GUILayoutUtility
    {
        internal static Rect last;

        public static Rect GetLastRect() => last;
    }
}
