// Stand-in for UnityEngine.EventSystems.PointerEventData: what a pointer event carries to its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public InputButton button { get; set; }
    }
}
