using Steamworks;
using UnityEngine;

/// <summary>
/// Starts Steam once for the whole session and delivers its callbacks every frame. Every Steamworks
/// call in the game checks Initialized first.
/// </summary>
public class SteamManager : MonoBehaviour {

	public static SteamManager _manager;

	private static bool _initialized;

	/// <summary>
	/// True from a successful SteamAPI.Init until the instance that started Steam is destroyed.
	/// </summary>
	public static bool Initialized {
		get { return _initialized; }
	}

	/// <summary>
	/// The first instance survives scene loads and starts Steam; any later copy destroys itself.
	/// </summary>
	private void Awake() {
		if (_manager == null) {
			_manager = this;
			DontDestroyOnLoad(gameObject);

			_initialized = SteamAPI.Init();
			if (!_initialized) {
				Debug.LogError("SteamAPI.Init failed, Steam features are off");
			}
		}
		else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Callbacks and call results only arrive while this runs.
	/// </summary>
	private void Update() {
		if (_initialized) {
			SteamAPI.RunCallbacks();
		}
	}

	private void OnDestroy() {
		if (_manager != this) {
			return;
		}

		_manager = null;
		if (_initialized) {
			_initialized = false;
			SteamAPI.Shutdown();
		}
	}
}
