/// <summary>
/// The leaderboards menu cycles through these in order, counting them with Enum.GetValues.
/// </summary>
public enum LeaderboardType
{
    Global,
    GlobalAroundUser,
    Friends
}
