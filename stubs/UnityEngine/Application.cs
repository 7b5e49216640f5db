// Stand-in for UnityEngine.Application, Screen, Cursor and Debug: paths and version set by the host, Quit recorded, log lines kept.
namespace UnityEngine {
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Switch }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum CursorLockMode { None, Locked, Confined }

	public class Application {
		public static string dataPath { get { return Host.DataPath; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }
		public static string version { get { return Host.Version; } }
		/// <summary>
		/// Always LinuxPlayer in this stub; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>Recorded for the host; nothing stops.</summary>
		public static void Quit() { Host.QuitRequested = true; }
	}

	public sealed class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; private set; } = true;

		/// <summary>
		/// Size and mode change at once here; in Unity the switch happens when the current frame
		/// ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Cursor {
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}

	public class Debug {
		public static void Log(object message) { Host.Log.Add(message?.ToString()); }
		public static void LogWarning(object message) { Host.Log.Add(message?.ToString()); }
		public static void LogError(object message) { Host.Errors.Add(message?.ToString()); }
	}

	public class UnityException : System.Exception {
		public UnityException(string message) : base(message) { }
	}
}
