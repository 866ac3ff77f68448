// Stand-in for UnityEngine.UI.Button: a clickable control whose onClick listeners run when it is invoked.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }
}
