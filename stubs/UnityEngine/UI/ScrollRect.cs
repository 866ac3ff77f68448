// Stand-in for UnityEngine.UI.ScrollRect: a scroll view that keeps whether it scrolls vertically; nothing moves on its own.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public bool vertical { get; set; } = true;
    }
}
