// Stands in for Rewired's ControllerType enum (the kind of an input device); only the value the game names.
namespace Rewired
{
    /// <summary>
    /// The kind of a controller. The stand-in only has joysticks (gamepads).
    /// </summary>
    public enum ControllerType
    {
        Joystick
    }
}
