// Stand-in for Edelweiss.Coroutine: a small working replacement of its pausable, stoppable coroutines that report each state change.
using System;
using System.Collections;
using UnityEngine;

namespace Edelweiss.Coroutine {
	/// <summary>A routine that ends by itself reports Completed, one that is stopped reports Killed; either is followed by Finished.</summary>
	public enum SafeCoroutineState { Running, Paused, Completed, Killed, Finished }

	public class SafeCoroutineStateChangeNotifier {
		private readonly SafeCoroutine _coroutine;
		private Action<SafeCoroutine, SafeCoroutineState> _listeners;

		internal SafeCoroutineStateChangeNotifier(SafeCoroutine coroutine) { _coroutine = coroutine; }

		public void Subscribe(Action<SafeCoroutineState> listener) { _listeners += (coroutine, state) => listener(state); }
		public void Subscribe(Action<SafeCoroutine, SafeCoroutineState> listener) { _listeners += listener; }
		public void Unsubscribe(Action<SafeCoroutine, SafeCoroutineState> listener) { _listeners -= listener; }

		internal void Notify(SafeCoroutineState state) { _listeners?.Invoke(_coroutine, state); }
	}

	/// <summary>Yielding one waits until it has ended; pausing or resuming the one that yielded it pauses or resumes it too.</summary>
	public class SafeCoroutine : CustomYieldInstruction {
		private readonly MonoBehaviour _owner;
		private readonly IEnumerator _routine;
		private UnityEngine.Coroutine _driver;
		/// <summary>The safe coroutine this one last yielded: it is paused and resumed with this one.</summary>
		private SafeCoroutine _nested;
		private SafeCoroutineState _state = SafeCoroutineState.Running;

		internal SafeCoroutine(MonoBehaviour owner, IEnumerator routine) {
			_owner = owner;
			_routine = routine;
			StateChangeNotifier = new SafeCoroutineStateChangeNotifier(this);
		}

		public SafeCoroutineStateChangeNotifier StateChangeNotifier { get; }
		public bool IsRunning { get { return _state == SafeCoroutineState.Running; } }
		public bool IsPaused { get { return _state == SafeCoroutineState.Paused; } }
		public override bool keepWaiting { get { return IsRunning || IsPaused; } }

		public void Pause() {
			if (IsRunning) SetState(SafeCoroutineState.Paused);
			_nested?.Pause();
		}

		public void Resume() {
			if (IsPaused) SetState(SafeCoroutineState.Running);
			_nested?.Resume();
		}

		public void Stop() {
			if (!keepWaiting) return;
			if (_driver != null) _owner.StopCoroutine(_driver);
			End(SafeCoroutineState.Killed);
		}

		internal void Start() {
			_driver = _owner.StartCoroutine(Drive());
		}

		/// <summary>Steps the routine while it is not paused, handing each yielded value to the engine's scheduler.</summary>
		private IEnumerator Drive() {
			while (keepWaiting) {
				if (IsPaused) {
					yield return null;
					continue;
				}
				bool more;
				try {
					more = _routine.MoveNext();
				}
				catch (Exception e) {
					Debug.LogError(e);
					End(SafeCoroutineState.Killed);
					yield break;
				}
				if (!more) {
					End(SafeCoroutineState.Completed);
					yield break;
				}
				_nested = _routine.Current as SafeCoroutine;
				yield return _routine.Current;
			}
		}

		private void End(SafeCoroutineState state) {
			SetState(state);
			SetState(SafeCoroutineState.Finished);
		}

		private void SetState(SafeCoroutineState state) {
			_state = state;
			StateChangeNotifier.Notify(state);
		}
	}

	public static class SafeCoroutineExtensions {
		public static SafeCoroutine StartSafeCoroutine(this MonoBehaviour owner, IEnumerator routine) {
			var coroutine = new SafeCoroutine(owner, routine);
			coroutine.Start();
			return coroutine;
		}
	}
}
