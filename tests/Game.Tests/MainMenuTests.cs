using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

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
        MainMenuPlayer player = Ui("Player", root).gameObject.AddComponent<MainMenuPlayer>();
        player._particles = Ui("Particles", player.transform).gameObject;

        menu._gameModeSubmenu = Submenu<GameModeSubmenu>(canvas, 11);
        menu._stageSetSubmenu = Submenu<StageSetSubmenu>(canvas, 8, i => new MainMenuOption { _title = "Set " + i, _content = "", _object = Box() });
        menu._medalModeSideSubmenu = Submenu<MedalModeSideSubmenu>(canvas, 2);
        menu._cocoWorldSubmenu = Submenu<CocoWorldSubmenu>(canvas, GameController.REGULAR_WORLD_COUNT);
        menu._chrissyWorldSubmenu = Submenu<ChrissyWorldSubmenu>(canvas, 0);
        menu._optionsSubmenu = Submenu<OptionsSubmenu>(canvas, 10);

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

public class MainMenuTests
{
    static GameController Game => GameController._controller;

    static void WaitForScene(string scene) => Host.StepUntil(() => Host.SceneRequests.Contains(scene), 400);

    [Fact]
    public void QueuedMessagesShowOneByOneAndOneStageSetUnlocksPerVisit()
    {
        MainMenu menu = Open(d => d._clearedStageSet[1] = d._clearedStageSet[2] = true, introShown: false);

        Assert.True(menu._messageMenu._letter.gameObject.activeSelf);
        Assert.False(menu._gameModeSubmenu.gameObject.activeSelf);
        Tap(Confirm, 70);
        Assert.Contains("Difficulty 2", menu._messageMenu._message.text);
        Tap(Confirm);

        GameData saved = SaveHelper.Load<GameData>(Game._gameDataPath, encrypt: true);
        Assert.True(saved._showedIntroMessage);
        Assert.Equal(new[] { true, false }, saved._unlockedStageSet.Skip(2).Take(2));
        Assert.False(menu._messageMenu.gameObject.activeSelf);
        Assert.True(menu._gameModeSubmenu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CarouselTurnsBothWaysAndCancelGoesBackToTheTitle()
    {
        MainMenu menu = Open();

        Tap(Right);
        Assert.Equal("<b>Option 1</b>", menu._title.text);
        Taps(Left, 2);
        Assert.Equal("<b>Option 10</b>", menu._title.text);
        Tap(Cancel);
        WaitForScene("Title Screen");

        Assert.Equal("Title Screen", Host.SceneRequests.Last());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackFromAPracticeRunReopensTheStageListUnlessTheTitleClearedTheWay(bool viaTitle)
    {
        Open(d => d._unlockedStageCount[0] = 1);
        PickMode(5);
        Tap(Confirm);
        Tap(Confirm);
        WaitForScene("Main Scene");

        MainMenu._clearCache = viaTitle;
        MainMenu menu = Build();
        Host.Step(60);

        Assert.Equal(!viaTitle, menu._stageSelectMenu.gameObject.activeSelf);
        Assert.Equal(viaTitle, menu._gameModeSubmenu.gameObject.activeSelf);
        Assert.Equal(GameMode.Practice, Game._gameMode);
    }

    [Theory]
    [InlineData(0, GameMode.Arcade, 1)]
    [InlineData(1, GameMode.Timed, 1)]
    [InlineData(4, GameMode.Blitz, 1)]
    [InlineData(-5, GameMode.Versus, 2)]
    [InlineData(-4, GameMode.Flip, 1)]
    public void ModeOnAStageSetStartsTheRunWithFreshRunData(int turns, GameMode mode, int runs)
    {
        Open();

        PickMode(turns);
        Tap(Right);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Equal(mode, Game._gameMode);
        Assert.Equal(mode == GameMode.Blitz, Game._canJump);
        Assert.Same(StageHelper._helper._stageSetGroups[1], Game._stageSetGroup);
        Assert.Equal(runs, GameModeHelper.GetAllRunData(1).Count(o => o != null));
        Assert.Equal(0, Game._stageIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedStageSetIsRefused()
    {
        MainMenu menu = Open();

        PickMode(1);
        Taps(Right, 2);
        Tap(Confirm);
        Host.Step(300);

        Assert.Contains("???", menu._title.text);
        Assert.Null(Game._stageSetGroup);
        Assert.Null(Game.GameData._timedRunData[2]);
        Assert.Empty(Host.SceneRequests.Skip(1));
    }

    [Theory]
    [InlineData(0, 0, 2)]
    [InlineData(-5, 1, 0)]
    public void ExistingRunAsksToContinueOrRestart(int turns, int choice, int stageIndex)
    {
        MainMenu menu = Open(d => {
            d._arcadeRunData[0] = new DefaultRunData { StageIndex = 2, DeathCount = 4 };
            d._versusRunData[0, 0] = new VersusRunData { StageIndex = 2, DeathCount = 4, Score = 5 };
            d._versusRunData[0, 1] = new VersusRunData { StageIndex = 2, Score = 3 };
        });

        PickMode(turns);
        Tap(Confirm);
        Assert.Contains("Stage 0-3", menu._fileExistsMenu._stageName.text);
        Assert.Equal("4", menu._fileExistsMenu._deathCount.text);
        Taps(Down, choice);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Equal(stageIndex, Game._stageIndex);
        Assert.All(GameModeHelper.GetAllRunData(0), o => Assert.Equal(stageIndex, o.StageIndex));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(2, 1, 1, false)]
    [InlineData(5, 4, 1, true)]
    [InlineData(2, 2, -1, false)]
    public void PracticeListStartsUnlockedStagesOnly(int unlocked, int pick, int stageIndex, bool encore)
    {
        MainMenu menu = Open(d => d._unlockedStageCount[0] = unlocked);

        PickMode(5);
        Tap(Confirm);
        MenuStageEntry[] rows = menu._stageSelectMenu.GetComponentsInChildren<MenuStageEntry>();
        Assert.Equal(unlocked > 3 ? 6 : 3, rows.Length);
        Assert.Equal("???", rows.Last()._name.text);
        Tap(Antigravity);
        Assert.True(Game._canJump);
        Assert.Equal(LocalizationController.LocalizeText("<loc>menus.practiceMenu.switchToNormal</loc>"), menu._stageSelectMenu._modeText.text);
        Taps(Down, pick);
        Tap(Confirm);
        Host.Step(60);

        Assert.Equal(stageIndex >= 0, Host.SceneRequests.Contains("Main Scene"));
        Assert.Equal(stageIndex >= 0 ? stageIndex : 0, Game._stageIndex);
        Assert.Equal(encore, Game._inEncore);
    }

    [Fact]
    public void SpeedrunWorldShowsItsMedalsAndStartsAStage()
    {
        MainMenu menu = Open(d => {
            d._stageMedals[0] = Medal.Platinum;
            d._stageMedals[1] = Medal.Silver;
            d._stageTimes[1] = 75.5f;
        });

        PickMode(2);
        Assert.Equal(new[] { "1", "2", "2" }, new[] { menu._goldCount.text, menu._silverCount.text, menu._bronzeCount.text });
        Tap(Confirm);
        Tap(Down);
        Assert.Contains("Stage W1-2", menu._worldMenu._stageName.text);
        Assert.Equal(StringHelper.FormatTime(75.5f), menu._worldMenu._gridLayoutGroup.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Same(StageHelper._helper._medalSets[0], Game._medalSet);
        Assert.Equal(1, Game._stageIndex);
    }

    [Fact]
    public void SpeedrunWithTheSunflowerAddOnAsksForTheSideAndStartsAnAddOnWorld()
    {
        MainMenu menu = Open(d => d._showedSunflowerMessage = true, sunflower: true);

        PickMode(2);
        Assert.True(menu._medalModeSideSubmenu.gameObject.activeSelf);
        Tap(Right);
        Tap(Confirm);
        Assert.Contains("W15", menu._title.text);
        Tap(Confirm);
        Assert.Contains("World A-1", menu._worldMenu._stageName.text);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Equal(14, Game._medalSet._index);
        Assert.Equal(0, Game._stageIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SpeedrunWorldWithoutTheMedalsBeforeItIsRefused()
    {
        MainMenu menu = Open();

        PickMode(2);
        Tap(Right);
        Tap(Confirm);

        Assert.Contains("???", menu._title.text);
        Assert.False(menu._worldMenu.gameObject.activeSelf);
        Assert.Null(Game._medalSet);
    }

    [Fact]
    public void ShuffleDecksChosenStartTheShuffleRun()
    {
        MainMenu menu = Open();

        PickMode(3);
        Tap(Confirm);
        Tap(Confirm);
        Tap(Right);
        Tap(Confirm);
        Tap(Cancel);
        Tap(Down);
        Tap(Confirm);
        WaitForScene("Main Scene");

        ShuffleRunData run = Game.GameData._shuffleRunData;
        Assert.Equal(new[] { 0, 1 }, run.StageSetIndices);
        Assert.Equal(6, run.Lives);
        Assert.Equal(6, run.ClearedStages.Length);
        Assert.Equal(run.StageIndex, Game._stageIndex);
        Assert.Equal(GameMode.Shuffle, Game._gameMode);
    }

    [Fact]
    public void ExistingShuffleRunResumesWithItsDecks()
    {
        MainMenu menu = Open(d => d._shuffleRunData = new ShuffleRunData {
            StageSetIndices = new[] { 1, 9 }, StageIndex = 4, Lives = 5, Stars = 2, ClearedStages = new[] { true, false, false, false, false, false }
        });

        PickMode(3);
        Assert.Equal(new[] { "5", "2", "1/6" }, new[] { menu._fileExistsMenu._livesCount.text, menu._fileExistsMenu._starsCount.text, menu._fileExistsMenu._stagesClearedCount.text });
        Assert.Equal(2, menu._fileExistsMenu.GetComponentsInChildren<RectTransform>().Count(o => o.name == "Item(Clone)"));
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Equal(new[] { 1, 9 }, Game._shuffleModeSets.Select(o => o._index));
        Assert.Equal(4, Game._stageIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ShuffleWithNoDeckIsRefused()
    {
        MainMenu menu = Open();

        PickMode(3);
        Tap(Down);
        Tap(Confirm);
        Host.Step(200);

        Assert.Null(Game.GameData._shuffleRunData);
        Assert.True(menu._shuffleMenu.gameObject.activeSelf);
        Assert.Empty(Host.SceneRequests.Skip(1));
    }

    /// <summary>Opens the options carousel and turns it to the option (positive: right) and confirms.</summary>
    static void PickOption(int turns)
    {
        PickMode(-3);
        PickMode(turns);
    }

    [Theory]
    [InlineData(2, 4, "_cameraSensitivity", 4)]
    [InlineData(3, 7, "_screenWidth", 1792)]
    [InlineData(4, 4, "_audioVolume", 9)]
    [InlineData(5, 8, "_cameraSensitivity", 4)]
    public void SettingsPageChangesAppliesAndSavesItsFirstValue(int option, int rows, string field, int value)
    {
        MainMenu menu = Open();

        PickOption(option);
        Tap(Left);
        Taps(Down, rows);
        Tap(Confirm);

        GameSettings saved = SaveHelper.Load<GameSettings>(Game._gameSettingsPath, encrypt: false);
        Assert.Equal(value, typeof(AudioVisualSettings).GetField(field).GetValue(saved._audioVisualSettings));
        Assert.Equal(value, typeof(AudioVisualSettings).GetField(field).GetValue(Game.GameSettings._audioVisualSettings));
        Assert.True(menu._optionsSubmenu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsPageCancelledKeepsTheSettings()
    {
        MainMenu menu = Open();

        PickOption(4);
        Tap(Left);
        Tap(Cancel);

        Assert.Equal(10, Game.GameSettings._audioVisualSettings._audioVolume);
        Assert.False(File.Exists(Game._gameSettingsPath));
        Assert.False(menu._audioSettingsMenu.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsOptionClearsTheWayBackAndFadesToTheCredits()
    {
        Open();

        PickOption(-3);
        Host.Step(30);

        Assert.Equal("Credits", Host.SceneRequests.Last());
        Assert.Equal(0, MainMenu._cachedSubmenuIndex);
        Assert.All(MainMenu._cachedSelectionIndices, o => Assert.Equal(-1, o));
    }

    [Fact]
    public void LanguageChosenChangesTheTextsAndIsSaved()
    {
        MainMenu menu = Open();

        PickOption(1);
        Tap(Down);
        Assert.Equal("German", menu._languageMenu._languageName.text);
        Tap(Confirm);

        Assert.Equal(Language.German, LocalizationController._currentLocalization._language);
        Assert.Equal("Aus", LocalizationController.LocalizeText("<loc>menus.settingsMenu.off</loc>"));
        Assert.Equal(Language.German, SaveHelper.Load<GameSettings>(Game._gameSettingsPath, encrypt: false)._language);
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(0, 0)]
    [InlineData(-1, 0)]
    public void SkinColourPreviewsOnTheBallAndIsSavedResetOrDropped(int button, int colour)
    {
        MainMenu menu = Open();

        PickOption(6);
        Tap(Down);
        Tap(Confirm);
        Tap(Right);
        Tap(Confirm);
        Assert.Equal(new Color(1 / 8f, 0f, 0f), Game._p1Mat.GetColor("_Color"));
        Assert.Equal("Colour 1", menu._skinsMenu._p1ColorName.text);
        Tap(Down);
        Taps(Right, button);
        Tap(button >= 0 ? Confirm : Cancel);

        Assert.Equal(button == 2, File.Exists(Game._gameSettingsPath) && SaveHelper.Load<GameSettings>(Game._gameSettingsPath, encrypt: false)._p1ColorId == 1);
        Assert.Equal(new Color(colour / 8f, 0f, 0f), Game._p1Mat.GetColor("_Color"));
        Assert.Equal(button == 0, menu._skinsMenu.gameObject.activeSelf);
    }

    [Fact]
    public void LeaderboardRowsComeFromTheDownloadedScores()
    {
        MainMenu menu = Open(game: () => {
            Steamworks.SteamHost.AddLeaderboard("NoviceClearTime", true);
            Steamworks.SteamHost.AddScore("NoviceClearTime", "Ann", 6000);
            Steamworks.SteamHost.AddScore("NoviceClearTime", "Bob", 7000);
        });

        PickMode(-2);

        LeaderboardsMenuEntry[] rows = menu._leaderboardsMenu.GetComponentsInChildren<LeaderboardsMenuEntry>();
        Assert.Equal(new[] { "Ann", "Bob" }, rows.Select(o => o._name.text));
        Assert.Equal(new[] { "1.", "2." }, rows.Select(o => o._number.text));
        Tap(Antigravity);
        Assert.Equal(LocalizationController.LocalizeText("<loc>menus.leaderboards.showFriends</loc>"), menu._leaderboardsMenu._filterText.text);
    }

    [Fact]
    public void LeaderboardsRefuseToCloseWhileDownloading()
    {
        MainMenu menu = Open();

        PickMode(-2);
        Assert.True(LeaderboardsController._controller.Downloading);
        Tap(Cancel);
        Assert.True(menu._leaderboardsMenu.gameObject.activeSelf);
        Host.StepSeconds(10f);
        Tap(Cancel);

        Assert.False(menu._leaderboardsMenu.gameObject.activeSelf);
        Assert.True(menu._gameModeSubmenu.gameObject.activeSelf);
    }

    [Fact]
    public void AchievementRowsShowLockedUnlockedHiddenAndProgress()
    {
        MainMenu menu = Open(game: () => {
            AchievementHelper._helper._achievements = new[] {
                FirstScene.Blank(new AchievementData { _key = "ACH_CLEAR_NOVICE" }),
                FirstScene.Blank(new AchievementData { _key = "ACH_CLEAR_EXPERT", _hidden = true }),
                FirstScene.Blank(new AchievementData { _key = "ACH_CLEAR_W1", _progressStat = "PlatinumMedals", _statMaxValue = 110 })
            };
            Game.Achievements.ACH_CLEAR_NOVICE = true;
            Game.Achievements.PlatinumMedals = 7;
            GameController.SaveAchievements();
        });

        PickMode(-1);

        AchievementsMenuEntry[] rows = menu._achievementsMenu.GetComponentsInChildren<AchievementsMenuEntry>();
        Assert.Null(rows[0]._image.material);
        Assert.Same(rows[1]._grayscaleMat, rows[1]._image.material);
        Assert.Equal(LocalizationController.LocalizeText("<loc>achievements.hidden.title</loc>"), rows[1]._title.text);
        Assert.EndsWith("(7/110)</i>", rows[2]._desc.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GalleryTurnsImagesRevealsTheSecretOneAndReturnsToOptions()
    {
        MainMenu menu = Open();
        ImageGallery gallery = menu._imageGallery;

        PickOption(-2);
        Tap(Right, 60);
        Assert.Equal("< 2 / 2 >", gallery._text.text);
        Assert.Equal(new Vector2(620f, 920f), gallery._border.sizeDelta);
        Input.HostPress(Antigravity);
        Host.StepSeconds(2.5f);
        Input.HostRelease(Antigravity);
        Host.Step(60);
        Sprite secret = gallery.GetComponent<SecretImage>()._secretImage;
        Assert.Same(secret, gallery._image.sprite);
        Assert.Same(secret, gallery._images[1]);
        Tap(Cancel, 90);

        Assert.True(menu._optionsSubmenu.gameObject.activeSelf);
    }
}
