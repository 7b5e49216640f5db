/*
 * Keeps one persistent game controller for the session. The first instance claims the static
 * _controller, survives scene loads, spawns the shared objects, loads or creates the save data and
 * applies the settings; any later instance destroys itself. The static Save and Load pairs move
 * GameData, HighscoreData, GameSettings and Achievements between memory and their configured paths
 * through SaveHelper. Demo and mock switches decide what is skipped, redirected or replaced. Every
 * static method reads _controller, so none of them may run before Awake has assigned it.
 */
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;

public class GameController : MonoBehaviour {

	public const int DIFFICULTY_COUNT = 8;
	public const int HIGHSCORE_COUNT = 5;
	public const int WORLD_COUNT = 18;
	public const int REGULAR_WORLD_COUNT = 11;
	public const int STAGES_PER_WORLD = 10;
	/// <summary>
	/// Equals WORLD_COUNT times STAGES_PER_WORLD, 18 × 10 = 180, and REGULAR_STAGE_COUNT is
	/// likewise 11 × 10 = 110, so a change to a world count needs these updated by hand.
	/// </summary>
	public const int STAGE_COUNT = 180;
	public const int REGULAR_STAGE_COUNT = 110;
	public const int MAX_PLAYER_COUNT = 2;
    public const float BRIAN_REVERB_DECAY = 0f;

	private const uint STEAM_APP_ID = 1198510;
	private const uint STEAM_DEMO_APP_ID = 1219680;

    public static GameController _controller;

	public GameObject[] _importantObjects;

	public PostProcessingProfile _combinedPpProfile;
	public PostProcessingProfile _stagePpProfile;

	public GameMode _gameMode;
    public StageSetGroup _stageSetGroup;
    public StageSet[] _shuffleModeSets;
    public MedalSet _medalSet;
    public int _stageIndex;
    public bool _inEncore;

	public string _gameDataPath;
	public string _highscoreDataPath;
	public string _gameSettingsPath;
    public string _achievementsPath;

    public Material _p1Mat;
    public Material _p2Mat;

	[HideInInspector] public bool _gameIsPaused;
	[HideInInspector] public bool _canJump;
	[HideInInspector] public float _baseFixedTimestep;

	public GameData GameData { get; set; }
	public HighscoreData HighscoreData { get; set; }
	public GameSettings GameSettings { get; set; }
    public Achievements Achievements { get; set; }
    public WorldAssets AlpineAssets { get; set; }
    public WorldAssets MoonAssets { get; set; }

	private void Awake() {
		// A second copy, such as one placed in a later scene, finds _controller already set and
		// removes its own GameObject, so Init and the save loading run once per session.
		if (_controller == null) {
			_controller = this;
			DontDestroyOnLoad(this);

			// Setup object
			Init();
		}
		else {
			Destroy(gameObject);
		}
	}

	private void Init() {
		Application.targetFrameRate = 60;

		// setup backup objects which are needed in every scene (ingame settings menu, input controller)
		foreach (GameObject importantObject in _importantObjects) {
			Instantiate(importantObject);
		}

		_canJump = false;
		// Stores the starting fixed timestep as a baseline before anything else can change
		// Time.fixedDeltaTime.
		_baseFixedTimestep = Time.fixedDeltaTime;

		// Must come before the localization and audio/visual steps below, which read GameSettings.
		CreateOrLoadData();
        InputController.UpdateControllerConfigs();

		Cursor.visible = false;

		// setup localization if LocalizationController already exists
		if (LocalizationController._controller != null) {
			LocalizationController._controller.SetLocalization(GameSettings._language);
		}

        GameSettings._audioVisualSettings.Apply();

		if (DebugController.ClearAchievements) {
			AchievementController._controller.ClearAllAchievements();
		}
	}

	private void Update() {
		// Tweens set to manual update, such as the versus score icons, advance only here, so
		// pausing freezes them.
		if (!_gameIsPaused) {
			DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}

    private void OnDestroy() {

    }

    public static void CreateOrLoadData() {
		// Mock data returns early, so the demo language override at the end is also skipped.
		if (DebugController.UseMockData) {
			_controller.GameData = MockController.GetMockGameData();
			_controller.HighscoreData = MockController.GetMockHighscoreData();
			_controller.GameSettings = MockController.GetMockGameSettings();
			_controller.Achievements = MockController.GetMockAchievements();
			return;
		}

		if (!LoadGameData()) {
			_controller.GameData = new GameData();
		}

		if (!LoadHighscores()) {
			_controller.HighscoreData = new HighscoreData();
		}

		if (!LoadGameSettings()) {
			_controller.GameSettings = new GameSettings();
			
			// Only a freshly created settings object takes Steam's current game language. The
			// values english, german, japanese and dutch map to a language; any other value leaves
			// the default in place, and loaded settings keep their saved choice.
			if (SteamManager.Initialized) {
				switch (Steamworks.SteamApps.GetCurrentGameLanguage()) {
					case "english": {
						_controller.GameSettings._language = Language.English;
						break;
					}
					case "german": {
						_controller.GameSettings._language = Language.German;
						break;
					}
					case "japanese": {
						_controller.GameSettings._language = Language.Japanese;
						break;
					}
					case "dutch": {
						_controller.GameSettings._language = Language.Dutch;
						break;
					}
				}
			}
		}
		
		if (!LoadAchievements()) {
			_controller.Achievements = new Achievements();
		}

		// Runs after loading, so a demo build shows English even when the saved settings chose
		// another language.
		if (DemoController.Enabled) {
			_controller.GameSettings._language = Language.English;
		}
	}

	public static void SaveGameData() {
		if (DemoController.Enabled) {
			return;
		}

		if (DebugController.UseMockData) {
			// Drops the directory and builds a bare file name, so a path ending in save.dat gives
			// "save Mock.dat". That file is written unencrypted.
			string fileName = Path.GetFileNameWithoutExtension(_controller._gameDataPath) + " " + "Mock";
			string fileExtension = Path.GetExtension(_controller._gameDataPath);
			SaveHelper.Save(Path.ChangeExtension(fileName, fileExtension), _controller.GameData, false);
			return;
		}

		SaveHelper.Save(_controller._gameDataPath, _controller.GameData, encrypt: true);
	}

	public static bool LoadGameData() {
		// Returning false makes CreateOrLoadData start the demo with fresh GameData instead of
		// reading a file.
		if (DemoController.Enabled) {
			return false;
		}

		GameData data = SaveHelper.Load<GameData>(_controller._gameDataPath, encrypt: true);
		if (data != null) {
			_controller.GameData = data;
			// Loaded data passes through UpdateData before use. On a failed load the current
			// GameData stays as it was and the method returns false.
			_controller.GameData.UpdateData();
		}

		return data != null;
	}

	public static void SaveHighscores() {
		if (DemoController.Enabled) {
			return;
		}

		SaveHelper.Save(_controller._highscoreDataPath, _controller.HighscoreData, encrypt: true);
	}

	public static bool LoadHighscores() {
		if (DemoController.Enabled) {
			return false;
		}

		HighscoreData data = SaveHelper.Load<HighscoreData>(_controller._highscoreDataPath, encrypt: true);
		if (data != null) {
			_controller.HighscoreData = data;
			_controller.HighscoreData.UpdateData();
		}

		return data != null;
	}

	/// <summary>
	/// Settings and achievements are stored unencrypted and, unlike game data and highscores, are
	/// saved in demo builds too.
	/// </summary>
	public static void SaveGameSettings() {
		SaveHelper.Save(_controller._gameSettingsPath, _controller.GameSettings, encrypt: false);
	}

	public static bool LoadGameSettings() {
		GameSettings settings = SaveHelper.Load<GameSettings>(_controller._gameSettingsPath, encrypt: false);
		if (settings != null) {
			_controller.GameSettings = settings;
			_controller.GameSettings.UpdateData();
		}

		return settings != null;
	}

	public static void SaveAchievements() {
		SaveHelper.Save(_controller._achievementsPath, _controller.Achievements, encrypt: false);
	}

	public static bool LoadAchievements() {
		Achievements achievements = SaveHelper.Load<Achievements>(_controller._achievementsPath, encrypt: false);
		if (achievements != null) {
			_controller.Achievements = achievements;
			_controller.Achievements.UpdateData();
		}

		return achievements != null;
	}

    public static bool DeleteData() {
        // Settings are not deleted, so the language and audio/visual choices survive a data reset.
        // The result is always true.
        SaveHelper.Delete(_controller._gameDataPath);
        SaveHelper.Delete(_controller._highscoreDataPath);
        SaveHelper.Delete(_controller._achievementsPath);
        return true;
    }

	public static uint GetSteamAppId() {
		return DemoController.Enabled ? STEAM_DEMO_APP_ID : STEAM_APP_ID;
	}
}
