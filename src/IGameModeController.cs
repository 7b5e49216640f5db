/// <summary>
/// Holds a player index and takes three calls: stage start, stage clear with a skipped flag, and
/// fallout.
/// </summary>
public interface IGameModeController
{
    PlayerIndex PlayerIndex { get; set; }

    void OnStageStarted();
    void OnStageCleared(bool skipped);
    void OnFallout();
}
