/*
 * Runs a play session one stage at a time. Awake creates one run controller per player (two in
 * split screen), gives each a mode-specific controller and sets up shared SFX and voice audio on
 * the HUD. Start passes GameController's stage index to StartStage. StartStage saves unlock
 * progress, builds the HUD labels, music and medal times, loads the world's bundle assets and
 * restarts every player's run. GetCurrentStage and GetCurrentWorld both read _currentStageIndex,
 * so StartStage and CreateStageFromIndex set it before calling them. Update adds up time in the
 * stage, which SkipCriteriaFulfilled checks together with the fallout count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Rewired;

public class StageController : MonoBehaviour
{
    /// <summary>
    /// The singleton instance.
    /// </summary>
    public static StageController _controller;

    [HideInInspector]
    /// <summary>
    /// The viewer.
    /// </summary>
    public StageViewer _stageViewer;

    /// <summary>
    /// The HUD.
    /// </summary>
    public HUD _hud;

    /// <summary>
    /// The Run Controller Prefab.
    /// </summary>
    public GameObject _runControllerPrefab;

    /// <summary>
    /// The encore transition.
    /// </summary>
    public EncoreTransition _encoreTransition;

    /// <summary>
    /// The music to play for while Rush Mode is active.
    /// </summary>
    public AudioClip _rushMusic;

    [HideInInspector]
    /// <summary>
    /// The stage times.
    /// </summary>
    public StageTimes _stageTimes;
    
    /// <summary>
    /// The prefab for the Goal Post.
    /// </summary>
    public Goal _newGoalPrefab;

    /// <summary>
    /// The prefab for the Secret Goal Post.
    /// </summary>
    public Goal _newSecretGoalPrefab;

    [HideInInspector]
    /// <summary>
    /// The world loader.
    /// </summary>
    public WorldLoader _worldLoader;

    [HideInInspector]
    /// <summary>
    /// The amount of time that the player has spent in the stage.
    /// </summary>
    public float _timeSpentInStage;

    [HideInInspector]
    /// <summary>
    /// The amount of times that the player has fallen out of the stage.
    /// </summary>
    public int _falloutsInStage;

    [HideInInspector]
    /// <summary>
    /// Whether or not the "Hold to Skip" text has been shown in the HUD.
    /// </summary>
    public bool _showedSkipMessage;

    [HideInInspector]
    /// <summary>
    /// The skip stage count for Skip Stage.
    /// </summary>
    public int _skipStageCount;

    [HideInInspector]
    /// <summary>
    /// The object for playing SFX.
    /// </summary>
    public SharedAudioSource _sfxAudioSource;

    [HideInInspector]
    /// <summary>
    /// The object for playing voices.
    /// </summary>
    public SharedAudioSource _voiceAudioSource;

    [HideInInspector]
    /// <summary>
    /// The object for checking if the app is paused.
    /// </summary>
    public PauseChecker _pauseChecker;

    /// <summary>
    /// The current stage index.
    /// </summary>
    private int _currentStageIndex;

    /// <summary>
    /// Copied from GameController in Awake; used in every mode except Shuffle and Speedrun,
    /// choosing the encore set or the normal set by GameController's _inEncore flag.
    /// </summary>
    private StageSetGroup _stageSetGroup;

    /// <summary>
    /// Source of stages, world and HUD colour in Speedrun mode; copied from GameController in Awake
    /// and can be replaced later through SetMedalSet.
    /// </summary>
    private MedalSet _medalSet;

    private void Awake()
    {
        // Assigned before anything else so other components, such as the stage viewer and HUD
        // code, can reach this instance through the static field.
        _controller = this;

        _worldLoader = GetComponent<WorldLoader>();

        _stageViewer = GetComponent<StageViewer>();

        _pauseChecker = gameObject.AddComponent<PauseChecker>();

        _stageSetGroup = GameController._controller._stageSetGroup;
        _medalSet = GameController._controller._medalSet;

        int playerCount = 1;
        if (GameModeHelper.IsSplitScreenMode())
        {
            playerCount = 2;
        }

        for (int i = 0; i < playerCount; i++)
        {
            // A single player gets enum value 0, while split-screen players get values 1 and 2 (i
            // = 0 becomes 1, i = 1 becomes 2).
            PlayerIndex playerIndex = (PlayerIndex)(playerCount == 1 ? 0 : i + 1);

            GameObject runControllerObject = Instantiate(_runControllerPrefab);
            RunController runController = runControllerObject.GetComponent<RunController>();
            runController.Setup(playerIndex);

            IGameModeController gameModeController;
            // Each run controller gets exactly one mode component, chosen by the game mode, with
            // DefaultModeController for any mode not listed. The component is stored on the run
            // controller at the end of the loop.
            switch (GameController._controller._gameMode)
            {
                case GameMode.Speedrun:
                    gameModeController = runController.gameObject.AddComponent<SpeedrunModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
                case GameMode.Timed:
                    gameModeController = runController.gameObject.AddComponent<TimedModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
                case GameMode.Versus:
                    gameModeController = runController.gameObject.AddComponent<VersusModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
                case GameMode.Flip:
                    gameModeController = runController.gameObject.AddComponent<FlipModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
                case GameMode.Shuffle:
                    gameModeController = runController.gameObject.AddComponent<ShuffleModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
                default:
                    gameModeController = runController.gameObject.AddComponent<DefaultModeController>();
                    gameModeController.PlayerIndex = playerIndex;
                    break;
            }

            runController._gameModeController = gameModeController;
        }


        // SFX plays from the HUD object itself, but voices get their own child object, so a reverb
        // filter added for the announcer setting changes only the voice source.
        _sfxAudioSource = _hud.gameObject.AddComponent<SharedAudioSource>();

        GameObject voiceController = new GameObject("Voice Controller");
        voiceController.transform.SetParent(_hud.transform, false);
        _voiceAudioSource = voiceController.AddComponent<SharedAudioSource>();
        if (GameController._controller.GameSettings._audioVisualSettings._announcer == 1)
        {
            var audioReverbFilter = voiceController.gameObject.AddComponent<AudioReverbFilter>();
            audioReverbFilter.decayTime = GameController.BRIAN_REVERB_DECAY;
        }
        // With voices turned off, the source still exists and is only muted, so calls that play
        // through it still work.
        if (!GameController._controller.GameSettings._audioVisualSettings._playVoices)
        {
            _voiceAudioSource.AudioSource.volume = 0;
        }

        // Paired with EndMultiplayer in OnDestroy; both check the same mode test, so each start
        // has a matching end.
        if (GameModeHelper.IsMultiplayerMode())
        {
            InputController.StartMultiplayer();
        }
    }

    private void Start()
    {
        StartStage(GameController._controller._stageIndex);
    }

    private void OnDestroy()
    {
        if (GameModeHelper.IsMultiplayerMode())
        {
            InputController.EndMultiplayer();
        }
    }

    private void Update()
    {
        // While the game is paused, neither the stage timer nor the debug keys advance.
        if (GameController._controller._gameIsPaused)
            return;

        // Reset to zero at the end of StartStage, so this counts time for the current stage only.
        _timeSpentInStage += Time.deltaTime;

        if (DebugController.SelectStages)
        {
            // Debug stage stepping stops this controller's coroutines and each start marker's
            // coroutines, so no pending intro sequence runs on the old stage. It also shifts each
            // player's run-data StageIndex by the same step before restarting at the new index.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                StopAllCoroutines();
                foreach (Player player in Player.GetPlayers())
                {
                    player._runController._startMarker.StopAllCoroutines();
                    GameModeHelper.GetRunData(player._playerIndex).StageIndex++;
                }
                StartStage(_currentStageIndex + 1);
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                StopAllCoroutines();

                foreach (Player player in Player.GetPlayers())
                {
                    player._runController._startMarker.StopAllCoroutines();

                    GameModeHelper.GetRunData(player._playerIndex).StageIndex--;
                }

                StartStage(_currentStageIndex - 1);
            }
        }

        if (DebugController.MuteMusic && Input.GetKeyDown(KeyCode.M))
        {
            MusicController.SetEnabled(!MusicController.GetEnabled());
        }
    }

    /// <summary>
    /// Go to the next stage in the current set.
    /// </summary>
    public void GoToNextStage()
    {
        // The skip count widens the jump. At index 3 with _skipStageCount 1, StartStage(5) runs,
        // and the count is then cleared so the next call advances by one again.
        StartStage(_currentStageIndex + 1 + _skipStageCount);
        _skipStageCount = 0;
    }

    /// <summary>
    /// Show the encore transition.
    /// </summary>
    public void ShowEncoreTransition()
    {
        // Each player's instantiated stage is destroyed before the transition is shown; the null
        // check covers players whose stage was never created or is already gone.
        foreach (var stage in Player.GetPlayers().Select(o => o._runController._instantiatedStage))
        {
            if (stage != null)
            {
                Destroy(stage.gameObject);
            }
        }

        _encoreTransition.gameObject.SetActive(true);
    }

    /// <summary>
    /// Start a stage by index.
    /// </summary>
    /// <param name="stageIndex">The index of the stage.</param>
    public void StartStage(int stageIndex)
    {
        StageSet curSet = null;
        // Progress is saved only in regular modes and Shuffle. Shuffle skips the unlock count but
        // still calls SaveGameData.
        if (GameModeHelper.IsRegularMode() || GameController._controller._gameMode == GameMode.Shuffle) 
        {
            if (GameController._controller._gameMode != GameMode.Shuffle)
            {
                // The unlock count is the number of stages reached, so index 0 gives 1. In the
                // encore, the normal set's length is added: with a 10-stage set, encore index 2
                // gives 13. Mathf.Max keeps the stored value from going down when an earlier stage
                // is replayed.
                int unlockedStageIndex = stageIndex + 1;
                if (GameController._controller._inEncore)
                {
                    unlockedStageIndex += GameController._controller._stageSetGroup._stageSet._stages.Length;
                }
                GameController._controller.GameData._unlockedStageCount[GameController._controller._stageSetGroup._index] = Mathf.Max(unlockedStageIndex, GameController._controller.GameData._unlockedStageCount[GameController._controller._stageSetGroup._index]);
            }

            GameController.SaveGameData();
        }

        // In split screen the camera's main player index goes back to One and split screen is
        // switched off before the runs restart.
        if (GameModeHelper.IsSplitScreenMode())
        {
            CameraController._mainCameraPlayerIndex = PlayerIndex.One;
            CameraController.SetSplitScreen(false, false);
        }

        // Must be set before GetCurrentStage and GetCurrentWorld below, which index with it.
        _currentStageIndex = stageIndex; 

        Stage stage = GetCurrentStage();
        var world = GetCurrentWorld();
        var assets = GetWorldAssets(world);
        string difficultyColor, difficultyName, difficultyAbbreviation;
        // Three label styles: Shuffle uses red with localized shuffle text; other non-Speedrun
        // modes use the current set's difficulty, and only this branch assigns curSet; Speedrun
        // uses the medal set's world colour and world number.
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            difficultyColor = ColorUtility.ToHtmlStringRGB(Color.red);
            difficultyName = LocalizationController.LocalizeText("<loc>difficulties.shuffle.name</loc>");
            difficultyAbbreviation = LocalizationController.LocalizeText("<loc>difficulties.shuffle.abbreviation</loc>");
        } else if (GameController._controller._gameMode != GameMode.Speedrun)
        {
            curSet = GameController._controller._inEncore ? _stageSetGroup._encoreSet : _stageSetGroup._stageSet;
            difficultyColor = ColorUtility.ToHtmlStringRGB(curSet._difficulty._color);
            difficultyName = curSet._difficulty._name;
            difficultyAbbreviation = curSet._difficulty._abbreviation;
        } else
        {
            difficultyColor = ColorUtility.ToHtmlStringRGB(_medalSet._world._color);
            difficultyName = LocalizationController.LocalizeText("<loc>world</loc> " + StageHelper.GetWorldNumber(_medalSet._index));
            difficultyAbbreviation = LocalizationController.LocalizeText("<loc>worldAbbreviation</loc>" + StageHelper.GetWorldNumber(_medalSet._index));
        }
        
        // Stages flagged _useSmallTimestep run physics at half the base step: a base of 0.02 would
        // become 0.01. Other stages restore the full base, so the value never carries over from
        // the previous stage.
        Time.fixedDeltaTime = GameController._controller._baseFixedTimestep * (stage._useSmallTimestep ? .5f : 1f);

        string beginningPart;
        string separator;
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            var shuffleRunData = (ShuffleRunData) GameModeHelper.GetRunData(PlayerIndex.Any);
            // Shuffle numbers stages by how many are cleared plus one, padded to two digits: 4
            // cleared gives "05". Other non-Speedrun modes pad the index plus one (index 0 gives
            // "01"). Speedrun uses no padding and a dash, so index 0 in world 3 reads "<world
            // text> 3-1".
            beginningPart = (shuffleRunData.ClearedStages.Count(o =>o) + 1).ToString("D2");
            separator = " ";
        }
        else if (GameController._controller._gameMode != GameMode.Speedrun)
        {
            beginningPart = (_currentStageIndex + 1).ToString("D2");
            separator = " ";
        } else
        {
            beginningPart = (_currentStageIndex + 1).ToString();
            separator = "-";
        }

        _hud._stageNumber.text = LocalizationController.LocalizeText("<color=#" + difficultyColor + ">" + difficultyName + separator + beginningPart + "</color>");
        _hud._stageName.text = LocalizationController.LocalizeText("~ " + stage._name + " ~");

        // The stage card is optional on the HUD, so its label is filled in only when one is
        // assigned.
        if (_hud._stageCard != null)
        {
            _hud._stageCardName.text = LocalizationController.LocalizeText("<size=64><b><color=#" + difficultyColor + ">" + difficultyAbbreviation + separator + beginningPart + "</color></b></size>"
                + "   " + stage._name);
        }


        // Music is touched only when worlds load. The clip is swapped and restarted only when it
        // differs, so consecutive stages of the same world keep playing without a restart. Timed
        // mode always uses _rushMusic. The volume is reset to full either way.
        if (!DebugController.DontLoadWorlds)
        {
            AudioSource musicAudioSource = MusicController.GetAudioSource();
            AudioClip audioClipToSet = GameController._controller._gameMode == GameMode.Timed ? _rushMusic : assets._music;
            if (musicAudioSource.clip != audioClipToSet)
            {
                musicAudioSource.clip = audioClipToSet;
                musicAudioSource.Play();
            }
        }
        MusicController.SetVolume(1f);

        // Shows the final-stage banner in regular modes when this stage is the last entry of
        // curSet, and in Shuffle when exactly one stage is still uncleared.
        if (GameModeHelper.IsRegularMode() && curSet._stages[curSet._stages.Length - 1]._stage == stage|| 
            GameController._controller._gameMode == GameMode.Shuffle && 
             GameController._controller.GameData._shuffleRunData.ClearedStages.Count(o =>!o) == 1 )
        {
            _hud._finalStageText.gameObject.SetActive(true);
            _hud._finalStageText.AnimateText();
            _hud._finalStageText.GetComponent<TextMeshProUGUI>().text = LocalizationController.LocalizeText("<color=#" + difficultyColor + "><loc>gameplay.finalStage</loc></color>");
        }

        // Silver and bronze come from gold: a 40 s gold gives 60 s silver and 80 s bronze.
        // Platinum comes straight from the stage.
        _stageTimes = new StageTimes()
        {
            _platinumTime = stage._platinumTime,
            _goldTime = stage._goldTime,
            _silverTime = stage._goldTime * 1.5f,
            _bronzeTime = stage._goldTime * 2f
        };

        IEnumerable<RunController> runControllers = Player.GetPlayers().Select(o => o._runController);
        // The world is loaded before any run starts, so each StartRun and ApplyWorld(true) call
        // works on the new world's assets.
        if (!DebugController.DontLoadWorlds)
        {
            LoadWorld(world, assets);
        }
        foreach (var runController in runControllers)
        {
            runController.StartRun(stage, false, false);

            // Apply Settings
            runController.ApplyWorld(true);
        }

        // Cleared after the runs restart, so SkipCriteriaFulfilled judges each stage on its own
        // time and fallouts.
        _timeSpentInStage = 0f;
        _falloutsInStage = 0;
    }

    /// <summary>
    /// Creates a stage from a given index.
    /// </summary>
    /// <param name="index">The index of the stage.</param>
    /// <returns></returns>
    public InstantiatedStage CreateStageFromIndex(int index)
    {
        // Changes the shared current index as a side effect. The stage is built only for the run
        // controller returned for PlayerIndex.Any, without StartRun, and handed back to the
        // caller.
        _currentStageIndex = index;

        InstantiatedStage instantiatedStage;
        if (!DebugController.DontLoadWorlds)
        {
            var world = GetCurrentWorld();
            var assets = GetWorldAssets(world);
            LoadWorld(world, assets);
        }

        var runController = Player.GetPlayer(PlayerIndex.Any)._runController;
        instantiatedStage = runController.CreateStage();
        runController.ApplyWorld(true);

        return instantiatedStage;
    }

    /// <summary>
    /// Loads the passed <see cref="MedalSet"/> into memory.
    /// </summary>
    /// <param name="medalSet"></param>
    public void SetMedalSet(MedalSet medalSet)
    {
        _medalSet = medalSet;
    }

    /// <summary>
    /// Gets the current <see cref="MedalSet"/> that is in memory.
    /// </summary>
    /// <returns></returns>
    public MedalSet GetMedalSet()
    {
        return _medalSet;
    }

    /// <summary>
    /// Gets the <see cref="Stage"/> associated with the current index.
    /// </summary>
    /// <returns>The stage.</returns>
    public Stage GetCurrentStage()
    {
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            // Shuffle flattens every shuffle set's stages in order and indexes the combined list.
            // With two sets of 5, index 7 is the third stage of the second set. The list is
            // rebuilt on each call.
            return GameController._controller._shuffleModeSets.SelectMany(o => o._stages).ToList()[_currentStageIndex]._stage;
        }
        if (GameController._controller._gameMode != GameMode.Speedrun)
        {
            StageSet curSet = GameController._controller._inEncore ? _stageSetGroup._encoreSet : _stageSetGroup._stageSet;
            return curSet._stages[_currentStageIndex]._stage;
        } else
        {
            // Speedrun medal sets hold Stage objects directly, not entries with _stage and _world
            // fields.
            return _medalSet._stages[_currentStageIndex];
        }
    }

    /// <summary>
    /// Gets the Current <see cref="World"/>.
    /// </summary>
    /// <returns></returns>
    public World GetCurrentWorld()
    {
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            return GameController._controller._shuffleModeSets.SelectMany(o => o._stages).ToList()[_currentStageIndex]._world;
        }
        if (GameController._controller._gameMode != GameMode.Speedrun)
        {
            StageSet curSet = GameController._controller._inEncore ? _stageSetGroup._encoreSet : _stageSetGroup._stageSet;
            return curSet._stages[_currentStageIndex]._world;
        } else
        {
            // Speedrun takes its world from the medal set, so all of that set's stages share one
            // world.
            return _medalSet._world;
        }
    }

    private void LoadWorld(World world, WorldAssets assets)
    {
        // The base world is applied first. A skybox override and external decoration may then come
        // from other worlds' assets, which are always looked up as non-DLC bundles.
        _worldLoader.SetWorld(world, assets);

        if (world._worldToOverrideSkybox != null)
        {
            WorldAssets skyboxAssets = GetWorldAssets(world._worldToOverrideSkybox.name, false);
            _worldLoader.ApplySky(skyboxAssets);
        }

        if (world._worldForExternalDeco != null)
        {
            WorldAssets externalDecoAssets = GetWorldAssets(world._worldForExternalDeco.name, false);
            _worldLoader.SetExternalDeco(externalDecoAssets, world._externalDecoIndices);
        }
    }

    private WorldAssets GetWorldAssets(World world)
    {
        // Worlds whose _index is greater than 10 are looked up in DLC bundles.
        var loadFromDlc = world._index > 10;
        var worldAssets = GetWorldAssets(world.name, loadFromDlc);

        return worldAssets;
    }
    private WorldAssets GetWorldAssets(string worldName, bool loadFromDlc)
    {
        WorldAssets worldAssets = null;

        // The bundle name uses the lowercased first word of the world name: "Ice Caves" gives
        // "worlds/ice", or "dlc/worlds/ice" for DLC. The non-DLC asset path keeps the full name
        // ("Ice Caves Assets.asset"), while the DLC path uses only the first word with its case
        // kept ("Ice Assets.asset").
        string worldBundleName = "worlds/" + worldName.ToLower().Split(' ')[0];
        if (loadFromDlc)
        {
            worldBundleName = "dlc/" + worldBundleName;
        }

        // Nothing here loads a bundle; if the bundle isn't already loaded, the method returns
        // null.
        if (AssetBundleHelper._helper.IsBundleLoaded(worldBundleName))
        {
            string worldAssetName;
            if (loadFromDlc)
            {
                worldAssetName = "Assets/_DLC/_Data/Worlds/" + worldName.Split(' ')[0] + " Assets.asset";
            } else
            {
                worldAssetName = "Assets/_Data/Worlds/" + worldName + " Assets.asset";
            }
            worldAssets = AssetBundleHelper._helper.LoadAsset<WorldAssets>(worldBundleName, worldAssetName);
        }

        return worldAssets;
    }

    /// <summary>
    /// Gets the current stage index.
    /// </summary>
    /// <returns></returns>
    public int GetCurrentStageIndex()
    {
        return _currentStageIndex;
    }

    /// <summary>
    /// Checks if the skip criteria is fufilled or not.
    /// </summary>
    /// <returns></returns>
    public bool SkipCriteriaFulfilled()
    {
        // All three conditions must hold, and both limits are strict: 181 s with 20 fallouts is
        // still false, while 181 s with 21 fallouts and a mode that supports skipping is true.
        return GameModeHelper.ModeSupportsSkipping() && _timeSpentInStage > 180f && _falloutsInStage > 20;
    }
}
