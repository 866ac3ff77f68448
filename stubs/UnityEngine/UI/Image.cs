// Stand-in for UnityEngine.UI.Image: a UI picture; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}
