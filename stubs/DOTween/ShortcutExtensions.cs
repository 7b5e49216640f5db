// Stand-in for DOTween's ShortcutExtensions: Transform tweens (move, rotate, scale, punch), each from the value the target has when the tween is made.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
	public static class ShortcutExtensions {
		/// <summary>Moves the world position.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
			Vector3 start = target.position;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				t => target.position = Vector3.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.position = endValue);
		}

		/// <summary>Turns the world rotation to the given euler angles the shorter way.</summary>
		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) {
			Quaternion start = target.rotation;
			Quaternion end = Quaternion.Euler(endValue);
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration,
				t => target.rotation = Quaternion.SlerpUnclamped(start, end, DOTween.OutQuad(t)),
				() => target.rotation = end);
		}

		/// <summary>Turns the world rotation the shorter way.</summary>
		public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration) {
			Quaternion start = target.rotation;
			return new TweenerCore<Quaternion, Quaternion, NoOptions>(target, duration,
				t => target.rotation = Quaternion.SlerpUnclamped(start, endValue, DOTween.OutQuad(t)),
				() => target.rotation = endValue);
		}

		/// <summary>Scales the local scale.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) {
			Vector3 start = target.localScale;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				t => target.localScale = Vector3.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.localScale = endValue);
		}

		/// <summary>Scales the local scale uniformly to endValue on every axis.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) {
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>Scales the local scale's x only.</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) {
			float start = target.localScale.x;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				t => SetScaleX(target, Mathf.Lerp(start, endValue, DOTween.OutQuad(t))),
				() => SetScaleX(target, endValue));
		}

		private static void SetScaleX(Transform target, float x) {
			Vector3 scale = target.localScale;
			target.localScale = new Vector3(x, scale.y, scale.z);
		}

		/// <summary>Swings the local scale towards start + punch and back, ending at the start scale.</summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) {
			Vector3 start = target.localScale;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				t => target.localScale = start + punch * DOTween.Punch(t, vibrato, elasticity),
				() => target.localScale = start);
		}

		/// <summary>Swings the local rotation by up to punch (euler angles) and back, ending at the start rotation.</summary>
		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) {
			Quaternion start = target.localRotation;
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration,
				t => target.localRotation = start * Quaternion.Euler(punch * DOTween.Punch(t, vibrato, elasticity)),
				() => target.localRotation = start);
		}
	}
}
