// Stand-in for UnityEngine.UI.Slider: a value between a minimum and a maximum that fires onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();

        /// <summary>
        /// Setting minValue or maxValue here leaves the current value unclamped, unlike Unity,
        /// whose setters clamp the value to the new range again.
        /// </summary>
        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public bool wholeNumbers { get; set; }

        public float value
        {
            get => current;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            float next = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
            {
                next = (float)Math.Round(next);
            }
            if (current == next)
            {
                return;
            }
            current = next;
            if (notify)
            {
                onValueChanged.Invoke(current);
            }
        }
    }
}
