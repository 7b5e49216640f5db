// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the messages the engine sends to scripts (Awake, OnEnable, Start, Update, ...) and their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		[NonSerialized] internal GameObject _gameObject;

		/// <summary>
		/// This and transform still return the object after the component is destroyed, unlike
		/// Unity, which throws a MissingReferenceException when a destroyed component is used.
		/// </summary>
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		[NonSerialized] private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && !_destroyed && _gameObject is not null && _gameObject.activeInHierarchy && mb._awoken) {
					if (value) mb.Enable();
					else mb.Disable();
				}
				else if (this is AudioSource source && isActiveAndEnabled && !_destroyed) source.Enable();
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && _gameObject is not null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool _awoken;
		[NonSerialized] internal bool _started;
		[NonSerialized] internal bool _onEnableCalled;
		[NonSerialized] internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (_destroyed || _gameObject is null || !_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			_coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine is not null && routine._owner == this) routine.Stop();
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in _coroutines.ToArray()) c.Stop();
			_coroutines.Clear();
		}

		/// <summary>Awake once, then OnEnable when enabled; Start follows before the next Update.</summary>
		internal void Wake() {
			if (!_awoken) {
				_awoken = true;
				Host.Register(this);
				Host.Send(this, "Awake");
				if (_destroyed || !_gameObject.activeInHierarchy) return;
			}
			if (enabled) Enable();
		}

		internal void Enable() {
			if (_onEnableCalled) return;
			_onEnableCalled = true;
			Host.Send(this, "OnEnable");
		}

		internal void Disable() {
			if (!_onEnableCalled) return;
			_onEnableCalled = false;
			Host.Send(this, "OnDisable");
		}

		/// <summary>Deactivating the object stops its coroutines, as the engine does.</summary>
		internal void Sleep() {
			if (enabled) Disable();
			StopAllCoroutines();
		}

		internal bool Runs { get { return _awoken && !_destroyed && enabled && _gameObject.activeInHierarchy; } }
	}
}
