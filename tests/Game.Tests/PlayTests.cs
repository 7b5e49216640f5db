/*
 * Every test here boots a fresh game, plays placeholder stages and drives it with host key presses
 * and frame steps. `Start` chains `Boot`, `AddStages` and `Play`. `Tap` turns one key into a press
 * and release spaced by frames. The assertions then read state through static controllers
 * (`GameController._controller`, `StageController._controller`), the current run data, the list of
 * requested scenes and the achievements, stats and boards kept by `SteamHost`. Waits go through
 * `StepUntil` with a frame cap, and where its result is asserted a stall fails the test rather
 * than hanging it. Results-screen tests register `BuildResults` for the "Results" scene before the
 * run ends.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing through StageController, RunController, Player and the HUD.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// The order matters: `AddStages` prepends to `StageHelper` lists that only exist after `Boot`,
    /// and `Play` then reads group 0 from them. `GoalStage` puts "Goal" and "Secret Goal" triggers
    /// into every stage prefab so `ReachGoal` can find them.
    /// </summary>
    internal static StageController Start(GameMode mode = GameMode.Arcade, int stage = 0, int stagesPerSet = 3)
    {
        TestGame.Boot();
        TestGame.AddStages(stagesPerSet, TestGame.GoalStage);
        return TestGame.Play(mode, 0, stage);
    }

    /// <summary>
    /// Two frames down, then two frames up, so each call is seen as a separate press; the loop that
    /// taps S several times relies on the release frames between presses.
    /// </summary>
    internal static void Tap(KeyCode key)
    {
        Input.HostPress(key);
        Host.Step(2);
        Input.HostRelease(key);
        Host.Step(2);
    }

    /// <summary>
    /// Goes through the static `StageController`, so it only works once `Start` or `Play` has built
    /// the main scene.
    /// </summary>
    internal static PlayerHUD Hud(PlayerIndex index = PlayerIndex.Any) => StageController._controller._hud.GetPlayerHUD(index);

    [Fact]
    public void StageOfTheSetIsBuiltAndTheBallReleasedAfterGo()
    {
        StageController stages = Start();

        Player player = Player.GetPlayer();
        // `AddStages` names the first stage of set 0 "Stage 0-1", and the instantiated copy
        // carries the "(Clone)" suffix.
        Assert.Equal("Stage 0-1(Clone)", player._runController._instantiatedStage.name);
        Assert.Equal("~ Stage 0-1 ~", stages._hud._stageName.text);
        Assert.Equal(45f, stages._stageTimes._silverTime);
        Assert.True(player.gameObject.activeSelf);
        Assert.True(Hud()._goText.gameObject.activeSelf);
        Assert.Equal(player._runController._startMarker.transform.position, player.transform.position);
        // `Play` renames every world of the group "Alpine", so the Alpine assets' music is the
        // clip expected here.
        Assert.Same(GameController._controller.AlpineAssets._music, MusicController.GetAudioSource().clip);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ResetCountsAFalloutAndReplaysTheQuickIntroReadyThenGo()
    {
        Start();
        Player player = Player.GetPlayer();
        // Moving the ball off the start marker means the final position check can only pass if the
        // reset really puts it back.
        player.transform.position += Vector3.forward * 5f;

        Tap(KeyCode.Tab);

        Assert.False(player.gameObject.activeSelf);
        Assert.True(Hud()._readyText.gameObject.activeSelf);
        Assert.Equal(1, GameModeHelper.GetRunData().DeathCount);
        // 0.5 s is the `_quickIntroDuration` given to the start marker in `RunControllerPrefab`,
        // half of the full 1 s intro, so a reset is expected to use the quick intro.
        Host.StepSeconds(0.5f);
        Assert.True(player.gameObject.activeSelf);
        Assert.True(Hud()._goText.gameObject.activeSelf);
        Assert.Equal(player._runController._startMarker.transform.position, player.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(SpKeyboardCameraType.CameraKeyOnly, KeyCode.LeftControl, KeyCode.D)]
    [InlineData(SpKeyboardCameraType.P2ControlsCamera, KeyCode.None, KeyCode.RightArrow)]
    public void InputPushesTheBallAlongTheCameraThatFollowsAndTurnsWithTheCameraKeys(SpKeyboardCameraType cameraType, KeyCode hold, KeyCode turn)
    {
        Start();
        GameController._controller.GameSettings._audioVisualSettings._spKeyboardCameraType = cameraType;
        Player player = Player.GetPlayer();
        Transform camera = CameraController.GetCameraController(PlayerIndex.Any).transform;

        Input.HostPress(hold);
        Input.HostPress(turn);
        Host.StepSeconds(0.5f);
        Input.HostRelease(hold);
        Input.HostRelease(turn);
        // The sideways jump and the zeroed velocity make the follow distance and the push
        // direction depend only on the W press that follows the turn.
        player.transform.position += Vector3.right * 3f;
        player._rigidbody.velocity = Vector3.zero;
        Input.HostPress(KeyCode.W);
        Host.StepSeconds(0.2f);

        float yaw = camera.eulerAngles.y;
        Assert.InRange(yaw, 40f, 60f);
        // The camera should end about 6.708 units (the square root of 45) from the ball, checked
        // to three decimals, even though the ball was moved 3 units.
        Assert.Equal(Mathf.Sqrt(45f), (camera.position - player.transform.position).magnitude, 3);
        // The heading of the ball's velocity should match the camera yaw to one decimal, meaning W
        // pushes along the turned camera.
        Assert.Equal(yaw, Quaternion.LookRotation(player._rigidbody.velocity).eulerAngles.y, 1);
    }

    [Theory]
    [InlineData("Untagged", 0.5f)]
    [InlineData("Ice", 0f)]
    public void GroundUnderTheBallKeepsItsDragExceptIce(string tag, float drag)
    {
        Start();
        Player player = Player.GetPlayer();
        // The "Terrain" layer matches `player._collisionMask`, so the grounded check sees this
        // box. The box is also registered with the host physics so it takes part in queries.
        BoxCollider ground = new GameObject("Ground") { tag = tag, layer = LayerMask.NameToLayer("Terrain") }.AddComponent<BoxCollider>();
        ground.transform.position = player.transform.position + Vector3.down;
        Physics.HostAddBox(ground);

        Host.Step(2);

        Assert.True(player._isGrounded);
        Assert.Equal(drag, player._rigidbody.drag);
    }

    [Fact]
    public void FallBelowTheDeathHeightIsCountedAndTheStageRestarts()
    {
        StageController stages = Start();
        Player player = Player.GetPlayer();

        // -20 is below the `_falloutHeight` of -10 that `AddStages` gives each stage.
        player.transform.position = Vector3.down * 20f;
        Host.Step(2);

        Assert.True(Hud()._falloutText.gameObject.activeSelf);
        Assert.False(player._canMove);
        Assert.Equal("1", Hud()._deathCount.text);
        // Waits first for the stage to stop and then for it to start again, each capped at 200
        // frames, so the restart is seen as two separate transitions.
        Assert.True(Host.StepUntil(() => !player._runController._stageStarted, 200));
        Assert.True(Host.StepUntil(() => player._runController._stageStarted, 200));
        Assert.Equal(1, GameModeHelper.GetRunData().DeathCount);
        Assert.Equal(1, stages._falloutsInStage);
        Assert.True(player._canMove);
        Assert.Equal(player._runController._startMarker.transform.position, player.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AfterEnoughTriesTheSkipIsOfferedAndHoldingResetSkipsTheStage()
    {
        StageController stages = Start();
        // Large time and fallout counts are set by hand so the next reset offers the skip menu;
        // that menu also pauses the game.
        stages._timeSpentInStage = 200f;
        stages._falloutsInStage = 20;

        Tap(KeyCode.Tab);
        Host.StepSeconds(0.6f);
        Assert.True(stages._hud._skipMenu.gameObject.activeSelf);
        Assert.True(GameController._controller._gameIsPaused);
        // Confirms the skip menu, then Tab is pressed and not released; holding reset for 0.6 s is
        // what performs the skip.
        Tap(KeyCode.LeftShift);
        Host.StepSeconds(1.2f);
        Input.HostPress(KeyCode.Tab);
        Host.StepSeconds(0.6f);

        Assert.True(Hud()._skipText.gameObject.activeSelf);
        Assert.True(GameModeHelper.GetRunData().Skipped);
        // `StageIndex` 1 means the run moved past the first stage.
        Assert.Equal(1, GameModeHelper.GetRunData().StageIndex);
        Assert.True(SteamHost.IsAchievementStored("ACH_SKIP"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("Goal", 1)]
    [InlineData("Secret Goal", 3)]
    public void GoalClearsTheStageAndTheNextStageStarts(string goal, int next)
    {
        // Five stages per set let the secret goal jump from index 0 to index 3; with the default
        // three that index would not exist.
        StageController stages = Start(stagesPerSet: 5);
        RunController run = Player.GetPlayer()._runController;

        TestGame.ReachGoal(tag: goal);

        Assert.True(Hud()._goalText.gameObject.activeSelf);
        Assert.Equal(next, GameModeHelper.GetRunData().StageIndex);
        Assert.True(Host.StepUntil(() => stages.GetCurrentStageIndex() == next && run._stageStarted, 600));
        Assert.Equal(goal == "Secret Goal", SteamHost.IsAchievementStored("ACH_WARP_GOAL"));
        Assert.Equal("Stage 0-" + (next + 1) + "(Clone)", run._instantiatedStage.name);
        // The unlocked count for group 0 is expected to be the new stage index plus one.
        Assert.Equal(next + 1, GameController._controller.GameData._unlockedStageCount[0]);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(4, false)]
    [InlineData(0, true)]
    public void FinalStageWithoutTheEncoreConditionsAsksForResults(int deaths, bool skipped)
    {
        // Stage 2 is the last of a three-stage set. The first row's 4 deaths exceed the
        // `_allowedDeaths` of 3 from `AddStages`; the second row has no deaths but is marked
        // skipped. Either should end the run on Results with no encore.
        StageController stages = Start(stage: 2);
        IRunData runData = GameModeHelper.GetRunData();
        runData.StageIndex = 2;
        runData.DeathCount = deaths;
        runData.Skipped = skipped;

        TestGame.ReachGoal();

        Assert.True(Host.StepUntil(() => Host.SceneRequests.Last() == "Results", 600));
        Assert.True(runData.Cleared);
        Assert.False(runData.Encore);
        Assert.False(stages._encoreTransition.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(10f, 1, 0, 0)]
    [InlineData(25f, 1, 0, 0)]
    [InlineData(40f, 0, 1, 0)]
    [InlineData(55f, 0, 0, 1)]
    [InlineData(70f, 0, 0, 0)]
    public void ClearTimeGivesItsMedal(float time, int gold, int silver, int bronze)
    {
        // The thresholds are gold 30 and platinum 20 (from `AddStages`) and silver 45 (checked in
        // the first test). So 10 and 25 give gold, 40 silver, 55 bronze and 70 nothing; only 10 is
        // under 20, the platinum achievement time. A platinum clear still counts as gold.
        Start();
        Player.GetPlayer()._runController._stageTime = time;

        TestGame.ReachGoal();
        // 2.4 s lets the clear sequence finish awarding the medal before the counts and HUD are
        // read.
        Host.StepSeconds(2.4f);

        IRunData runData = GameModeHelper.GetRunData();
        Assert.Equal(new[] { gold, silver, bronze }, new[] { runData.GoldCount, runData.SilverCount, runData.BronzeCount });
        Assert.Equal(gold.ToString(), Hud()._goldCount.text);
        Assert.Equal(time < 20f, SteamHost.IsAchievementStored("ACH_PLATINUM"));
    }

    [Fact]
    public void FinalStageWithinTheAllowedDeathsPlaysTheEncoreTransitionThenTheEncoreSet()
    {
        StageController stages = Start(stage: 2);
        IRunData runData = GameModeHelper.GetRunData();
        runData.StageIndex = 2;
        // 3 deaths equals `_allowedDeaths`, so the limit is inclusive and the encore is earned.
        runData.DeathCount = 3;

        TestGame.ReachGoal();
        Assert.True(Host.StepUntil(() => stages._encoreTransition.gameObject.activeSelf, 600));
        Assert.False(stages._hud.gameObject.activeSelf);
        // This tests the object itself, so it waits until the transition object has been
        // destroyed, not merely hidden.
        Assert.True(Host.StepUntil(() => !stages._encoreTransition, 600));
        Host.StepUntil(() => Player.GetPlayer()._runController._stageStarted, 600);

        Assert.True(GameController._controller._inEncore);
        Assert.True(runData.Encore);
        // `AddStages` names encore stages "Encore <set>-<n>", so this is the first encore stage of
        // set 0.
        Assert.Equal("Encore 0-1(Clone)", Player.GetPlayer()._runController._instantiatedStage.name);
        Assert.True(stages._hud.gameObject.activeSelf);
        Assert.True(SteamHost.IsAchievementStored("ACH_CLEAR_NOVICE"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BestTimeIsUploadedAtTheFinalStageAndDownloadedAgain()
    {
        TestGame.Boot();
        TestGame.AddStages(3, TestGame.GoalStage);
        // The board and the rival's score of 90 are registered between `Boot` and `Play`, which is
        // why `Start` is not used here.
        SteamHost.AddLeaderboard("NoviceClearTime", lowerIsBetter: true);
        SteamHost.AddScore("NoviceClearTime", "Rival", 90);
        TestGame.Play(GameMode.Arcade, 0, 2);
        // The run time is set to 75.5, and the board is expected to hold 75 for it. With lower
        // scores ranking higher, 75 takes rank 1 ahead of the rival's 90.
        GameModeHelper.GetRunData().Time = 75.5f;

        TestGame.ReachGoal();
        Host.StepUntil(() => Host.SceneRequests.Last() == "Results", 600);
        LeaderboardEntry[] entries = null;
        // Subscribing before the request ensures the callback is not missed. `entries` stays null
        // until it fires, which is what `StepUntil` waits on.
        LeaderboardsController._controller.OnLeaderboardEntriesReceived += o => entries = o;
        LeaderboardsController._controller.GetLeaderboardScores(LeaderboardId.NoviceClearTime, LeaderboardType.Global);
        Host.StepUntil(() => entries != null, 100);

        Assert.Equal(new[] { "Player", "Rival" }, entries.Select(o => o._name));
        Assert.Equal(new[] { 75, 90 }, entries.Select(o => o._score));
        Assert.Equal(new[] { 1, 2 }, entries.Select(o => o._rank));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UploadAndDownloadStartedTogetherEachUseTheirOwnBoard()
    {
        TestGame.Boot();
        SteamHost.AddLeaderboard("NoviceClearTime", lowerIsBetter: true);
        SteamHost.AddLeaderboard("ExpertClearTime", lowerIsBetter: true);
        SteamHost.AddScore("ExpertClearTime", "Rival", 90);
        LeaderboardEntry[] entries = null;
        LeaderboardsController._controller.OnLeaderboardEntriesReceived += o => entries = o;

        // An upload to Novice and a download from Expert start in the same frame. Expert must
        // return only the rival, and Novice must later hold only the uploaded 75, showing the two
        // requests did not swap boards.
        LeaderboardsController._controller.SetLeaderboardScore(LeaderboardId.NoviceClearTime, 75);
        LeaderboardsController._controller.GetLeaderboardScores(LeaderboardId.ExpertClearTime, LeaderboardType.Global);
        Host.StepUntil(() => entries != null, 100);
        Assert.Equal(new[] { "Rival" }, entries.Select(o => o._name));
        // Cleared so the next wait sees the second callback, not the first one again.
        entries = null;
        LeaderboardsController._controller.GetLeaderboardScores(LeaderboardId.NoviceClearTime, LeaderboardType.Global);
        Host.StepUntil(() => entries != null, 100);

        Assert.Equal(new[] { 75 }, entries.Select(o => o._score));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AntigravityLiftsTheBallAndKeepsTheRunOffTheLeaderboard()
    {
        TestGame.Boot();
        TestGame.AddStages(3, TestGame.GoalStage);
        SteamHost.AddLeaderboard("NoviceClearTime", lowerIsBetter: true);
        // F1 only works once antigravity is unlocked in the game data. The run that used it is
        // expected to leave the Novice board empty.
        GameController._controller.GameData._unlockedAntigravity = true;
        TestGame.Play(GameMode.Arcade, 0, 2);
        Player player = Player.GetPlayer();

        Tap(KeyCode.F1);
        Assert.True(player._rigidbody.velocity.y > 0f);
        Assert.True(GameModeHelper.GetRunData().UsedAntigravity);
        TestGame.ReachGoal();
        Host.StepUntil(() => Host.SceneRequests.Last() == "Results", 600);
        LeaderboardEntry[] entries = null;
        LeaderboardsController._controller.OnLeaderboardEntriesReceived += o => entries = o;
        LeaderboardsController._controller.GetLeaderboardScores(LeaderboardId.NoviceClearTime, LeaderboardType.Global);
        Host.StepUntil(() => entries != null, 100);

        Assert.Empty(entries);
    }

    [Fact]
    public void StatsAndAchievementsReachTheStandInOnceAMinuteUnlessAskedNowAndAreSaved()
    {
        Start();

        // Two resets count two fallouts locally, but only one reaches the stored stats. The secret
        // goal's achievement unlock, plus one frame, is expected to bring the stored count up to
        // 2. The save file is then read unencrypted.
        Tap(KeyCode.Tab);
        Host.StepSeconds(0.6f);
        Tap(KeyCode.Tab);
        Assert.Equal(2, AchievementController._controller.GetIntStat(IntStatId.Fallouts));
        Assert.Equal(1, SteamHost.GetStoredStat("Fallouts"));
        TestGame.ReachGoal(tag: "Secret Goal");
        Host.Step();

        Assert.Equal(2, SteamHost.GetStoredStat("Fallouts"));
        Assert.True(SteamHost.IsAchievementStored("ACH_WARP_GOAL"));
        Achievements saved = SaveHelper.Load<Achievements>(GameController._controller._achievementsPath, encrypt: false);
        Assert.Equal(2, saved.Fallouts);
        Assert.True(saved.ACH_WARP_GOAL);
    }

    [Fact]
    public void AchievementNoticeOverlayStaysAcrossScenesAndSlidesIn()
    {
        TestGame.Boot();
        // `ACH_PLATINUM` is the only known achievement, so unlocking it is the single notice that
        // can slide in.
        AchievementHelper._helper._achievements = new[] { FirstScene.Blank(new AchievementData { _key = "ACH_PLATINUM" }) };
        AchievementOverlay overlay = new GameObject("Achievement Overlay").AddComponent<AchievementOverlay>();
        // The notice starts 200 units to the right and is expected at -200 after 1.5 s. The
        // overlay must register itself in `_overlay` and survive the scene change made by `Play`.
        TestGame.Fill(overlay)._notification.anchoredPosition = new Vector2(200, 0);
        Host.Step();
        Assert.Same(overlay, AchievementOverlay._overlay);

        TestGame.AddStages();
        TestGame.Play(GameMode.Arcade, 0, 0);
        overlay.UnlockAchievement(AchievementId.ACH_PLATINUM);
        Host.StepSeconds(1.5f);

        Assert.True(overlay);
        Assert.Equal(-200f, overlay._notification.anchoredPosition.x, 1);
    }

    [Theory]
    [InlineData(0, "Main Scene")]
    [InlineData(2, "Main Menu")]
    [InlineData(3, "Results")]
    public void PauseMenuResumesGoesToTheMainMenuOrGivesUp(int item, string scene)
    {
        Start();

        Tap(KeyCode.Space);
        Assert.True(GameController._controller._gameIsPaused);
        Assert.Equal(0f, Time.timeScale);
        // Waits for the menu to open before any navigation key is sent.
        Host.StepSeconds(0.5f);
        for (int i = 0; i < item; i++)
        {
            Tap(KeyCode.S);
        }
        Tap(KeyCode.LeftShift);
        Host.StepSeconds(1f);
        if (item == 3)
        {
            Tap(KeyCode.LeftShift);
            Host.StepSeconds(0.5f);
        }

        Assert.Equal(scene, Host.SceneRequests.Last());
        Assert.False(GameController._controller._gameIsPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ViewStageOrbitsACopyWhileTheLiveStageIsPausedAway()
    {
        StageController stages = Start();
        RunController run = Player.GetPlayer()._runController;
        Transform camera = CameraController.GetCameraController(PlayerIndex.Any).transform;
        Vector3 stagePosition = run._instantiatedStage.transform.position;

        Tap(KeyCode.Space);
        Host.StepSeconds(0.5f);
        // One S selects the second pause item, the stage view. There the live stage is moved 1000
        // units up and its goal paused while the camera orbits at 50 units from the origin.
        Tap(KeyCode.S);
        Tap(KeyCode.LeftShift);
        Host.StepSeconds(0.6f);
        // The pan axis is set directly on the Rewired input; a nonzero camera x after ten frames
        // shows the orbit moved.
        Rewired.ReInputHost.SetAxis(0, "Pan Horizontal", 1f);
        Host.Step(10);

        Assert.True(stages._stageViewer._viewingStage);
        Assert.Equal(stagePosition + Vector3.up * 1000f, run._instantiatedStage.transform.position);
        Assert.True(run._instantiatedStage.GetComponentInChildren<Goal>()._paused);
        Assert.False(camera.GetComponent<CameraController>().enabled);
        Assert.Equal(50f, camera.position.magnitude, 3);
        Assert.NotEqual(0f, camera.position.x, 3);
        // Closing must put the stage back in place, unpause its goal and return to the pause menu.
        Rewired.ReInputHost.SetButton(0, "Close", true);
        Host.Step(2);
        Assert.False(stages._stageViewer._viewingStage);
        Assert.Equal(stagePosition, run._instantiatedStage.transform.position);
        Assert.False(run._instantiatedStage.GetComponentInChildren<Goal>()._paused);
        Assert.True(stages._hud._pauseMenu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HudShowsTheTimeTheTargetMedalAndTheSpeed()
    {
        StageController stages = Start();
        Player player = Player.GetPlayer();
        // At 21 s the timer reads "0:21". The HUD targets the 30 s gold time with the gold icon. A
        // velocity of (3, 0, 4), length 5, is expected to show as 25 on the speedometer.
        player._runController._stageTime = 21f;
        player._rigidbody.velocity = new Vector3(3f, 0f, 4f);

        Host.StepSeconds(0.5f);

        Assert.Equal("0:21", Hud()._statsBar._timer.text);
        Assert.Equal(StringHelper.FormatTime(30f), Hud()._targetTime.text);
        Assert.Same(stages._hud._goldIcon, Hud()._targetTimeIcon.sprite);
        Assert.StartsWith("<size=64>25</size>", Hud()._speedometer.text);
    }

    [Fact]
    public void ResultsMergeTheRunIntoTheSavedTopFiveThenGoBackToTheMainMenu()
    {
        TestGame.Boot();
        TestGame.AddStages(3, TestGame.GoalStage);
        GameController game = GameController._controller;
        // Five saved runs with stage indices 0 to 4. This run clears stage 2 with 4 deaths, over
        // the limit, so it goes straight to Results. The merged top five should be 2 (the cleared
        // run first), then 4, 3, 2, 1, with index 0 dropped.
        game.HighscoreData._arcadeHighscores[0].AddRange(Enumerable.Range(0, 5).Select(i => new DefaultRunData { StageIndex = i }));
        Host.RegisterScene("Results", BuildResults);
        TestGame.Play(GameMode.Arcade, 0, 2);
        IRunData runData = GameModeHelper.GetRunData();
        runData.StageIndex = 2;
        runData.DeathCount = 4;

        TestGame.ReachGoal();
        Assert.True(Host.StepUntil(() => Object.FindObjectsOfType<Results>().Length > 0, 600));
        Host.Step();

        HighscoreData saved = SaveHelper.Load<HighscoreData>(game._highscoreDataPath, encrypt: true);
        Assert.Equal(new[] { 2, 4, 3, 2, 1 }, saved._arcadeHighscores[0].Select(o => o.StageIndex));
        Assert.True(saved._arcadeHighscores[0][0].Cleared);
        // After results, the stored arcade run for group 0 is cleared and set 0 is marked cleared.
        Assert.Null(game.GameData._arcadeRunData[0]);
        Assert.True(game.GameData._clearedStageSet[0]);
        Assert.True(SteamHost.IsAchievementStored("ACH_CLEAR_NOVICE"));
        Assert.Equal("4", Object.FindObjectsOfType<DefaultResultsStatsBox>()[0]._deathCount.text);
        // Confirm is tapped repeatedly until the results pages have passed and the main menu is
        // requested.
        Assert.True(Host.StepUntil(() => { Tap(KeyCode.LeftShift); return Host.SceneRequests.Last() == "Main Menu"; }, 200));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GivenUpRunEndsOnGameOverWithItsLettersDroppedIn()
    {
        Start();
        Host.RegisterScene("Results", BuildResults);

        // Fading out with `GaveUp` should make Results show the Game Over text instead of the
        // congratulations.
        FadeController._controller.FadeOut("Results", FadeReason.GaveUp);
        Assert.True(Host.StepUntil(() => Object.FindObjectsOfType<TextAniGameOver>().Length > 0, 600));
        Host.StepSeconds(0.5f);

        TMPro.TMP_MeshInfo mesh = Object.FindObjectsOfType<TextAniGameOver>()[0].GetComponent<TMPro.TextMeshProUGUI>().textInfo.meshInfo[0];
        // Each character quad takes four vertices, so indices 0 and 28 are the first vertices of
        // characters 0 and 7. Both alphas at 255 mean those letters have fully dropped in.
        Assert.Equal(new byte[] { 255, 255 }, new[] { mesh.colors32[0].a, mesh.colors32[7 * 4].a });
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// The results scene: Results with its pages, banners, stats boxes, highscore table and entry
    /// template, mascot and a main camera; its timings shortened.
    /// </summary>
    private static void BuildResults()
    {
        // Art and decorations the results scene reads from the game before its objects exist.
        GameController._controller._stageSetGroup._cocoArt = FirstScene.Blank(new CocoArt());
        GameController._controller.MoonAssets._decorations = new[] { Host.Asset("Stars") };
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        GameObject root = new GameObject("Results");
        // The root stays inactive while fields are wired, so the components only wake at the final
        // `SetActive(true)`, with everything already set.
        root.SetActive(false);
        Results results = root.AddComponent<Results>();
        results._regularWorld = new World();
        results._pages = new[] { TestGame.Add<RectTransform>(results, "Page 1"), TestGame.Add<RectTransform>(results, "Page 2") };
        results._congratulations = TestGame.Add<TextAniGoal>(results, "Congratulations", false);
        results._gameOver = TestGame.Add<TextAniGameOver>(results, "Game Over", false);
        results._nineslices = new UnityEngine.UI.Image[0];
        results._coco = new GameObject("Coco").AddComponent<UnityEngine.UI.Image>().gameObject.AddComponent<CocoAnimation>();
        // All Results delays and durations are cut to 0.1 s so the screens pass within the frame
        // caps.
        results._initDelay = results._congratulationsDuration = results._alignSpeed = results._progressDuration = results._cameraPanDuration = 0.1f;
        HighscoreTable table = TestGame.Add<HighscoreTable>(results, "Highscores");
        table._arcadeModeOption = new MainMenuOption { _title = "Arcade" };
        // The entry template is created and filled under the table before the table itself is
        // filled; `TestGame.Fill` only fills fields that are still empty.
        TestGame.Fill(TestGame.Add<HighscoreEntry>(table, "Entry")).gameObject.AddComponent<UnityEngine.UI.Image>();
        TestGame.Fill(table);
        // `Fill` creates the default stats box, which is then given the `CanvasGroup` the box is
        // faded with.
        TestGame.Fill(results)._defaultStatsBox.gameObject.AddComponent<CanvasGroup>();
        root.SetActive(true);
    }
}
