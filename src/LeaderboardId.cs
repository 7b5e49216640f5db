/// <summary>
/// Names are the Steam leaderboard names (through ToString); None means no leaderboard.
/// </summary>
public enum LeaderboardId
{
    None,
    NoviceClearTime,
    IntermediateClearTime,
    ExpertClearTime,
    ChampionClearTime,
    SecretSpyClearTime,
    DeepSeaClearTime,
    CherrySkyClearTime,
    SunflowerFieldsClearTime
}
