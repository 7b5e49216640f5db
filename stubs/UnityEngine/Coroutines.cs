// Stand-in for the engine's coroutines and yield instructions: a coroutine resumes on the frame phase its yielded value names.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Yielding one runs it as a nested enumerator from the next frame on: it holds the coroutine while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction {
		private readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < _until; } }
	}

	public class AsyncOperation : YieldInstruction {
		private Action<AsyncOperation> _completed;
		public bool isDone { get; private set; }

		public event Action<AsyncOperation> completed {
			add { if (isDone) value(this); else _completed += value; }
			remove { _completed -= value; }
		}

		internal void Complete() {
			isDone = true;
			_completed?.Invoke(this);
		}
	}

	public class ResourceRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		[NonSerialized] internal readonly MonoBehaviour _owner;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _waitingFor;
		private float _resumeAt;
		private int _yieldFrame;
		internal bool _done;
		private bool _running;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			_owner = owner;
			_stack.Push(routine);
			Host.AddCoroutine(this);
		}

		internal void Stop() {
			_done = true;
			_stack.Clear();
			_owner._coroutines.Remove(this);
		}

		/// <summary>Whether the value it waits for lets it go on in this phase of the frame.</summary>
		internal bool Ready(Phase phase) {
			if (_done || _running) return false;
			switch (_waitingFor) {
				case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case Coroutine c: return c._done;
				case AsyncOperation op: return op.isDone;
				case WaitForSeconds _: return phase == Phase.Update && Time.frameCount > _yieldFrame && Time.time >= _resumeAt;
				default: return phase == Phase.Update && Time.frameCount > _yieldFrame;
			}
		}

		/// <summary>Runs the routine up to its next yield; a nested enumerator runs at once (a custom yield instruction from the next frame), and the routine goes on at once when what it waits for is already done.</summary>
		internal void Advance() {
			_running = true;
			try {
				while (_stack.Count > 0 && !_done) {
					IEnumerator top = _stack.Peek();
					bool more;
					try {
						more = top.MoveNext();
					}
					catch (Exception e) {
						Host.ReportException(e, _owner);
						Stop();
						return;
					}
					// The routine may have stopped itself, e.g. by deactivating its object.
					if (_done) return;
					if (!more) {
						_stack.Pop();
						continue;
					}
					object current = top.Current;
					if (current is IEnumerator nested) {
						_stack.Push(nested);
						// keepWaiting is first asked on the next frame, as the engine asks it each frame after Update.
						if (!(nested is CustomYieldInstruction)) continue;
						current = null;
					}
					if ((current is Coroutine c && c._done) || (current is AsyncOperation op && op.isDone)) continue;
					_waitingFor = current;
					_yieldFrame = Time.frameCount;
					if (current is WaitForSeconds w) _resumeAt = Time.time + w._seconds;
					return;
				}
				if (_stack.Count == 0) {
					_done = true;
					_owner._coroutines.Remove(this);
				}
			}
			finally {
				_running = false;
			}
		}
	}
}
