// Stand-in for UnityEngine.UI.Selectable: a UI control that can be made non-interactable and selected.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        public void Select()
        {
            EventSystem system = EventSystem.current;
            if (system != null)
            {
                system.currentSelectedGameObject = gameObject;
            }
        }
    }
}
