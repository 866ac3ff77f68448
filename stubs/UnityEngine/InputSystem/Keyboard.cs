// Stand-in for UnityEngine.InputSystem.Keyboard: the keyboard device, whose keys the host or a test can press.
namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public ButtonControl ctrlKey { get; } = new ButtonControl();
    }

    public class ButtonControl
    {
        public bool isPressed { get; set; }
    }
}
