// Stand-in for UnityEngine.AssetBundle, TextAsset and ScriptableObject: bundles serve only the assets the host put in them.
using System.Collections.Generic;

namespace UnityEngine {
	public class ScriptableObject : Object { }

	public class TextAsset : Object {
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : ResourceRequest { }

	public class AssetBundle : Object {
		[System.NonSerialized] private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>Host side: puts an asset under its path in the bundle.</summary>
		public AssetBundle Add(string assetPath, Object asset) {
			_assets[assetPath] = asset;
			return this;
		}

		/// <summary>Completes on the next frame with the bundle registered at that path, or null.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) {
			var request = new AssetBundleCreateRequest();
			AssetBundle bundle = Host.FindBundle(path);
			Host.Later(() => {
				request.assetBundle = bundle;
				request.Complete();
			});
			return request;
		}

		public T LoadAsset<T>(string name) where T : Object {
			return _assets.TryGetValue(name, out Object asset) ? asset as T : null;
		}

		public AssetBundleRequest LoadAssetAsync(string name) {
			var request = new AssetBundleRequest();
			Object asset = LoadAsset<Object>(name);
			Host.Later(() => {
				request.asset = asset;
				request.Complete();
			});
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
