/// <summary>
/// Each value equals the index of its option in the main menu mode list.
/// </summary>
public enum GameMode
{
    Arcade,
    Timed,
    Speedrun,
    Shuffle,
    Blitz,
    Practice,
    Versus,
    Flip,
    Options
}
