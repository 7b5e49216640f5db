/// <summary>
/// A gamepad button by its place on the pad, so the Xbox and PlayStation icon sets can each give
/// it their own sprite. The values set in the original assets are not known.
/// </summary>
public enum ButtonIconType
{
    South,
    East,
    West,
    North,
    LeftShoulder,
    RightShoulder,
    LeftTrigger,
    RightTrigger,
    Start,
    Select,
    LeftStick,
    RightStick
}
