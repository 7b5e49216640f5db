/// <summary>
/// Ordered from worst to best, one step per tier; None (0) is an unplayed stage. Saved as numbers.
/// </summary>
public enum Medal
{
    None,
    Bronze,
    Silver,
    Gold,
    Platinum
}
