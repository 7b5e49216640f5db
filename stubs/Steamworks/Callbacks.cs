// Stands in for Steamworks.NET's SteamAPI, Callback<T> and CallResult<T>: start-up and the delivery of queued callbacks and call results.

namespace Steamworks {
	public static class SteamAPI {
		/// <summary>False when the host side says no Steam client runs; otherwise the local user is signed in with stats not yet requested.</summary>
		public static bool Init() {
			if (!SteamState._steamRunning) {
				return false;
			}
			if (!SteamState._initialized) {
				SteamState.ResetClient();
				SteamState._initialized = true;
			}
			return true;
		}

		/// <summary>Delivers the callbacks and call results queued since the last run.</summary>
		public static void RunCallbacks() {
			if (SteamState._initialized) {
				SteamState.RunQueue();
			}
		}

		/// <summary>Pending callbacks and the local copy of the stats are dropped; what was stored stays.</summary>
		public static void Shutdown() {
			SteamState._initialized = false;
			SteamState.ResetClient();
		}
	}

	/// <summary>Listens to every callback of type T until the state is reset.</summary>
	public sealed class Callback<T> {
		public delegate void DispatchDelegate(T param);

		private DispatchDelegate _func;

		private Callback(DispatchDelegate func) {
			_func = func;
		}

		public static Callback<T> Create(DispatchDelegate func) {
			var callback = new Callback<T>(func);
			SteamState._callbacks.Add(callback);
			return callback;
		}

		internal void Dispatch(T param) {
			_func?.Invoke(param);
		}
	}

	/// <summary>Waits for the result of one asynchronous call; setting a new call drops the one it waited for.</summary>
	public sealed class CallResult<T> {
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate _func;
		private ulong _handle;

		private CallResult(APIDispatchDelegate func) {
			_func = func;
		}

		public static CallResult<T> Create(APIDispatchDelegate func = null) {
			return new CallResult<T>(func);
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) {
			if (func != null) {
				_func = func;
			}
			object waiting;
			if (_handle != 0 && SteamState._callResults.TryGetValue(_handle, out waiting) && waiting == this) {
				SteamState._callResults.Remove(_handle);
			}
			_handle = hAPICall.m_value;
			if (_handle != 0) {
				SteamState._callResults[_handle] = this;
			}
		}

		internal void Dispatch(ulong handle, T param) {
			if (handle != _handle) {
				return;
			}
			_handle = 0;
			_func?.Invoke(param, false);
		}
	}
}
