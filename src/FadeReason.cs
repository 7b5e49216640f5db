/// <summary>
/// Default (0) is what a fade carries unless a reason is given.
/// </summary>
public enum FadeReason
{
    Default,
    GaveUp
}
