public class DebugController
{
    /// <summary>
    /// All switches below are compile-time constants gated by _enabled, so with it false every
    /// property is false.
    /// </summary>
    private const bool _enabled = false;
    private const bool _skipStages = true; //only works if _enabled
    private const bool _selectStages = true;  //only works if _enabled
    private const bool _logReports = true; //only works if _enabled
    private const bool _useMockData = true; //only works if _enabled
    private const bool _muteMusic = true; //only works if _enabled
    private const bool _clearAchievements = false; //only works if _enabled
    /// <summary>
    /// Also gated by _enabled even though it carries no note.
    /// </summary>
    private const bool _dontLoadWorlds = false;


    public static bool SkipStages => _skipStages && _enabled;
    public static bool SelectStages => _selectStages && _enabled;
    public static bool LogReports => _logReports && _enabled;
    public static bool UseMockData => _useMockData && _enabled;
    public static bool MuteMusic => _muteMusic && _enabled;
    public static bool ClearAchievements => _clearAchievements && _enabled;
    public static bool DontLoadWorlds => _dontLoadWorlds && _enabled;

    public static bool Enabled => _enabled;
}
