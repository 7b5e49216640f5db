/*
 * Runs one player's attempts at a stage. Setup places this controller, its player, camera and
 * start marker at a per-player offset. StartRun rebuilds the stage copy and resets the player,
 * HUD, marker and timer; RestartRun and RestartRunAfterGoal repeat it and then call ApplyWorld,
 * which needs the stage StartRun created. While _stageStarted is true and _stageFinished false,
 * Update advances the timer and refreshes the HUD's time, target medal and speed.
 * ClearStageRoutine ends a run and hands off to the game mode.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class RunController : MonoBehaviour
{
    public StartMarker _startMarkerPrefab;

    public GameObject _playerPrefab, _mainCameraPrefab;
    
    [HideInInspector] public IGameModeController _gameModeController;

    [HideInInspector] public PlayerIndex _playerIndex;

    [HideInInspector] public bool _stageStarted, _stageFinished;

    [HideInInspector] public InstantiatedStage _instantiatedStage;

    [HideInInspector] public StartMarker _startMarker;

    [HideInInspector] public float _stageTime;

    [HideInInspector] public bool _canSkipStage;

    /// <summary>
    /// Keeps each player's copy of the stage apart: a player index that maps to 2 sits 4000 units
    /// along x.
    /// </summary>
    private static readonly Vector3 STAGE_OFFSET = Vector3.right * 2000;

    private Player _player;

    private CameraController _camera;

    private float _targetTime;
    
    private Stage _stage;

    private GameObject _createdStage;

    private string _kmhText;

    private void Awake()
    {
        // Localized once and reused by every speedometer update.
        _kmhText = LocalizationController.LocalizeText("<loc>kmh</loc>");
    }

    public void Setup(PlayerIndex playerIndex)
    {
        _playerIndex = playerIndex;
        // Moves this controller by the offset before the player is placed, so the player spawns at
        // the shifted point.
        transform.position += GetStageOffset();
        _player = Instantiate(_playerPrefab).GetComponent<Player>();
        _player.transform.position = transform.position;
        _player._runController = this;
        _player.gameObject.SetActive(false);
        _camera = Instantiate(_mainCameraPrefab).GetComponent<CameraController>();
        // Only one AudioListener is added, shared by players Any and One.
        if(playerIndex == PlayerIndex.Any || playerIndex == PlayerIndex.One)
        {
            _camera.gameObject.AddComponent<AudioListener>();
        }
        _player.Setup(_playerIndex, _camera);
        _camera.Setup(_playerIndex, _player);
        _startMarker = GetComponentInChildren<StartMarker>();
        _startMarker.Setup(_player, _camera);
    }

    void Update()
    {
        // A paused game stops the timer and leaves the HUD unchanged.
        if(GameController._controller._gameIsPaused)
        {
            return;
        }

        if (_stageStarted && !_stageFinished)
        {
            _stageTime += Time.deltaTime;

            var playerHud = StageController._controller._hud.GetPlayerHUD(_playerIndex);
            StageTimes times = StageController._controller._stageTimes;

            TimeSpan time = TimeSpan.FromSeconds(_stageTime);
            // Example: 75.456 seconds shows 1:15 and .45; the hundredths come from the first two
            // digits of the milliseconds.
            playerHud._statsBar._timer.text = time.Minutes.ToString("D1") + ":" + time.Seconds.ToString("D2");
            playerHud._statsBar._timerHundredths.text = "." + time.Milliseconds.ToString("D3").Substring(0, 2);

            float targetTime = 0;
            // The target is the best medal still reachable at the current time; once past bronze
            // it is None and the target time is 0.
            Medal targetMedal = GetMedal();
            switch (targetMedal)
            {
                case Medal.Platinum:
                    // With platinum times hidden, the gold time is shown while platinum is still
                    // in reach.
                    targetTime = GameController._controller.GameData._showPlatinumTimes ? times._platinumTime : times._goldTime;
                    break;
                case Medal.Gold:
                    targetTime = times._goldTime;
                    break;
                case Medal.Silver:
                    targetTime = times._silverTime;
                    break;
                case Medal.Bronze:
                    targetTime = times._bronzeTime;
                    break;
                default:
                    break;
            }

            // Only calls the HUD when the target changes, not every frame.
            if(_targetTime != targetTime)
            {
                _targetTime = targetTime;
                playerHud.SetTargetTime(targetMedal, targetTime);
            }
            // Shows the rigidbody velocity's squared magnitude, rounded and capped at 9999.
            playerHud._speedometer.text = $"<size=64>{Math.Min(Math.Round(_player._rigidbody.velocity.sqrMagnitude), 9999)}</size> " + _kmhText;
        }

    }

    public float GetStageTime()
    {
        return _stageTime;
    }

    public Medal GetMedal()
    {
        StageTimes times = StageController._controller._stageTimes;
        // Thresholds are checked best first, so with platinum 30 and gold 40 a time of 35 returns
        // Gold.
        if(_stageTime <= times._platinumTime)
        {
            return Medal.Platinum;
        }
        if (_stageTime <= times._goldTime)
        {
            return Medal.Gold;
        }
        if (_stageTime <= times._silverTime)
        {
            return Medal.Silver;
        }
        if (_stageTime <= times._bronzeTime)
        {
            return Medal.Bronze;
        }

        return Medal.None;
    }

    public void StartRun(Stage stage, bool shortIntro, bool canSkipStage = false)
    {
        _stage = stage;
        _canSkipStage = canSkipStage;

        var playerHud = StageController._controller._hud.GetPlayerHUD(_playerIndex);

        // Removes the previous run's stage before a fresh one is built.
        if (_instantiatedStage != null)
        {
            Destroy(_instantiatedStage.gameObject);
        }

        _instantiatedStage = CreateStage();

        _player.ResetValues();
        _player._deathHeight = stage._falloutHeight;

        playerHud.ResetValues();

        // The marker is raised by the same _verticalOffset that CreateStage adds to the stage.
        _startMarker.transform.position = _startMarker.InitPos + Vector3.up * stage._verticalOffset;
        _startMarker.transform.localScale = _startMarker.InitScale;
        // Stops any intro still playing before the new one starts.
        _startMarker.StopAllCoroutines();
        _startMarker.PlayIntro(shortIntro);

        _stageTime = 0f;
        bool showPlatinumTimes = GameController._controller.GameData._showPlatinumTimes;
        _targetTime = showPlatinumTimes ? StageController._controller._stageTimes._platinumTime : StageController._controller._stageTimes._goldTime;
        playerHud.SetTargetTime(showPlatinumTimes ? Medal.Platinum : Medal.Gold, _targetTime);

        if (GameController._controller._gameMode == GameMode.Speedrun)
        {
            int stageIndex = StageController._controller.GetCurrentStageIndex();
            MedalSet set = StageController._controller.GetMedalSet();
            // Best times are stored flat, one block of STAGES_PER_WORLD per medal set; set 1,
            // stage 3 reads entry STAGES_PER_WORLD + 3.
            float bestTime = GameController._controller.GameData._stageTimes[set._index * GameController.STAGES_PER_WORLD + stageIndex];
            playerHud.SetBestTime(bestTime);
        }

        // The timer in Update stays stopped until _stageStarted is set again.
        _stageStarted = false;
        _stageFinished = false;
    }
    public void RestartRun()
    {
        bool skipCriteriaFulfilled = false;
        // Counts the fall before checking skip criteria, so this fall counts toward skipping.
        StageController._controller._falloutsInStage++;
        if(StageController._controller.SkipCriteriaFulfilled())
        {
            StageController._controller._hud.GetPlayerHUD(_playerIndex).ShowSkipIcon();
            skipCriteriaFulfilled = true;
        }
        StartRun(_stage, true, skipCriteriaFulfilled);
        // Must follow StartRun, which replaced _createdStage; decorations are not rebuilt.
        ApplyWorld(false);
    }

    public void RestartRunAfterGoal()
    {
        StartRun(_stage, false);
        ApplyWorld(false);
    }

    public InstantiatedStage CreateStage()
    {
        Vector3 stageOffset = GetStageOffset();
        Stage stage = StageController._controller.GetCurrentStage();
        _createdStage = Instantiate(stage._stagePrefab);
        _createdStage.transform.position = stageOffset;
        _createdStage.transform.position += Vector3.up * stage._verticalOffset;
        InstantiatedStage instantiatedStage = _createdStage.AddComponent<InstantiatedStage>();
        // The base position is the bare player offset, without the vertical offset applied to the
        // stage itself.
        instantiatedStage._basePosition = stageOffset;
        instantiatedStage._playerIndex = _playerIndex;

        return instantiatedStage;
    }

    public Vector3 GetStageOffset()
    {
        return PlayerIndexHelper.PlayerIndexToInt(_playerIndex) * STAGE_OFFSET;
    }
    public void ApplyWorld(bool createDecorations)
    {
        // This debug switch skips both material and decoration setup.
        if(DebugController.DontLoadWorlds)
        {
            return;
        }
        StageController._controller._worldLoader.ApplyMaterials(_createdStage);

        if (!createDecorations)
        {
            return;
        }
        Vector3 stageOffset = GetStageOffset();

        foreach (GameObject decoration in StageController._controller._worldLoader.CreateDecorations(stageOffset))
        {
            // Each decoration goes on this player's terrain layer, along with all its children.
            string layer = LayerHelper.GetTerrainLayer(_playerIndex);
            LayerHelper.SetLayerRecursively(decoration, LayerMask.NameToLayer(layer));
            MoveWithCamera moveWithCamera = decoration.GetComponent<MoveWithCamera>();
            if (moveWithCamera != null)
            {
                moveWithCamera._playerIndex = _playerIndex;
            }
        }
    }

    public IEnumerator ClearStageRoutine(bool skipped)
    {
        // Set first so Update stops the timer at the clear time.
        _stageFinished = true;
        _gameModeController.OnStageCleared(skipped);
        yield return new WaitForSecondsUnpaused(2f);
        _player.Rise();
        yield return new WaitForSecondsUnpaused(1.5f);

        if (GameController._controller._gameMode != GameMode.Speedrun)
        {

            // In Versus, ProcessOnStageClear is consulted and fading needs its true result; other
            // non-speedrun modes always fade.
            if(GameController._controller._gameMode != GameMode.Versus || VersusModeController.ProcessOnStageClear(_playerIndex))
            {
                FadeController._controller.FadeOut();
            }
        }
    }
}
