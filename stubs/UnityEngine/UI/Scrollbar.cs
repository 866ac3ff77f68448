// Stand-in for UnityEngine.UI.Scrollbar: keeps a scroll position from 0 to 1 and fires onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set
            {
                float next = Mathf.Clamp01(value);
                if (current != next)
                {
                    current = next;
                    onValueChanged.Invoke(current);
                }
            }
        }
    }
}
