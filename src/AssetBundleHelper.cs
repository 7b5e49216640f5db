/*
 * Loads Unity asset bundles asynchronously and keeps them by name in one persistent instance
 * reached through _helper. LoadBundle loads a plain bundle, while TryLoadDLC first starts and
 * waits for its dependency bundles, then keeps the content bundle only if its embedded version
 * file allows the running game version. Names in flight sit in _currentlyLoadingBundles until
 * their routine ends, so callers poll GetLoadingBundles and then check IsBundleLoaded or
 * GetFailedBundleInfo for the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Edelweiss.Coroutine;
using Newtonsoft.Json;
using UnityEngine;

public class AssetBundleHelper : MonoBehaviour
{
    public static AssetBundleHelper _helper;
    private Dictionary<string, AssetBundle> _assetBundles = new Dictionary<string, AssetBundle>();
    private List<FailedAssetBundleInfo> _failedAssetBundleInfos = new List<FailedAssetBundleInfo>();
    private List<string> _currentlyLoadingBundles = new List<string>();
    private string _basePath;

    private void Awake()
    {
        // Only the first instance survives; later copies destroy their GameObject and return
        // before setting _basePath.
        if (_helper == null)
        {
            _helper = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        _basePath = Application.dataPath;
    }

    public void LoadBundle(string bundleName, bool loadedExternally = false)
    {
        // Added before the coroutine starts so waiters see the name as pending at once; every path
        // of each routine removes it exactly once.
        _currentlyLoadingBundles.Add(bundleName);
        var basePath = loadedExternally ? _basePath : Application.streamingAssetsPath;
        StartCoroutine(LoadBundleRoutine(basePath, bundleName));
    }

    private IEnumerator LoadBundleRoutine(string basePath, string bundleName)
    {
        var request = AssetBundle.LoadFromFileAsync(Path.Combine(basePath, bundleName));
        yield return request;

        // A null bundle records nothing: the name just leaves the loading list, so failure shows
        // only as IsBundleLoaded staying false.
        if (request.assetBundle != null)
        {
            _assetBundles[bundleName] = request.assetBundle;
        }

        _currentlyLoadingBundles.Remove(bundleName);
    }

    
    
    public void TryLoadDLC(string bundleName,string[] dependencies)
    {
        _currentlyLoadingBundles.Add(bundleName);
        StartCoroutine(TryLoadDLCRoutine(bundleName, dependencies));
    }

    private IEnumerator TryLoadDLCRoutine(string bundleName,string[] dependencies)
    {
        var dlcPath = Path.Combine(_basePath,bundleName);
        // A missing DLC file is not recorded in the failed infos.
        if (!File.Exists(dlcPath))
        {
            _currentlyLoadingBundles.Remove(bundleName);
            yield break;
        }
        
        foreach (var bundle in dependencies)
        {
            // Dependencies already loaded or already in flight are not started again; the rest
            // load from the external path.
            if (!IsBundleLoaded(bundle) && !_currentlyLoadingBundles.Contains(bundle))
            {
                LoadBundle(bundle,true);
            }
        }
        
        // Waits frame by frame until none of the dependency names remain in the loading list,
        // whoever started them.
        while (_currentlyLoadingBundles.Intersect(dependencies).Any())
        {
            yield return null;
        }

        foreach (var bundle in dependencies)
        {
            if (!IsBundleLoaded(bundle))
            {
                // The first missing dependency is recorded under its own name, not the DLC's, and
                // the DLC file is never opened.
                _failedAssetBundleInfos.Add(new FailedAssetBundleInfo { _assetBundle = bundle,_failReason = AssetBundleFailReason.ErrorOccurred});
                _currentlyLoadingBundles.Remove(bundleName);
                yield break;
            }
        }

        var request = AssetBundle.LoadFromFileAsync(dlcPath);
        yield return request;

        var assetBundle = request.assetBundle;
        
        if (assetBundle != null)
        {

            try
            {
                // The version file is found by the bundle's file name; if it is absent,
                // versionAsset is null and reading its text throws into the catch below.
                var versionPath = $"Assets/_DLC/_Data/Version/{Path.GetFileName(bundleName)}_version.json"; 
                var versionAsset = assetBundle.LoadAsset<TextAsset>(versionPath);
                var dlcVersion = JsonConvert.DeserializeObject<DLCVersion>(versionAsset.text);
                
                // Accepted when the comparison is zero or positive, i.e. the game version is at
                // least the DLC's minimum.
                if (VersionHelper.CompareVersion(Application.version,dlcVersion._minimumGameVersion) >= 0)
                {
                    _assetBundles[bundleName] = assetBundle;
                    _currentlyLoadingBundles.Remove(bundleName);
                    yield break;
                }
                else
                {
                    assetBundle.Unload(true);
                    _failedAssetBundleInfos.Add(new FailedAssetBundleInfo { _assetBundle = bundleName,_failReason = AssetBundleFailReason.UpdateRequired});
                }
            }
            catch(System.Exception e)
            {
                Debug.LogError(e);
                Debug.Log(bundleName); 
                assetBundle.Unload(true);
                _failedAssetBundleInfos.Add(new FailedAssetBundleInfo { _assetBundle = bundleName,_failReason = AssetBundleFailReason.ErrorOccurred});
            }
        }
        // Also reached when the DLC bundle itself failed to open, which records no failure.
        _currentlyLoadingBundles.Remove(bundleName);
    }

    public bool IsBundleLoaded(string bundleName)
    {
        return _assetBundles.ContainsKey(bundleName);
    }

    public List<FailedAssetBundleInfo> GetFailedBundleInfo()
    {
        // Returns the live list the routines append to, not a copy.
        return _failedAssetBundleInfos;
    }
    
    public List<string> GetLoadingBundles()
    {
        return _currentlyLoadingBundles;
    }

    public AssetBundle GetBundle(string bundleName)
    {
        if (_assetBundles.TryGetValue(bundleName, out var bundle))
        {
            return bundle;
        }

        return null;
    }

    public T LoadAsset<T>(string bundleName, string objectPath) where T : Object
    {
        if (_assetBundles.TryGetValue(bundleName, out var bundle))
        {
            return bundle.LoadAsset<T>(objectPath);
        }

        return null;
    }
}
