// Stand-in for UnityEngine.UI.Graphic: a UI element's colour, material and raycast flag; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color { r = 1f, g = 1f, b = 1f, a = 1f };

        public bool raycastTarget { get; set; } = true;

        public Material material { get; set; }

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}
