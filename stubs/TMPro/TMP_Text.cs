// Stand-in for TMPro.TMP_Text: a text component that keeps its text, font, size and mapping; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        string content = "";

        public string text
        {
            get => content;
            set => content = value ?? "";
        }

        public TMP_FontAsset font { get; set; }

        public float fontSize { get; set; } = 36f;

        public TextureMappingOptions horizontalMapping { get; set; }

        public float preferredWidth => content.Length * fontSize * 0.5f;
    }
}
