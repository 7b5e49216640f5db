/// <summary>
/// Saved as numbers in the settings file, so the order must stay; Antigravity is last.
/// </summary>
public enum InputKeyType
{
    Confirm,
    Cancel,
    Pause,
    Reset,
    Camera,
    Antigravity
}
