/// <summary>
/// Any (0) is the single player and "any player"; One and Two are Rewired players 0 and 1. Exactly
/// three names, because FlipModeController counts them with Enum.GetValues.
/// </summary>
public enum PlayerIndex
{
    Any = 0,
    One = 1,
    Two = 2
}
