/// <summary>
/// Exposes a constant demo switch, set to false, as Enabled.
/// </summary>
public class DemoController
{
    private const bool _enabled = false;

    public static bool Enabled => _enabled;
}
