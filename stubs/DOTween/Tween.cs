// Stand-in for DOTween's tween types (Tween, Tweener, Sequence, TweenerCore, TweenCallback, UpdateType, RotateMode): a tween moves its target's value over its duration, then calls onComplete once.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Object = UnityEngine.Object;

namespace DG.Tweening {
	public delegate void TweenCallback();

	/// <summary>Only Manual is named by the code; it is also the default update of every tween here.</summary>
	public enum UpdateType { Manual }

	public enum RotateMode { Fast }

	/// <summary>
	/// A running tween. apply gets the linear progress in [0,1) each update; end sets the exact final value.
	/// Manual tweens move in DOTween.ManualUpdate by its scaled time; independent ones (SetUpdate(true)) move every
	/// host frame by the unscaled frame time.
	/// </summary>
	public abstract class Tween : ABSSequentiable {
		public TweenCallback onComplete;

		internal readonly Object _target;
		internal readonly float _duration;
		internal float _elapsed;
		internal bool _isIndependentUpdate;
		internal bool _active = true;
		private readonly Action<float> _apply;
		private readonly Action _end;

		internal Tween(Object target, float duration, Action<float> apply, Action end) {
			_target = target;
			_duration = duration;
			_apply = apply;
			_end = end;
			DOTween.Add(this);
		}

		internal void Advance(float deltaTime) {
			if (!_active) return;
			if (_target == null) {
				Stop();
				return;
			}
			_elapsed += deltaTime;
			if (_elapsed < _duration) _apply(_elapsed / _duration);
			else Complete();
		}

		/// <summary>Sets the end value, leaves the running list, then calls onComplete once.</summary>
		internal void Complete() {
			if (!_active) return;
			if (_target == null) {
				Stop();
				return;
			}
			_end();
			Stop();
			if (onComplete is null) return;
			try {
				onComplete();
			}
			catch (Exception e) {
				UnityEngine.Host.ReportException(e, _target);
			}
		}

		internal void Stop() {
			_active = false;
			DOTween.Remove(this);
		}
	}

	public abstract class Tweener : Tween {
		internal Tweener(Object target, float duration, Action<float> apply, Action end) : base(target, duration, apply, end) { }
	}

	public sealed class Sequence : Tween {
		internal Sequence(Object target, float duration, Action<float> apply, Action end) : base(target, duration, apply, end) { }
	}
}

namespace DG.Tweening.Core {
	public abstract class ABSSequentiable { }

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions {
		internal TweenerCore(Object target, float duration, Action<float> apply, Action end) : base(target, duration, apply, end) { }
	}
}
