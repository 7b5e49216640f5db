// Stand-in for UnityEngine.Time: frame and fixed-step clocks, scaled by timeScale, advanced by the host's frame loop.
namespace UnityEngine {
	public class Time {
		private static float _deltaTime, _unscaledDeltaTime;
		internal static bool _inFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>Inside FixedUpdate this is the fixed step, as in the engine.</summary>
		public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float frameTime) {
			frameCount++;
			_unscaledDeltaTime = frameTime;
			_deltaTime = frameTime * timeScale;
			unscaledTime += frameTime;
			time += _deltaTime;
		}

		internal static void Reset() {
			_deltaTime = _unscaledDeltaTime = 0f;
			_inFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			time = unscaledTime = 0f;
			frameCount = 0;
		}
	}
}
