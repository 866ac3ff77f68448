// Stand-in for Rewired's controllers: a controller and the kinds it can be.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public class Controller
    {
        public Controller(ControllerType type)
        {
            this.type = type;
        }

        public ControllerType type { get; }
    }
}
