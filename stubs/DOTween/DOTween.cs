// Stand-in for DG.Tweening.DOTween: the list of running tweens, ManualUpdate, and the host's per-frame step for independent tweens.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	public class DOTween {
		private static readonly List<Tween> _tweens = new List<Tween>();

		/// <summary>
		/// Moves every manual tween by deltaTime. Independent tweens (SetUpdate(true)) are not moved here: the host
		/// moves them every frame on unscaled time, also while the game is paused and this is not called.
		/// </summary>
		public static void ManualUpdate(float deltaTime, float independentTime) {
			foreach (Tween tween in _tweens.ToArray()) {
				if (!tween._isIndependentUpdate) tween.Advance(deltaTime);
			}
		}

		/// <summary>Called by the host's frame loop after the Update messages.</summary>
		internal static void HostUpdate() {
			float deltaTime = Time.unscaledDeltaTime;
			foreach (Tween tween in _tweens.ToArray()) {
				if (tween._isIndependentUpdate) tween.Advance(deltaTime);
			}
		}

		/// <summary>Forgets every tween, for a fresh start (Host.Reset).</summary>
		internal static void HostReset() {
			foreach (Tween tween in _tweens) tween._active = false;
			_tweens.Clear();
		}

		internal static void Add(Tween tween) { _tweens.Add(tween); }
		internal static void Remove(Tween tween) { _tweens.Remove(tween); }

		/// <summary>DOTween's default ease, OutQuad.</summary>
		internal static float OutQuad(float t) { return 1f - (1f - t) * (1f - t); }

		/// <summary>Punch envelope: vibrato half-swings towards and away from the punch, shrinking to 0 at t = 1; swings away are scaled by elasticity.</summary>
		internal static float Punch(float t, int vibrato, float elasticity) {
			float swing = Mathf.Sin(t * Mathf.Max(1, vibrato) * Mathf.PI);
			if (swing < 0f) swing *= elasticity;
			return swing * (1f - t);
		}
	}
}
