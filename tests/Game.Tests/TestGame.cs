using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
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
        FirstScene.Blank(component);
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

/// <summary>
/// The main menu scene as its objects look it up: MainMenu with its carousels and pop-up menus under
/// one canvas, blank pictures and sounds, over the booted game with placeholder stages.
/// </summary>
public static class MainMenuScene
{
    public const KeyCode Confirm = KeyCode.LeftShift, Cancel = KeyCode.Escape, Right = KeyCode.D, Left = KeyCode.A,
        Down = KeyCode.S, Antigravity = KeyCode.F1;

    /// <summary>Holds a key for two frames (pressed, then held) and lets the menus settle.</summary>
    public static void Tap(KeyCode key, int settle = 40)
    {
        Input.HostPress(key);
        Host.Step(2);
        Input.HostRelease(key);
        Host.Step(settle);
    }

    public static void Taps(KeyCode key, int count)
    {
        for (int i = 0; i < count; i++) Tap(key, 25);
    }

    /// <summary>Boots, lets the test set the booted game, saves the progress it sets (the menu reloads it) and opens the main menu.</summary>
    public static MainMenu Open(Action<GameData> data = null, bool introShown = true, Action game = null, bool sunflower = false)
    {
        if (sunflower) BootWithSunflower();
        else TestGame.Boot();
        return Show(data, introShown, game);
    }

    /// <summary>Open over a game already booted.</summary>
    public static MainMenu Show(Action<GameData> data = null, bool introShown = true, Action game = null)
    {
        TestGame.AddStages();
        game?.Invoke();
        MainMenu._cachedSubmenuIndex = -1;
        MainMenu._cachedSelectionIndices = null;
        MainMenu._clearCache = false;
        StageSelectMenu._cachedSelectionIndex = 0;
        WorldMenu._cachedSelectionIndex = 0;
        GameController._controller.GameData._showedIntroMessage = introShown;
        data?.Invoke(GameController._controller.GameData);
        GameController.SaveGameData();
        MainMenu menu = Build();
        Host.Step(40);
        return menu;
    }

    /// <summary>Turns the mode carousel (positive: right) and confirms.</summary>
    public static void PickMode(int turns)
    {
        Taps(turns > 0 ? Right : Left, Math.Abs(turns));
        Tap(Confirm);
    }

    /// <summary>Boots with the sunflower add-on on disk: its four worlds' options and medal sets, and its two world bundles.</summary>
    static void BootWithSunflower()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "dlc", "worlds"));
        File.WriteAllText(Path.Combine(folder, "dlc", "sunflower"), "");
        FirstScene.Boot(folder);
        const string path = "Assets/_DLC/_Data/";
        AssetBundle bundle = Host.RegisterBundle(Path.Combine(folder, "dlc", "sunflower"), new AssetBundle { name = "dlc/sunflower" })
            .Add(path + "Version/sunflower_version.json", new TextAsset("{ \"_minimumGameVersion\": \"1.0.0\" }"))
            .Add(path + "Main Menu/Stage Sets/Extra Sunflower.asset", new MainMenuOption { _title = "Sunflower", _content = "", _object = Box() });
        for (int w = 15; w <= 18; w++)
        {
            bundle.Add(path + "Main Menu/Worlds/W" + w + ".asset", new MainMenuOption { _sprite = new Sprite(), _title = "W" + w, _content = "" });
            bundle.Add(path + "Medal Sets/W" + w + " Set.asset", new MedalSet { _index = w - 1, _world = new World { _color = Color.yellow },
                _stages = Enumerable.Range(1, GameController.STAGES_PER_WORLD).Select(j => new Stage { _name = "Sunflower " + w + "-" + j }).ToArray() });
        }
        Host.RegisterBundle(Path.Combine(folder, "dlc", "worlds", "picnic"));
        Host.RegisterBundle(Path.Combine(folder, "dlc", "worlds", "psychedelic"));
        Host.StepUntil(() => Host.SceneRequests.Count > 0);
    }

    public static MainMenu Build()
    {
        RectTransform root = Ui("Main Menu", null);
        root.gameObject.SetActive(false);
        MainMenu menu = root.gameObject.AddComponent<MainMenu>();
        Transform canvas = Ui("Canvas", root).gameObject.AddComponent<Canvas>().transform;
        Ui("Voice Controller", root).gameObject.AddComponent<VoiceController>();
        Ui("Ambience", root).gameObject.AddComponent<AudioSource>();
        MainMenuPlayer player = Ui("Player", root).gameObject.AddComponent<MainMenuPlayer>();
        player._particles = Ui("Particles", player.transform).gameObject;

        menu._gameModeSubmenu = Submenu<GameModeSubmenu>(canvas, 11);
        menu._stageSetSubmenu = Submenu<StageSetSubmenu>(canvas, 8, i => new MainMenuOption { _title = "Set " + i, _content = "", _object = Box() });
        menu._medalModeSideSubmenu = Submenu<MedalModeSideSubmenu>(canvas, 2);
        menu._cocoWorldSubmenu = Submenu<CocoWorldSubmenu>(canvas, GameController.REGULAR_WORLD_COUNT);
        menu._chrissyWorldSubmenu = Submenu<ChrissyWorldSubmenu>(canvas, 0);
        menu._optionsSubmenu = Submenu<OptionsSubmenu>(canvas, 10);
        menu._demoSubmenu = Submenu<DemoSubmenu>(canvas, 4, i => new MainMenuOption { _title = "Demo " + i, _content = "", _object = Box() });

        menu._messageMenu = Popup<MessageMenu>(canvas, 1);
        menu._fileExistsMenu = Popup<FileExistsMenu>(canvas, 2, m => {
            m._deckTemplate = Item(m.transform);
            m._deckTemplate.gameObject.SetActive(false);
        });
        menu._stageSelectMenu = Popup<StageSelectMenu>(canvas, 0, m => {
            ScrollView(m);
            m._templateEntry = Fill(Item(m._gridLayoutGroup.transform).gameObject.AddComponent<MenuStageEntry>());
            m._templateEntry.gameObject.SetActive(false);
        });
        menu._shuffleMenu = Popup<ShuffleMenu>(canvas, 2, m => {
            m._deckLayoutGroup = Grid("Decks", m.transform, 0);
            Image deck = Ui("Deck", m._deckLayoutGroup.transform).gameObject.AddComponent<Image>();
            deck.gameObject.AddComponent<AudioSource>();
            m._templateDeck = deck.gameObject.AddComponent<ShuffleDeckEntry>();
            m._templateDeck._image = Ui("Card", deck.transform).gameObject.AddComponent<Image>();
            m._templateDeck._masterDeck = Ui("Master Deck", m.transform);
            Fill(m._templateDeck);
        });
        menu._worldMenu = Popup<WorldMenu>(canvas, GameController.STAGES_PER_WORLD);
        menu._languageMenu = Popup<LanguageMenu>(canvas, 4, m => m._languages = (Language[])Enum.GetValues(typeof(Language)));
        menu._skinsMenu = Popup<SkinsMenu>(canvas, 2, m => m._bottomBarGroup = Grid("Bottom", m.transform, 3));
        menu._paletteMenu = Popup<PaletteMenu>(canvas, 0, m => {
            m._templateImage = Item(m._gridLayoutGroup.transform).gameObject.AddComponent<RawImage>();
            m._templateImage.gameObject.SetActive(false);
        });
        menu._leaderboardsMenu = Popup<LeaderboardsMenu>(canvas, 8, m => {
            ScrollView(m);
            m._leaderboardGroup = Grid("Rows", m.transform, 0);
            m._templateEntry = Fill(Ui("Row", m._leaderboardGroup.transform).gameObject.AddComponent<LeaderboardsMenuEntry>());
            m._templateEntry.gameObject.SetActive(false);
        });
        menu._achievementsMenu = Popup<AchievementsMenu>(canvas, 1, m => {
            ScrollView(m);
            m._achievementsGroup = Grid("Rows", m.transform, 0);
            m._templateEntry = Fill(Ui("Row", m._achievementsGroup.transform).gameObject.AddComponent<AchievementsMenuEntry>());
            m._templateEntry.gameObject.SetActive(false);
        });
        menu._audioSettingsMenu = Settings<AudioSettingsMenu>(canvas, 4);
        menu._cameraSettingsMenu = Settings<CameraSettingsMenu>(canvas, 3, 1);
        menu._visualSettingsMenu = Settings<VisualSettingsMenu>(canvas, 2, 5);
        menu._switchSettingsMenu = Settings<SwitchSettingsMenu>(canvas, 3, 3, 2);

        RectTransform gallery = Ui("Gallery", canvas);
        gallery.gameObject.SetActive(false);
        gallery.gameObject.AddComponent<AudioSource>();
        menu._imageGallery = Fill(gallery.gameObject.AddComponent<ImageGallery>());
        menu._imageGallery._images = new[] { new Sprite(), new Sprite(new Rect(0f, 0f, 1200f, 1800f)) };
        SecretImage secret = gallery.gameObject.AddComponent<SecretImage>();
        secret._secretImage = new Sprite();
        secret._imageIndex = 1;

        Fill(menu);
        root.gameObject.SetActive(true);
        return menu;
    }

    public static RectTransform Ui(string name, Transform parent)
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        if (parent != null) rect.SetParent(parent, false);
        return rect;
    }

    /// <summary>A grid item with a text and an image, a child with an image, a text and an image inside it (bars, medals), and a second child (a bar's handle).</summary>
    static RectTransform Item(Transform parent)
    {
        RectTransform item = Ui("Item", parent);
        item.gameObject.AddComponent<TextMeshProUGUI>();
        item.gameObject.AddComponent<Image>();
        RectTransform inner = Ui("Inner", item);
        inner.gameObject.AddComponent<Image>();
        inner.gameObject.AddComponent<TextMeshProUGUI>();
        Ui("Fill", inner).gameObject.AddComponent<Image>();
        Ui("Handle", item);
        return item;
    }

    static void ScrollView(Component menu)
    {
        Ui("Scroll View", menu.transform).gameObject.AddComponent<ScrollRect>().content = Ui("Content", menu.transform);
    }

    static GridLayoutGroup Grid(string name, Transform parent, int items)
    {
        GridLayoutGroup grid = Ui(name, parent).gameObject.AddComponent<GridLayoutGroup>();
        for (int i = 0; i < items; i++) Item(grid.transform);
        return grid;
    }

    /// <summary>Gives each empty UI field its own child object, and blank pictures, sounds and materials.</summary>
    public static T Fill<T>(T component, int items = 2) where T : Component
    {
        foreach (FieldInfo field in component.GetType().GetFields())
        {
            Type type = field.FieldType;
            if (field.GetValue(component) is UnityEngine.Object || type.IsArray) continue;
            object value = type == typeof(GridLayoutGroup) ? Grid(field.Name, component.transform, items)
                : type == typeof(MenuSfx) ? FirstScene.Blank(new MenuSfx())
                : type == typeof(Sprite) ? new Sprite()
                : type == typeof(AudioClip) ? new AudioClip(1f)
                : type == typeof(Material) ? new Material()
                : type == typeof(GameObject) ? Ui(field.Name, component.transform).gameObject
                : type == typeof(RectTransform) ? Ui(field.Name, component.transform)
                : type == typeof(CanvasGroup) || type.Namespace == "TMPro" || type.Namespace == "UnityEngine.UI" ? Ui(field.Name, component.transform).gameObject.AddComponent(type)
                : null;
            if (value is RectTransform rect)
            {
                rect.gameObject.AddComponent<CanvasGroup>();
                rect.gameObject.AddComponent<Image>();
            }
            if (value != null) field.SetValue(component, value);
        }
        return component;
    }

    static T Submenu<T>(Transform canvas, int count, Func<int, MainMenuOption> option = null) where T : MainMenuSubmenu
    {
        RectTransform rect = Ui(typeof(T).Name, canvas);
        rect.gameObject.SetActive(false);
        T submenu = rect.gameObject.AddComponent<T>();
        Ui("Pivot", Ui("Icon", rect));
        submenu._options = Enumerable.Range(0, count)
            .Select(i => option?.Invoke(i) ?? new MainMenuOption { _sprite = new Sprite(), _title = "Option " + i, _content = "" }).ToArray();
        submenu._unavailableOptionsSteam = new int[0];
        return submenu;
    }

    /// <summary>The stage set box that a stage set's icon holds; it opens before the run starts.</summary>
    static GameObject Box()
    {
        return Host.Asset("Box", o => {
            GameObject glow = new GameObject("Glow");
            glow.transform.SetParent(o.transform, false);
            glow.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            StageSetBox box = o.AddComponent<StageSetBox>();
            box._glow = glow.transform;
            box._tops = new Transform[0];
            o.AddComponent<RotateMenu>();
        });
    }

    static T Popup<T>(Transform canvas, int items, Action<T> setup = null) where T : PopUpMenu
    {
        RectTransform rect = Ui(typeof(T).Name, canvas);
        rect.gameObject.SetActive(false);
        T menu = rect.gameObject.AddComponent<T>();
        menu._gridLayoutGroup = Grid("Grid", rect, items);
        setup?.Invoke(menu);
        return Fill(menu, items);
    }

    static T Settings<T>(Transform canvas, params int[] rows) where T : SettingsMenu
    {
        return Popup<T>(canvas, 0, m => {
            m._portionGroups = rows.Select(n => Grid("Portion", m.transform, n)).ToArray();
            m._gridLayoutGroup = m._portionGroups[0];
            m._bottomBarGroup = Grid("Bottom", m.transform, 2);
        });
    }
}
