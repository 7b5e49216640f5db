using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared set-up: boots the game through its first scene, as the example does, in a fresh folder.
/// </summary>
public static class TestGame
{
    public static string Boot(params string[] missing)
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        FirstScene.Boot(folder, missing);
        Host.StepUntil(() => Host.SceneRequests.Count > 0 || Host.QuitRequested);
        return folder;
    }

    /// <summary>
    /// Placeholder stage content put in front of what StageHelper holds (its add-on slots stay
    /// after it): eight stage set groups of stagesPerSet stages, each with an encore set, and a
    /// medal set of ten stages for each of the eleven regular worlds. Encore sets take the indices
    /// after the eight regular sets, so every set's index is its own. buildStage fills each stage
    /// prefab; without it a stage is a blank object.
    /// </summary>
    public static void AddStages(int stagesPerSet = 3, Action<GameObject> buildStage = null)
    {
        World[] worlds = Enumerable.Range(0, GameController.REGULAR_WORLD_COUNT).Select(i => FirstScene.Blank(new World {
            _index = i, _name = "World " + (i + 1), _color = Color.white, _externalDecoIndices = new int[0]
        })).ToArray();
        Func<string, int, Stage> stage = (name, world) => FirstScene.Blank(new Stage {
            _name = name, _stagePrefab = Host.Asset(name, buildStage), _falloutHeight = -10f, _goldTime = 30f, _platinumTime = 20f
        });
        Func<int, bool, StageSet> set = (index, encore) => FirstScene.Blank(new StageSet {
            _index = encore ? index + 8 : index, _starWorth = index + 1,
            _difficulty = new Difficulty { _name = "Difficulty " + index, _abbreviation = "D" + index, _color = Color.white },
            _stages = Enumerable.Range(0, stagesPerSet).Select(j => new StageWorldPair {
                _stage = stage((encore ? "Encore " : "Stage ") + index + "-" + (j + 1), j % worlds.Length), _world = worlds[j % worlds.Length]
            }).ToArray()
        });
        StageSetGroup[] groups = Enumerable.Range(0, 8).Select(i => new StageSetGroup {
            _index = i, _stageSet = set(i, false), _encoreSet = set(i, true), _allowedDeaths = 3
        }).ToArray();
        MedalSet[] medalSets = worlds.Select(world => new MedalSet {
            _index = world._index, _world = world,
            _stages = Enumerable.Range(0, GameController.STAGES_PER_WORLD).Select(j => stage("Stage W" + (world._index + 1) + "-" + (j + 1), world._index)).ToArray()
        }).ToArray();

        StageHelper._helper._stageSetGroups = groups.Concat(StageHelper._helper._stageSetGroups).ToArray();
        StageHelper._helper._medalSets = medalSets.Concat(StageHelper._helper._medalSets).ToArray();
    }

    /// <summary>
    /// Playing scaffold: after Boot and AddStages, picks the mode and the stage set group (the
    /// medal set of that index in Speedrun) as the menus do, with fresh run data, fades to "Main
    /// Scene" and steps until every ball is released after Go. The scene holds what
    /// StageController and RunController look up: the HUD (player HUD, banners, pop-up menus), the
    /// run controller prefab (start marker, ball prefab, camera prefab with the game's
    /// CameraController), goal prefabs, the encore transition and a VoiceController. The
    /// placeholder worlds use the Alpine assets; fades and the intro are shortened.
    /// </summary>
    public static StageController Play(GameMode mode = GameMode.Arcade, int group = 0, int stage = 0)
    {
        GameController game = GameController._controller;
        StageSetGroup stageSetGroup = game._stageSetGroup = StageHelper._helper._stageSetGroups[group];
        game._medalSet = StageHelper._helper._medalSets[group];
        game._gameMode = mode;
        game._canJump = mode == GameMode.Blitz;
        game._stageIndex = stage;
        game._inEncore = false;
        GameData data = game.GameData;
        data._arcadeRunData[group] = new DefaultRunData();
        data._timedRunData[group] = new TimedRunData();
        data._blitzRunData[group] = new DefaultRunData();
        data._flipRunData[group] = new DefaultRunData();
        data._versusRunData[group, 0] = new VersusRunData();
        data._versusRunData[group, 1] = new VersusRunData();
        game._shuffleModeSets = new[] { stageSetGroup._stageSet };
        int count = stageSetGroup._stageSet._stages.Length;
        data._shuffleRunData = new ShuffleRunData { Lives = count, StageSetIndices = new[] { group }, StageIndex = stage, ClearedStages = new bool[count] };
        foreach (World world in stageSetGroup._stageSet._stages.Concat(stageSetGroup._encoreSet._stages).Select(o => o._world).Append(game._medalSet._world))
        {
            world.name = "Alpine";
        }

        FadeController._controller._fadeDuration = 0.1f;
        Host.StepUntil(() => !FadeController._controller.Fading);
        Host.RegisterScene("Main Scene", BuildMainScene);
        FadeController._controller.FadeOut("Main Scene");
        Host.StepUntil(() => StageController._controller && Player.GetPlayers().All(o => o._runController._stageStarted), 600);
        return StageController._controller;
    }

    /// <summary>
    /// A stage prefab's goal placeholders, for AddStages: a goal post whose child is tagged "Goal"
    /// and a secret one tagged "Secret Goal".
    /// </summary>
    public static void GoalStage(GameObject stage)
    {
        foreach (string tag in new[] { "Goal", "Secret Goal" })
        {
            GameObject post = new GameObject(tag + " Post");
            post.transform.SetParent(stage.transform, false);
            new GameObject("Trigger") { tag = tag }.transform.SetParent(post.transform, false);
        }
    }

    /// <summary>
    /// The ball enters its stage's goal trigger with that tag, as the engine would report it.
    /// </summary>
    public static void ReachGoal(PlayerIndex index = PlayerIndex.Any, string tag = "Goal")
    {
        Player player = Player.GetPlayer(index);
        Host.Send(player.gameObject, "OnTriggerEnter", player._runController._instantiatedStage.GetComponentsInChildren<Collider>().First(o => o.CompareTag(tag)));
    }

    private static void BuildMainScene()
    {
        GameObject hudObject = new GameObject("HUD");
        hudObject.SetActive(false);
        hudObject.AddComponent<Canvas>();
        HUD hud = hudObject.AddComponent<HUD>();
        PlayerHUD playerHud = hud._playerHUDTemplate = Add<PlayerHUD>(hud, "Player HUD");
        playerHud.gameObject.AddComponent<CanvasGroup>();
        playerHud._readyText = Add<TextAniReady>(playerHud, "Ready", false);
        playerHud._goText = Add<TextAniGo>(playerHud, "Go", false);
        playerHud._goalText = Add<TextAniGoal>(playerHud, "Goal", false);
        playerHud._falloutText = Add<TextAniFallout>(playerHud, "Fall Out", false);
        playerHud._timeOverText = Add<TextAniTimeOver>(playerHud, "Time Over", false);
        playerHud._outOfLivesText = Add<TextAniFallout>(playerHud, "Out Of Lives", false);
        playerHud._skipText = Add<TextAniGoal>(playerHud, "Skip", false);
        playerHud._warpMessage = Add<FloatingText>(Add<RectTransform>(playerHud, "Warp"), "Warp Message");
        Fill(playerHud);
        playerHud._skipIcon.gameObject.AddComponent<PulsateUI>();
        Add<UnityEngine.UI.Image>(playerHud._starsWon, "Star", false);
        hud._finalStageText = Add<TextAniFinalStage>(hud, "Final Stage", false);
        hud._pauseMenu = Popup<PauseMenu>(hud, 3);
        hud._giveUpMenu = Popup<GiveUpMenu>(hud, 2);
        hud._skipMenu = Popup<SkipMenu>(hud, 2);
        hud._getMedalMenu = Popup<GetMedalMenu>(hud, 3);
        Fill(hud);
        hud._stageCard.gameObject.AddComponent<CanvasGroup>();
        hud._shuffleCard.gameObject.AddComponent<AudioSource>();
        hudObject.SetActive(true);

        GameObject stageObject = new GameObject("Stage Controller");
        stageObject.SetActive(false);
        StageController stageController = stageObject.AddComponent<StageController>();
        Fill(stageObject.AddComponent<WorldLoader>());
        stageObject.AddComponent<StageViewer>();
        stageController._hud = hud;
        stageController._runControllerPrefab = Host.Asset("Run Controller", RunControllerPrefab);
        stageController._newGoalPrefab = GoalPrefab("Goal");
        stageController._newSecretGoalPrefab = GoalPrefab("Secret Goal");
        EncoreTransition encore = stageController._encoreTransition = Add<EncoreTransition>(stageController, "Encore Transition", false);
        encore._baseTopTexts = new[] { Add<RectTransform>(encore, "Top Text") };
        encore._baseBottomTexts = new[] { Add<RectTransform>(encore, "Bottom Text") };
        encore._firstMessage = "<difficulty>";
        encore._secondMessage = "Encore";
        Fill(encore)._floatingText._fadeDuration = 0.1f;
        Fill(stageController);
        stageObject.SetActive(true);

        new GameObject("Voice Controller").AddComponent<VoiceController>();
    }

    private static void RunControllerPrefab(GameObject runObject)
    {
        RunController runController = runObject.AddComponent<RunController>();
        StartMarker marker = runController._startMarkerPrefab = Fill(Add<StartMarker>(runController, "Start Marker"));
        marker._introDuration = 1f;
        marker._quickIntroDuration = 0.5f;
        runController._playerPrefab = Host.Asset("Player", playerObject => {
            playerObject.AddComponent<Rigidbody>().drag = 0.5f;
            playerObject.AddComponent<SphereCollider>();
            Player player = playerObject.AddComponent<Player>();
            player._collisionMask = LayerMask.GetMask("Terrain");
            player._materials = new[] { new Material(), new Material() };
            Add<Camera>(player, "Minimap Camera");
            Add<PlayerRender>(player, "Render").gameObject.AddComponent<MeshRenderer>();
            Fill(player);
        });
        runController._mainCameraPrefab = Host.Asset("Main Camera", cameraObject => {
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<CameraController>()._camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<ScreenShake>();
            Add<Camera>(cameraObject.transform, "Stage Camera");
        });
    }

    private static Goal GoalPrefab(string tag)
    {
        return Host.Asset(tag, goalObject => {
            Goal goal = goalObject.AddComponent<Goal>();
            goal._shockwaveParticlesPrefab = Host.Asset("Shockwave", o => o.AddComponent<ParticleSystem>());
            goal._waveParticles = new ParticleSystem[0];
            Add<BoxCollider>(goal, "Trigger").tag = tag;
        }).GetComponent<Goal>();
    }

    /// <summary>
    /// A pop-up menu (inactive, as the scene holds it) with its item rows, box and selection bar.
    /// </summary>
    private static T Popup<T>(Component parent, int items) where T : PopUpMenu
    {
        T menu = Add<T>(parent, typeof(T).Name, false);
        menu._gridLayoutGroup = Add<UnityEngine.UI.GridLayoutGroup>(menu, "Items");
        for (int i = 0; i < items; i++)
        {
            Add<SetLocalizedText>(menu._gridLayoutGroup, "Item " + i);
        }
        Fill(menu)._box.gameObject.AddComponent<CanvasGroup>();
        return menu;
    }

    /// <summary>
    /// A child UI object of parent carrying T (and the text that banners and labels animate).
    /// </summary>
    public static T Add<T>(Component parent, string name, bool active = true) where T : Component
    {
        return (T)Add(parent, name, typeof(T), active);
    }

    private static Component Add(Component parent, string name, Type type, bool active)
    {
        GameObject child = new GameObject(name);
        child.SetActive(active);
        child.transform.SetParent(parent.transform, false);
        child.AddComponent<RectTransform>();
        if (typeof(TextAniBase).IsAssignableFrom(type) || type == typeof(FloatingText) || type == typeof(SetLocalizedText) || type == typeof(TMPro.TextMeshProUGUI))
        {
            child.AddComponent<TMPro.TextMeshProUGUI>().text = name;
        }
        Component component = child.GetComponent(type) ?? child.AddComponent(type);
        if (component is TextAniBase banner)
        {
            banner._duration = 0.5f;
        }
        return component;
    }

    /// <summary>
    /// What a scene file gives a component: blank pictures, sounds and materials, and for each
    /// other empty field of a GameObject or a concrete component a new child carrying it (filled
    /// the same way). Fields the code sets itself ([HideInInspector]) stay empty.
    /// </summary>
    public static T Fill<T>(T component) where T : Component
    {
        typeof(FirstScene).GetMethod("Blank").MakeGenericMethod(component.GetType()).Invoke(null, new object[] { component });
        foreach (System.Reflection.FieldInfo field in component.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (field.GetValue(component) != null || field.IsDefined(typeof(HideInInspector), false) || type.IsAbstract || (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)))
            {
                continue;
            }
            Component child = Add(component, field.Name, type == typeof(GameObject) ? typeof(RectTransform) : type, true);
            field.SetValue(component, type == typeof(GameObject) ? child.gameObject : child);
            if (type.Assembly == typeof(GameController).Assembly)
            {
                Fill(child);
            }
        }
        return component;
    }
}
