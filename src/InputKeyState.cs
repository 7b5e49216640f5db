/// <summary>
/// Idle is the default (0), the state an unset key starts in.
/// </summary>
public enum InputKeyState
{
    Idle,
    Pressed,
    Held,
    Released
}
