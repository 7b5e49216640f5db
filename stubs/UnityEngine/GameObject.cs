// Stand-in for UnityEngine.GameObject: components, active state, layer, tag and the messages sent when they change.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		[NonSerialized] internal readonly List<Component> _components = new List<Component>();
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _dontDestroyOnLoad;
		/// <summary>Prefabs and other assets that the host builds: they hold components but get no messages until instantiated.</summary>
		[NonSerialized] internal bool _isAsset;
		[NonSerialized] private Transform _transform;

		/// <summary>
		/// Any int is kept in this stub, while Unity only accepts layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set here, and CompareTag only compares strings, unlike Unity, which
		/// throws when a tag that is not defined in its tag manager is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool rect) {
			this.name = name;
			_isAsset = Host.BuildingAsset;
			Attach(rect ? new RectTransform() : new Transform());
			if (!_isAsset) Host.Track(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy {
			get {
				Transform parent = _transform.parent;
				return _activeSelf && (parent is null ? !_isAsset : parent.gameObject.activeInHierarchy);
			}
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c) {
			c._gameObject = this;
			if (c is Transform t) {
				if (_transform is not null) {
					t.TakeOver(_transform);
					_components[0] = t;
				}
				else {
					_components.Add(t);
				}
				_transform = t;
			}
			else {
				_components.Add(c);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			}
			if (type == typeof(RectTransform) && _transform is RectTransform) return _transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy) {
				mb.Wake();
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in _components) {
				if (!c._destroyed && c is T t) list.Add(t);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			if (go._destroyed || (!includeInactive && !go.activeInHierarchy && !go._isAsset)) return;
			if (!includeInactive && !go._activeSelf) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go._transform._children) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; t is not null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy && !t.gameObject._isAsset) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null && !(found is Object o && !o)) return found;
			}
			return default;
		}

		public void SetActive(bool value) {
			if (_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (!wasActive && activeInHierarchy) Activate();
			else if (wasActive && !activeInHierarchy) Deactivate();
		}

		/// <summary>Runs Awake and OnEnable on every behaviour of the tree that is now active in the hierarchy, parents before children; enabled audio sources play on awake.</summary>
		internal void Activate() {
			if (!activeInHierarchy || _destroyed) return;
			foreach (Component c in _components.ToArray()) {
				if (c is MonoBehaviour mb && !mb._destroyed && activeInHierarchy) mb.Wake();
				else if (c is AudioSource source && source.isActiveAndEnabled && !source._destroyed) source.Enable();
			}
			foreach (Transform child in _transform._children.ToArray()) {
				if (child.gameObject._activeSelf) child.gameObject.Activate();
			}
		}

		internal void Deactivate() {
			foreach (Transform child in _transform._children.ToArray()) {
				if (child.gameObject._activeSelf) child.gameObject.Deactivate();
			}
			foreach (Component c in _components.ToArray()) {
				if (c is MonoBehaviour mb && !mb._destroyed) mb.Sleep();
			}
		}
	}
}
