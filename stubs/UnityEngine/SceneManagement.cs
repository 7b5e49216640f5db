// Stand-in for UnityEngine.SceneManagement: scenes load at the end of the frame; the host registers what each scene holds.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public Scene(int buildIndex, string name) {
			this.buildIndex = buildIndex;
			this.name = name;
		}

		public int buildIndex { get; }
		public string name { get; }
	}

	public class SceneManager {
		public static Scene GetActiveScene() { return Host._activeScene; }
		public static void LoadScene(int sceneBuildIndex) { Host.RequestScene(Host.SceneName(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.RequestScene(sceneName); }
	}
}
