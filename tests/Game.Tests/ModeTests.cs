/*
 * Tests for each game mode's rules, started through PlayTests.Start and run frame by frame on the
 * test host. They force run data, positions or inputs, then check the mode's run data, HUD, save
 * data, Steam stats and the scene or stage that follows. Push and the LeftShift taps drive player
 * input through the host's keyboard.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// Each game mode's own rule, played through the mode controllers.
/// </summary>
public class ModeTests
{
    [Fact]
    public void TimedClearAddsTheSavedTimeToTheClock()
    {
        StageController stages = PlayTests.Start(GameMode.Timed);
        TimedRunData runData = (TimedRunData)GameModeHelper.GetRunData();
        // A stage time of 25 seconds is set before the goal, and after the clear the clock is
        // expected to hold exactly 55 seconds more than it did at the goal.
        Player.GetPlayer()._runController._stageTime = 25f;

        TestGame.ReachGoal();
        float timeLeft = runData.TimeLeft;
        Host.StepSeconds(3.1f);

        Assert.Equal(timeLeft + 55f, runData.TimeLeft, 3);
        Assert.Same(stages._rushMusic, MusicController.GetAudioSource().clip);
    }

    [Fact]
    public void TimedClockRunningOutIsTimeOverAndResults()
    {
        PlayTests.Start(GameMode.Timed);
        ((TimedRunData)GameModeHelper.GetRunData()).TimeLeft = 0.1f;

        Host.StepSeconds(0.2f);
        Assert.True(PlayTests.Hud()._timeOverText.gameObject.activeSelf);
        Assert.False(Player.GetPlayer()._canMove);

        Assert.True(Host.StepUntil(() => Host.SceneRequests.Last() == "Results", 120));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(3, "Main Scene")]
    [InlineData(0, "Results")]
    public void ShuffleFalloutCostsALifeAndWithoutLivesEndsTheRun(int lives, string scene)
    {
        PlayTests.Start(GameMode.Shuffle);
        ShuffleRunData runData = (ShuffleRunData)GameModeHelper.GetRunData();
        runData.Lives = lives;

        // Twenty units straight down puts the player below the stage, which counts as a fall-out.
        Player.GetPlayer().transform.position = Vector3.down * 20f;
        Host.StepSeconds(1f);

        // Lives drop by one but never below zero. With 3 lives the run goes on in "Main Scene",
        // and with 0 it ends in "Results".
        Assert.Equal(System.Math.Max(lives - 1, 0), runData.Lives);
        Assert.Equal(1, runData.DeathCount);
        Assert.Equal(scene, Host.SceneRequests.Last());
    }

    [Fact]
    public void ShuffleClearAwardsTheSetsStarsAndDealsAnUnclearedStage()
    {
        StageController stages = PlayTests.Start(GameMode.Shuffle, stage: 1);
        ShuffleRunData runData = (ShuffleRunData)GameModeHelper.GetRunData();

        TestGame.ReachGoal();
        Host.StepSeconds(3.6f);

        Assert.Equal(1, runData.Stars);
        Assert.Equal("1", PlayTests.Hud()._specialText.text);
        // Clearing stage 1 marks only index 1 of the three stages, and the next stage dealt must
        // be a different one.
        Assert.Equal(new[] { false, true, false }, runData.ClearedStages);
        Assert.NotEqual(1, runData.StageIndex);
        Assert.True(Host.StepUntil(() => stages.GetCurrentStageIndex() == runData.StageIndex, 120));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void VersusFirstClearGivesTheOtherPlayerAMinuteWhoseRestBecomesScore()
    {
        StageController stages = PlayTests.Start(GameMode.Versus);

        TestGame.ReachGoal(PlayerIndex.One);
        // Player Two reaches the goal one second after Player One.
        Host.StepSeconds(1f);
        TestGame.ReachGoal(PlayerIndex.Two);
        Host.StepSeconds(4f);

        Assert.Equal(6000f, ((VersusRunData)GameModeHelper.GetRunData(PlayerIndex.One)).Score);
        // Player Two's score is checked within a window rather than as an exact value.
        Assert.InRange(((VersusRunData)GameModeHelper.GetRunData(PlayerIndex.Two)).Score, 5890f, 5910f);
        Assert.True(Host.StepUntil(() => stages.GetCurrentStageIndex() == 1 && Player.GetPlayers().All(o => o._runController._stageStarted), 300));
        Assert.Equal(1, GameModeHelper.GetRunData(PlayerIndex.Two).StageIndex);
        // Player Two's camera covers the right half of the screen.
        Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), CameraController.GetCameraController(PlayerIndex.Two)._camera.rect);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlipHandsTheBallToEachPlayerInTurn()
    {
        PlayTests.Start(GameMode.Flip);
        Player player = Player.GetPlayer();

        // The first player gets no speed from W but does get speed from the arrow keys. After 1.9
        // seconds the turn passes and the reverse holds.
        Assert.Equal(0f, Push(player, KeyCode.W));
        Assert.True(Push(player, KeyCode.UpArrow) > 0f);
        Assert.Same(player._materials[1], Object.FindObjectsOfType<PlayerRender>()[0].GetComponent<Renderer>().sharedMaterial);
        Host.StepSeconds(1.9f);
        Assert.True(Push(player, KeyCode.W) > 0f);
        Assert.Equal(0f, Push(player, KeyCode.UpArrow));
    }

    /// <summary>
    /// Holds the key for 6 frames and lets 2 more frames run after release, then returns the ball's
    /// speed. It zeroes the velocity and _movement so the next push starts from rest.
    /// </summary>
    private static float Push(Player player, KeyCode key)
    {
        Input.HostPress(key);
        Host.Step(6);
        Input.HostRelease(key);
        Host.Step(2);
        float speed = player._rigidbody.velocity.magnitude;
        player._rigidbody.velocity = Vector3.zero;
        player._movement = Vector2.zero;
        return speed;
    }

    [Theory]
    [InlineData(GameMode.Blitz, 2.5f)]
    [InlineData(GameMode.Arcade, 0f)]
    public void ConfirmJumpsOffTheGroundInBlitzOnly(GameMode mode, float jump)
    {
        PlayTests.Start(mode);
        Player player = Player.GetPlayer();
        // A box on the Terrain layer one unit below the player, added to the host's physics, gives
        // the player ground to jump from.
        BoxCollider floor = new GameObject("Floor") { layer = LayerMask.NameToLayer("Terrain") }.AddComponent<BoxCollider>();
        floor.transform.position = player.transform.position + Vector3.down;
        Physics.HostAddBox(floor);

        PlayTests.Tap(KeyCode.LeftShift);

        // LeftShift gives a vertical velocity of 2.5 in Blitz and none in Arcade.
        Assert.Equal(jump, player._rigidbody.velocity.y, 3);
    }

    [Fact]
    public void PracticeGoalPlaysTheSameStageAgain()
    {
        StageController stages = PlayTests.Start(GameMode.Practice, stage: 1);
        RunController run = Player.GetPlayer()._runController;
        InstantiatedStage cleared = run._instantiatedStage;

        TestGame.ReachGoal();
        // The cleared stage counts as false once it has been destroyed, so this waits for that
        // stage instance to be removed.
        Assert.True(Host.StepUntil(() => !cleared, 400));
        Host.StepUntil(() => run._stageStarted, 400);

        Assert.Equal(1, stages.GetCurrentStageIndex());
        // The new instance is again stage index 1, created as a clone named "Stage 0-2(Clone)".
        Assert.Equal("Stage 0-2(Clone)", run._instantiatedStage.name);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(0, 0, "Main Scene")]
    [InlineData(1, 1, "Main Scene")]
    [InlineData(2, 0, "Main Menu")]
    public void SpeedrunClearSavesBestTimeAndMedalThenTheMedalMenuRetriesGoesOnOrLeaves(int item, int stage, string scene)
    {
        StageController stages = PlayTests.Start(GameMode.Speedrun);
        Player.GetPlayer()._runController._stageTime = 25f;

        TestGame.ReachGoal();
        Host.StepSeconds(5.6f);
        GameData data = GameController._controller.GameData;
        // A 25 second clear of the first stage is saved as its best time with a gold medal, and
        // the W1GoldMedals Steam stat is expected to be 1.
        Assert.Equal(25f, data._stageTimes[0]);
        Assert.Equal(Medal.Gold, data._stageMedals[0]);
        Assert.Equal(1, SteamHost.GetStoredStat("W1GoldMedals"));
        // Each S press moves one item down the medal menu before LeftShift picks it. Item 0
        // replays stage 0, item 1 goes on to stage 1, and item 2 goes back to the main menu.
        for (int i = 0; i < item; i++)
        {
            PlayTests.Tap(KeyCode.S);
        }
        PlayTests.Tap(KeyCode.LeftShift);
        Host.StepSeconds(1.2f);

        Assert.Equal(scene, Host.SceneRequests.Last());
        if (scene == "Main Scene")
        {
            Assert.True(Host.StepUntil(() => Player.GetPlayer()._runController._stageStarted, 200));
            Assert.Equal(stage, stages.GetCurrentStageIndex());
        }
        Assert.Empty(Host.Errors);
    }
}
