/// <summary>
/// Two axes passed to GetKeyboardAxisValue; X (0) is the default.
/// </summary>
public enum InputAxisType
{
    X,
    Y
}
