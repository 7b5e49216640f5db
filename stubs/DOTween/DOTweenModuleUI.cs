// Stand-in for DOTween's UI module (DOTweenModuleUI): RectTransform, Image and CanvasGroup tweens, each from the value the target has when the tween is made.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public static class DOTweenModuleUI {
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) {
			Vector2 start = target.anchoredPosition;
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				t => target.anchoredPosition = Vector2.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.anchoredPosition = endValue);
		}

		/// <summary>Moves the anchored position's x only.</summary>
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) {
			float start = target.anchoredPosition.x;
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				t => target.anchoredPosition = new Vector2(Mathf.Lerp(start, endValue, DOTween.OutQuad(t)), target.anchoredPosition.y),
				() => target.anchoredPosition = new Vector2(endValue, target.anchoredPosition.y));
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) {
			Vector2 start = target.sizeDelta;
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				t => target.sizeDelta = Vector2.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.sizeDelta = endValue);
		}

		/// <summary>Moves to endValue in numJumps hops of height jumpPower (a parabola over each hop), ending at endValue.</summary>
		public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) {
			Vector2 start = target.anchoredPosition;
			int jumps = Mathf.Max(1, numJumps);
			return new Sequence(target, duration,
				t => {
					float hop = t * jumps - Mathf.Floor(t * jumps);
					target.anchoredPosition = Vector2.Lerp(start, endValue, t) + new Vector2(0f, jumpPower * 4f * hop * (1f - hop));
				},
				() => target.anchoredPosition = endValue);
		}

		/// <summary>Swings the anchored position towards start + punch and back, ending at the start position.</summary>
		public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false) {
			Vector2 start = target.anchoredPosition;
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				t => target.anchoredPosition = start + punch * DOTween.Punch(t, vibrato, elasticity),
				() => target.anchoredPosition = start);
		}

		/// <summary>Shakes the anchored position around its start by up to strength (fading out if fadeOut), ending at the start position.</summary>
		public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) {
			Vector2 start = target.anchoredPosition;
			float turns = Mathf.Max(1, vibrato) * Mathf.Max(duration, 0.1f);
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
				t => {
					float amplitude = strength * (fadeOut ? 1f - t : 1f);
					float phase = t * turns * 2f * Mathf.PI;
					target.anchoredPosition = start + new Vector2(Mathf.Sin(phase), Mathf.Sin(phase * 1.37f + 1f)) * amplitude;
				},
				() => target.anchoredPosition = start);
		}

		/// <summary>Moves the alpha.</summary>
		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) {
			float start = target.alpha;
			return new TweenerCore<float, float, FloatOptions>(target, duration,
				t => target.alpha = Mathf.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.alpha = endValue);
		}

		/// <summary>Moves color.a; the other channels stay as they are.</summary>
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) {
			float start = target.color.a;
			return new TweenerCore<Color, Color, ColorOptions>(target, duration,
				t => SetAlpha(target, Mathf.Lerp(start, endValue, DOTween.OutQuad(t))),
				() => SetAlpha(target, endValue));
		}

		private static void SetAlpha(Image target, float alpha) {
			Color color = target.color;
			color.a = alpha;
			target.color = color;
		}

		/// <summary>Moves the whole color, alpha included.</summary>
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) {
			Color start = target.color;
			return new TweenerCore<Color, Color, ColorOptions>(target, duration,
				t => target.color = Color.Lerp(start, endValue, DOTween.OutQuad(t)),
				() => target.color = endValue);
		}
	}
}
