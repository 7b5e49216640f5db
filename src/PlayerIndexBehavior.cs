/// <summary>
/// How InputController treats PlayerIndex.Any: as player One, or as both players combined.
/// </summary>
public enum PlayerIndexBehavior
{
    AnyIsOne,
    AnyIteratesAll
}
