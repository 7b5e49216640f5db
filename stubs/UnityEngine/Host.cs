// Host side of the UnityEngine stand-in, used only by the example and the tests: it plays the engine's part (frame loop, messages, destroy queue, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Host {
		/// <summary>Unscaled length of one frame stepped by Step.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>Error lines: Debug.LogError and exceptions thrown by scripts (the engine logs those and goes on).</summary>
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Log = new List<string>();
		/// <summary>Every scene asked for, in order.</summary>
		public static readonly List<string> SceneRequests = new List<string>();
		public static bool QuitRequested;
		public static string DataPath = "", PersistentDataPath = "", StreamingAssetsPath = "";
		public static string Version = "1.0.0";

		internal static bool BuildingAsset;
		private static readonly List<GameObject> _objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
		private static readonly List<string> _buildScenes = new List<string>();
		private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
		private static readonly List<Action> _later = new List<Action>();
		private static string _pendingScene;
		private static AsyncOperation _pendingLoad;
		private static float _fixedAccumulator;
		internal static Scene _activeScene = new Scene(-1, "");

		/// <summary>Clears every object, registry and clock, for a fresh start.</summary>
		public static void Reset() {
			foreach (GameObject go in _objects.ToArray()) {
				if (go.transform.parent is null) DestroyNow(go);
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_sceneBuilders.Clear();
			_buildScenes.Clear();
			_bundles.Clear();
			_later.Clear();
			Errors.Clear();
			Log.Clear();
			SceneRequests.Clear();
			QuitRequested = false;
			_pendingScene = null;
			_pendingLoad = null;
			_fixedAccumulator = 0f;
			_activeScene = new Scene(-1, "");
			Time.Reset();
			Input.Reset();
			DG.Tweening.DOTween.HostReset();
			Rewired.ReInputHost.Reset();
			Physics.HostReset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			RenderTexture.Reset();
			Gizmos.Reset();
			AudioListener.Reset();
		}

		/// <summary>Objects made inside build are prefabs or other assets: they are in no scene and get no messages until instantiated.</summary>
		public static GameObject Asset(string name, Action<GameObject> build = null) {
			bool wasBuildingAsset = BuildingAsset;
			BuildingAsset = true;
			try {
				var go = new GameObject(name, false);
				build?.Invoke(go);
				return go;
			}
			finally {
				BuildingAsset = wasBuildingAsset;
			}
		}

		/// <summary>Names a scene in build order; build makes its objects when it loads.</summary>
		public static void RegisterScene(string name, Action build = null) {
			if (!_buildScenes.Contains(name)) _buildScenes.Add(name);
			_sceneBuilders[name] = build;
		}

		/// <summary>Serves a bundle at a file path for AssetBundle.LoadFromFileAsync.</summary>
		public static AssetBundle RegisterBundle(string path, AssetBundle bundle = null) {
			bundle = bundle ?? new AssetBundle();
			_bundles[System.IO.Path.GetFullPath(path)] = bundle;
			return bundle;
		}

		internal static AssetBundle FindBundle(string path) {
			_bundles.TryGetValue(System.IO.Path.GetFullPath(path), out AssetBundle bundle);
			return bundle;
		}

		/// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
		public static void LoadFirstScene(string name) {
			_pendingScene = name;
			_pendingLoad = new AsyncOperation();
			LoadPendingScene();
		}

		/// <summary>Runs frames until the condition holds; false if it still doesn't after maxFrames.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames = 10000) {
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		public static void StepSeconds(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			Step(frames);
		}

		public static void Step(int frames) {
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame: input, Start, the fixed steps, Update, coroutines, LateUpdate, destroys, end of frame and a scene load.</summary>
		public static void Step() {
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			Rewired.ReInputHost.Tick();
			RunLater();
			RunStarts();

			_fixedAccumulator += Time.deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f) {
				_fixedAccumulator -= Time.fixedDeltaTime;
				Time._inFixedStep = true;
				try {
					SendAll("FixedUpdate");
					RunCoroutines(Coroutine.Phase.FixedUpdate);
				}
				finally {
					Time._inFixedStep = false;
				}
			}

			SendAll("Update");
			DG.Tweening.DOTween.HostUpdate();
			RunCoroutines(Coroutine.Phase.Update);
			SendAll("LateUpdate");
			// Destroyed objects are gone before the frame is drawn, so before its end.
			FlushDestroyQueue();
			RunCoroutines(Coroutine.Phase.EndOfFrame);
			FlushDestroyQueue();
			LoadPendingScene();
			// What the new scene's Awakes destroyed goes before the next frame, as in the engine.
			FlushDestroyQueue();
		}

		/// <summary>Calls a message such as OnTriggerEnter on every script of the object, as the engine would.</summary>
		public static void Send(GameObject target, string message, params object[] args) {
			foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) {
				if (mb._awoken && !mb._destroyed) Send(mb, message, args);
			}
		}

		private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void Send(MonoBehaviour target, string message, params object[] args) {
			var key = (target.GetType(), message, args.Length);
			if (!_methods.TryGetValue(key, out MethodInfo method)) {
				for (Type t = key.Item1; t != null && method == null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
					}
				}
				_methods[key] = method;
			}
			if (method == null) return;
			try {
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine && !target._destroyed) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) {
				ReportException(e.InnerException, target);
			}
		}

		internal static void ReportException(Exception e, Object context) {
			Errors.Add(e.GetType().Name + ": " + e.Message + " (" + context?.name + ")\n" + e.StackTrace);
		}

		/// <summary>Runs at the start of the next frame, as an asynchronous load finishing.</summary>
		internal static void Later(Action action) { _later.Add(action); }

		private static void RunLater() {
			Action[] actions = _later.ToArray();
			_later.Clear();
			foreach (Action action in actions) action();
		}

		internal static void Track(GameObject go) { _objects.Add(go); }
		internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }
		internal static void AddCoroutine(Coroutine c) { _coroutines.Add(c); }
		internal static IEnumerable<GameObject> AllLiveObjects() {
			foreach (GameObject go in _objects.ToArray()) {
				if (!go._destroyed) yield return go;
			}
		}

		private static void RunStarts() {
			foreach (MonoBehaviour mb in _behaviours.ToArray()) {
				if (!mb._started && mb.Runs) {
					mb._started = true;
					Send(mb, "Start");
				}
			}
		}

		private static void SendAll(string message) {
			foreach (MonoBehaviour mb in _behaviours.ToArray()) {
				if (mb._started && mb.Runs) Send(mb, message);
			}
		}

		private static void RunCoroutines(Coroutine.Phase phase) {
			_coroutines.RemoveAll(c => c._done);
			foreach (Coroutine c in _coroutines.ToArray()) {
				if (c.Ready(phase)) c.Advance();
			}
		}

		internal static void QueueDestroy(Object obj) {
			if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
		}

		private static void FlushDestroyQueue() {
			while (_destroyQueue.Count > 0) {
				Object obj = _destroyQueue[0];
				_destroyQueue.RemoveAt(0);
				if (obj) DestroyNow(obj);
			}
		}

		/// <summary>OnDisable then OnDestroy for each script, children first; then the objects read as null.</summary>
		internal static void DestroyNow(Object obj) {
			switch (obj) {
				case GameObject go:
					foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject);
					foreach (Component c in go._components.ToArray()) {
						if (!(c is Transform)) DestroyNow(c);
					}
					go.transform._parent?._children.Remove(go.transform);
					go.transform._parent = null;
					go.transform._destroyed = true;
					go._destroyed = true;
					_objects.Remove(go);
					break;
				case Transform _:
					DestroyNow(((Component)obj).gameObject);
					break;
				case Component c:
					if (c is MonoBehaviour mb) {
						if (mb._gameObject.activeInHierarchy) mb.Disable();
						mb.StopAllCoroutines();
						if (mb._awoken) Send(mb, "OnDestroy");
						_behaviours.Remove(mb);
					}
					c._destroyed = true;
					c._gameObject._components.Remove(c);
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		internal static AsyncOperation RequestScene(string name) {
			SceneRequests.Add(name);
			_pendingScene = name;
			_pendingLoad = new AsyncOperation();
			return _pendingLoad;
		}

		internal static string SceneName(int buildIndex) {
			return buildIndex >= 0 && buildIndex < _buildScenes.Count ? _buildScenes[buildIndex] : "";
		}

		/// <summary>Objects not kept by DontDestroyOnLoad go; the new scene's objects are made.</summary>
		private static void LoadPendingScene() {
			if (_pendingScene is null) return;
			string name = _pendingScene;
			AsyncOperation load = _pendingLoad;
			_pendingScene = null;
			_pendingLoad = null;
			foreach (GameObject go in _objects.ToArray()) {
				if (!go._destroyed && go.transform.parent is null && !go._dontDestroyOnLoad) DestroyNow(go);
			}
			_activeScene = new Scene(_buildScenes.IndexOf(name), name);
			if (_sceneBuilders.TryGetValue(name, out Action build)) build?.Invoke();
			load.Complete();
		}
	}
}
