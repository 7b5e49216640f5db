/// <summary>
/// Records an asset bundle name with its failure reason.
/// </summary>
public class FailedAssetBundleInfo
{
    public string _assetBundle;
    public AssetBundleFailReason _failReason;
}
