// Stand-in for DOTween's TweenExtensions and TweenSettingsExtensions: Kill and SetUpdate.
namespace DG.Tweening {
	public static class TweenExtensions {
		/// <summary>Stops the tween where it is; with complete, jumps to the end and calls onComplete. A null or finished tween is ignored.</summary>
		public static void Kill(this Tween t, bool complete = false) {
			if (t is null || !t._active) return;
			if (complete) t.Complete();
			else t.Stop();
		}
	}

	public static class TweenSettingsExtensions {
		/// <summary>true: the tween moves every frame on unscaled time, also while the game is paused.</summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
			t._isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		/// <summary>Manual (the only update type named): the tween moves in DOTween.ManualUpdate by scaled time.</summary>
		public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween {
			t._isIndependentUpdate = false;
			return t;
		}
	}
}
