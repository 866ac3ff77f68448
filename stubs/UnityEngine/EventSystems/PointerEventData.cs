// Stand-in for UnityEngine.EventSystems.PointerEventData: what a pointer event carries to its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
