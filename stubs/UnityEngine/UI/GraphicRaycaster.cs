// Stand-in for UnityEngine.UI.GraphicRaycaster: the canvas component that finds UI under the pointer; callers only name it.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
