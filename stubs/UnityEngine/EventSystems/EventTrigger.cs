// Stand-in for UnityEngine.EventSystems.EventTrigger: the UI event trigger component; callers only name it.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
