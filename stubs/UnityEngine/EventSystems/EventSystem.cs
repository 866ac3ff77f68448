// Stand-in for UnityEngine.EventSystems.EventSystem: the first live one is current and keeps the selected UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        public GameObject currentSelectedGameObject { get; internal set; }
    }
}
