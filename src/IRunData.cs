/// <summary>
/// What the run data of every game mode holds.
/// </summary>
public interface IRunData
{
    float Time { get; set; }
    bool Encore { get; set; }
    bool Cleared { get; set; }
    bool Skipped { get; set; }
    int StageIndex { get; set; }
    int DeathCount { get; set; }
    int GoldCount { get; set; }
    int SilverCount { get; set; }
    int BronzeCount { get; set; }
    bool UsedAntigravity { get; set; }

    void Reset();
}
