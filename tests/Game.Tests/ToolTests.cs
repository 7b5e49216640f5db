using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility;
using Xunit;

/// <summary>
/// Developer tools: replays, stage reports, camera panner, stage loader, mock data
/// and the FPS counter. The debug switches stay off: each tool is added as a developer puts it in
/// a scene, and what only its switch reaches is sent to it by name as the engine would.
/// </summary>
public class ToolTests
{
    [Fact]
    public void RunThatReachedTheGoalIsRecordedToAFileAndPlayedBackOnTheSameStage()
    {
        StageController stages = PlayTests.Start();
        // The stage asset's own name, which every asset has; "Stage 0-1" is its display name.
        stages.GetCurrentStage().name = "Novice 01";
        Player player = Player.GetPlayer();
        new GameObject("Replay Recorder").AddComponent<ReplayRecorder>();
        Input.HostPress(KeyCode.A);
        Host.StepSeconds(0.3f);
        Input.HostRelease(KeyCode.A);
        // A restart ends the failed attempt: only the attempt that reaches the goal is kept.
        PlayTests.Tap(KeyCode.Tab);
        Host.StepUntil(() => player._runController._stageStarted, 200);
        Input.HostPress(KeyCode.W);
        Host.StepSeconds(0.5f);
        Input.HostRelease(KeyCode.W);
        Host.StepSeconds(0.3f);
        TestGame.ReachGoal();
        Vector3 recorded = player._rigidbody.velocity;
        Host.Step(2);
        Assert.Single(Directory.GetFiles(Path.Combine(Host.PersistentDataPath, "Replays"), "*Novice 01.txt"));

        // The same stage again: Play asks for the scene anew and the old ball goes when it loads.
        // Space arms the replay during the intro.
        TestGame.Play(GameMode.Arcade, 0, 0);
        Host.StepUntil(() => !player, 600);
        player = Player.GetPlayer();
        new GameObject("Replay Player").AddComponent<ReplayPlayer>();
        PlayTests.Tap(KeyCode.Space);
        Host.StepUntil(() => player._runController._stageStarted, 200);
        Host.StepSeconds(1.2f);

        Assert.True(recorded.z > 1f);
        Assert.Equal(recorded.x, player._rigidbody.velocity.x, 2);
        Assert.Equal(recorded.z, player._rigidbody.velocity.z, 2);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// With LogReports off the handler removes itself at the end of the frame it wakes in; until
    /// then it counts what the players report. It is sent LoadReports, which its Awake calls when
    /// the switch is on.
    /// </summary>
    private static void AddReportHandler(string path)
    {
        GameObject handlerObject = new GameObject("Stage Report Handler");
        handlerObject.SetActive(false);
        handlerObject.AddComponent<StageReportHandler>()._filePath = path;
        handlerObject.SetActive(true);
        Host.Send(handlerObject, "LoadReports");
    }

    [Fact]
    public void FalloutsClearsAndSkipsAreCountedPerStageIntoTheReportFile()
    {
        TestGame.Boot();
        TestGame.AddStages(3, TestGame.GoalStage);
        // Half-length physics steps: every frame has one, so the fall-out lands in the handler's frame.
        StageHelper._helper._stageSetGroups[0]._stageSet._stages[0]._stage._useSmallTimestep = true;
        StageController stages = TestGame.Play();
        Player player = Player.GetPlayer();
        string path = Path.Combine(Host.PersistentDataPath, "Stage Reports.json");

        player.transform.position = Vector3.down * 20f;
        AddReportHandler(path);
        Host.Step();
        Host.StepUntil(() => !player._runController._stageStarted, 200);
        Host.StepUntil(() => player._runController._stageStarted, 200);
        AddReportHandler(path);
        TestGame.ReachGoal();
        Host.StepUntil(() => stages.GetCurrentStageIndex() == 1 && player._runController._stageStarted, 600);
        AddReportHandler(path);
        // What the debug skip key (F9) raises after clearing the stage.
        player.OnStageSkipped();
        Host.Step();

        List<StageReport> reports = SaveHelper.Load<StageReportContainer>(path)._reports;
        Assert.Equal(new[] { "Stage 0-1", "Stage 0-2" }, reports.Select(o => o._name));
        Assert.Equal(new[] { 1, 1, 0 }, new[] { reports[0]._deaths, reports[0]._goals, reports[0]._skips });
        Assert.Equal(new[] { 0, 0, 1 }, new[] { reports[1]._deaths, reports[1]._goals, reports[1]._skips });
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// A stage whose renderers span 30 x 2 x 40 around the origin: the fly-overs circle it at the
    /// diagonal, 50, and twice its height, 4, above.
    /// </summary>
    private static CameraPanner StartPanner()
    {
        TestGame.Boot();
        TestGame.AddStages(3, stage => {
            foreach (Vector3 corner in new[] { new Vector3(-15f, -1f, -20f), new Vector3(15f, 1f, 20f) })
            {
                GameObject block = new GameObject("Block");
                block.transform.SetParent(stage.transform, false);
                block.transform.localPosition = corner;
                block.AddComponent<MeshRenderer>();
            }
        });
        TestGame.Play();
        CameraPanner panner = new GameObject("Camera Panner").AddComponent<CameraPanner>();
        panner._panDuration = 0.5f;
        return panner;
    }

    [Theory]
    [InlineData("RotateCamera", 90f - 90f / 30)]
    [InlineData("PanCamera", 180f)]
    public void PannerOrbitsOrCrossesTheStageThenGivesTheCameraBack(string move, float turn)
    {
        CameraPanner panner = StartPanner();
        Transform camera = Camera.main.transform;
        StageController stages = StageController._controller;

        // The move's first frame runs as it starts; 29 more make its half second.
        Host.Send(panner.gameObject, move);
        Vector3 start = camera.position;
        Host.Step(29);
        Vector3 end = camera.position;

        Assert.False(stages._hud.gameObject.activeSelf);
        Assert.False(Player.GetPlayer().gameObject.activeSelf);
        Assert.Equal(50f, new Vector2(end.x, end.z).magnitude, 3);
        Assert.Equal(4f, end.y, 3);
        Assert.Equal(turn, Vector3.Angle(Vector3.Scale(start, new Vector3(1f, 0f, 1f)), Vector3.Scale(end, new Vector3(1f, 0f, 1f))), 1);
        Host.Step();
        Assert.True(stages._hud.gameObject.activeSelf);
        Assert.True(Player.GetPlayer().gameObject.activeSelf);
        Assert.True(camera.GetComponent<CameraController>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BezierFlightHidesTheStageAndEndsOnTheLastPoint()
    {
        CameraPanner panner = StartPanner();
        panner._bezierPoints = new[] { new Vector3(0f, 20f, -30f), new Vector3(10f, 15f, -10f), new Vector3(-10f, 10f, 10f), new Vector3(0f, 5f, 30f) }
            .Select(o => new GameObject("Point") { transform = { position = o } }.transform).ToArray();
        Transform camera = Camera.main.transform;

        Host.Send(panner.gameObject, "BezierCamera");
        Host.Step(29);

        Assert.Equal(0f, (new Vector3(0f, 5f, 30f) - camera.position).magnitude, 3);
        Assert.Equal(80f, Camera.main.fieldOfView);
        Assert.False(Player.GetPlayer()._runController._instantiatedStage.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(KeyCode.Alpha1, 0)]
    [InlineData(KeyCode.Alpha2, 1)]
    [InlineData(KeyCode.Alpha3, 2)]
    public void LoaderKeyReloadsTheSceneShowingOnlyItsStage(KeyCode key, int shown)
    {
        Host.Reset();
        List<GameObject[]> built = new List<GameObject[]>();
        Host.RegisterScene("Stage Test", () => {
            GameObject loaderObject = new GameObject("Stage Loader");
            loaderObject.SetActive(false);
            StageLoader loader = loaderObject.AddComponent<StageLoader>();
            GameObject[] stages = { loader._stage1 = new GameObject("Stage 1"), loader._stage2 = new GameObject("Stage 2"), loader._stage3 = new GameObject("Stage 3") };
            built.Add(stages);
            loaderObject.SetActive(true);
        });
        Host.LoadFirstScene("Stage Test");

        Input.HostPress(key);
        Host.Step();
        Input.HostRelease(key);
        Host.Step();

        Assert.Equal(new[] { "Stage Test" }, Host.SceneRequests);
        Assert.Equal(2, built.Count);
        Assert.Equal(Enumerable.Range(0, 3).Select(o => o == shown), built[0].Select(o => o && o.activeSelf));
        Assert.All(built[1], o => Assert.False(o));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CraterBrushDigsACraterIntoATerrainNarrowerThanItIsLong()
    {
        Host.Reset();
        Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
        terrain.terrainData = new TerrainData { size = new Vector3(500, 600, 1000) };
        CraterBrush brush = terrain.gameObject.AddComponent<CraterBrush>();
        brush.elevateTerrain();
        brush.brushPosition = new Vector3(250, 0, 500);
        brush.brushSize = 100;

        brush.craterBrush();

        Assert.Empty(Host.Errors);
        Assert.True(terrain.terrainData.GetHeights(16, 16, 1, 1)[0, 0] < 0.5f);
    }

    [Fact]
    public void MockDataFillsTheGameDataThatInitApplies()
    {
        TestGame.Boot();
        GameController game = GameController._controller;

        // What CreateOrLoadData puts in place with UseMockData on, then what Init does with it.
        game.GameData = MockController.GetMockGameData();
        game.HighscoreData = MockController.GetMockHighscoreData();
        game.GameSettings = MockController.GetMockGameSettings();
        game.Achievements = MockController.GetMockAchievements();
        InputController.UpdateControllerConfigs();
        LocalizationController._controller.SetLocalization(game.GameSettings._language);
        game.GameSettings._audioVisualSettings.Apply();

        Assert.Equal("Start drücken", LocalizationController.LocalizeText("<loc>pressStart</loc>"));
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.All(Enumerable.Range(0, GameController.REGULAR_WORLD_COUNT), o => Assert.True(GameModeHelper.WorldIsUnlocked(o, out Medal _)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FpsCounterShowsTheFrameRateAndItsTextAcrossSceneChanges()
    {
        Host.Reset();
        Host.RegisterScene("First");
        Host.RegisterScene("Second");
        Host.LoadFirstScene("First");
        GameObject canvas = new GameObject("Canvas");
        GameObject label = new GameObject("FPS");
        label.transform.SetParent(canvas.transform, false);
        Text text = label.AddComponent<Text>();
        label.AddComponent<FPS>().SetAdditionalText("v1.0");

        SceneManager.LoadScene(1);
        Host.Step(2);

        Assert.Equal("60 v1.0", text.text);
        Assert.Equal("Second", SceneManager.GetActiveScene().name);
    }
}
