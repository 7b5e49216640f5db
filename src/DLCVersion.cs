/// <summary>
/// Pairs a DLC version string with its minimum game version.
/// </summary>
public class DLCVersion
{
    public string _dlcVersion;
    public string _minimumGameVersion;
}
