/// <summary>
/// Two values, ErrorOccurred is the default (0), UpdateRequired is 1.
/// </summary>
public enum AssetBundleFailReason
{
    ErrorOccurred,
    UpdateRequired
}
