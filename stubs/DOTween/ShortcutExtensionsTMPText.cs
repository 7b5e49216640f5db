// Stand-in for DOTween Pro's TextMesh Pro shortcuts (ShortcutExtensionsTMPText): DOFade on TMP_Text.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening {
	public static class ShortcutExtensionsTMPText {
		/// <summary>Moves color.a; the other channels stay as they are.</summary>
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration) {
			float start = target.color.a;
			return new TweenerCore<Color, Color, ColorOptions>(target, duration,
				t => SetAlpha(target, Mathf.Lerp(start, endValue, DOTween.OutQuad(t))),
				() => SetAlpha(target, endValue));
		}

		private static void SetAlpha(TMP_Text target, float alpha) {
			Color color = target.color;
			color.a = alpha;
			target.color = color;
		}
	}
}
