// Stand-in for UnityEngine.UI.Scrollbar: keeps a scroll position from 0 to 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        float current;

        public float value
        {
            get => current;
            set => current = Mathf.Clamp01(value);
        }
    }
}
