// Stands in for Rewired's Controller, ControllerWithAxes and Joystick (input devices, with a name and a type).
namespace Rewired
{
    /// <summary>
    /// An input device that can be assigned to a player.
    /// </summary>
    public abstract class Controller
    {
        private readonly string _name;
        private readonly ControllerType _type;

        internal Controller(string name, ControllerType type)
        {
            _name = name;
            _type = type;
        }

        /// <summary>
        /// The device name as the host connected it, e.g. "DualShock 4" or "Xbox Controller".
        /// </summary>
        public string name { get { return _name; } }

        public ControllerType type { get { return _type; } }
    }

    /// <summary>
    /// A controller that has axes.
    /// </summary>
    public abstract class ControllerWithAxes : Controller
    {
        internal ControllerWithAxes(string name, ControllerType type) : base(name, type)
        {
        }
    }

    /// <summary>
    /// A gamepad. Only ReInputHost.ConnectJoystick creates them.
    /// </summary>
    public sealed class Joystick : ControllerWithAxes
    {
        internal Joystick(string name) : base(name, ControllerType.Joystick)
        {
        }
    }
}
