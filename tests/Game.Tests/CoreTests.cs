/*
 * Drives the game's core services through whole boots rather than isolated calls: each test starts
 * the first scene in a temporary folder, lets Host run frames, then works on controllers reached
 * through their static instances and checks files, bundles, scene requests and component state.
 * Boot returns its folder, so a second Boot on that folder acts as the next start of the game over
 * the same save files and add-on folder. AddPack puts an add-on file on disk and registers the
 * bundle that Host serves for that path, and the tests vary its minimum version and whether its
 * two world bundles exist. Menus are assembled by hand from bare GameObjects and driven with key
 * presses or MainMenuScene calls, and Host.Errors is checked for errors recorded along the way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Core: saves, delete, add-ons, localization, fades, settings, music and
/// voice, skins.
/// </summary>
public class CoreTests
{
    /// <summary>
    /// Boots the first scene in folder (a new one when null); addOns runs before the first frame,
    /// while the files and bundles that Init looks for can still be put in place.
    /// </summary>
    private static string Boot(string folder = null, Action<string> addOns = null)
    {
        // A fresh random folder on each call keeps tests from reading each other's saves; passing
        // a returned folder back in boots again over the files left there.
        folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        FirstScene.Boot(folder);
        addOns?.Invoke(folder);
        // Stops once the scene has asked for its next scene or for a quit, the two ends of startup
        // these tests check; the bool that StepUntil returns is ignored here.
        Host.StepUntil(() => Host.SceneRequests.Count > 0 || Host.QuitRequested);
        return folder;
    }

    /// <summary>
    /// The first add-on's file under the data path and its bundle: version, stage set group,
    /// medal set, skins and texts; its two world bundles when withDependencies.
    /// </summary>
    private static void AddPack(string folder, string minimumVersion, bool withDependencies)
    {
        // The add-on is a file under dlc in the data folder with empty content, because what it
        // holds comes from the bundle registered for the same path below.
        string path = Path.Combine(folder, "dlc", "pack1");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "");
        // The version text carries minimumVersion, which is how the refusal theory gets
        // UpdateRequired from "9.0.0".
        Host.RegisterBundle(path, new AssetBundle()
            .Add("Assets/_DLC/_Data/Version/pack1_version.json", new TextAsset("{\"_dlcVersion\": \"1.0.0\", \"_minimumGameVersion\": \"" + minimumVersion + "\"}"))
            .Add("Assets/_DLC/_Data/Stage Sets/Groups/Extra 1.asset", new StageSetGroup { _index = 8 })
            .Add("Assets/_DLC/_Data/Medal Sets/W12 Set.asset", new MedalSet { _index = 11 })
            .Add("Assets/_DLC/_Data/Skins/Collections/Extra 1 Skins.asset", new SkinsCollection { _patterns = new[] { FirstScene.Blank(new SkinPattern { _id = 5 }) } })
            .Add("Assets/_DLC/_Data/Localization/English.json", new TextAsset("{\"extra\": {\"name\": \"Extra 1\"}}")));
        // The two world bundles are registered with no assets; leaving them out is the other
        // refusal case, which is reported against dlc/worlds/facility.
        if (withDependencies)
        {
            Host.RegisterBundle(Path.Combine(folder, "dlc", "worlds", "facility"));
            Host.RegisterBundle(Path.Combine(folder, "dlc", "worlds", "beach"));
        }
    }

    private static RectTransform Rect(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        // false keeps the new object's local position, rotation and scale as they are, relative to
        // the parent.
        gameObject.transform.SetParent(parent, false);
        return gameObject.AddComponent<RectTransform>();
    }

    [Fact]
    public void SavedDataLoadsBackOnTheNextStart()
    {
        string folder = Boot();
        GameController game = GameController._controller;
        game.GameData._stageMedals[3] = Medal.Gold;
        game.HighscoreData._arcadeHighscores[2].Add(new DefaultRunData { Time = 12.5f });
        game.GameSettings._language = Language.Dutch;
        // The achievements menu reads each achievement and stat by its name.
        string[] names = Enum.GetNames(typeof(AchievementId)).Concat(Enum.GetNames(typeof(IntStatId))).ToArray();
        // Every achievement id and int stat id must match a field of Achievements by name, or
        // GetField gives null and SetValue throws.
        foreach (FieldInfo field in names.Select(typeof(Achievements).GetField))
        {
            // bool fields get true and the rest get 7, so a single nonzero check after the restart
            // covers both kinds, since Convert.ToInt32(true) is 1.
            field.SetValue(game.Achievements, field.FieldType == typeof(bool) ? true : 7);
        }
        GameController.SaveGameData();
        GameController.SaveHighscores();
        GameController.SaveGameSettings();
        GameController.SaveAchievements();

        // Progress and highscore files must not show their field names, which fits progress being
        // read scrambled in the save test below, while settings and achievements are searched as
        // plain JSON text.
        Assert.DoesNotContain("_stageMedals", File.ReadAllText(game._gameDataPath));
        Assert.DoesNotContain("_arcadeHighscores", File.ReadAllText(game._highscoreDataPath));
        // Dutch is stored as its enum number, 3, with no space after the colon.
        Assert.Contains("\"_language\":3", File.ReadAllText(game._gameSettingsPath));
        Assert.Contains("\"ACH_ALL_PLATINUM_DLC\":true", File.ReadAllText(game._achievementsPath));

        // Same folder, so this is the game's next start, reading back what was just written.
        Boot(folder);
        game = GameController._controller;
        Assert.Equal(Medal.Gold, game.GameData._stageMedals[3]);
        Assert.Equal(12.5f, game.HighscoreData._arcadeHighscores[2].Single().Time);
        // Checked on the current localization rather than on the settings, so the loaded language
        // must also have been applied.
        Assert.Equal(Language.Dutch, LocalizationController._currentLocalization._language);
        Assert.All(names, o => Assert.NotEqual(0, Convert.ToInt32(typeof(Achievements).GetField(o).GetValue(game.Achievements))));
    }

    [Theory]
    [InlineData("swapped")]
    [InlineData("garbage")]
    [InlineData("missing")]
    public void UnreadableSaveGivesFreshData(string form)
    {
        Boot();
        GameController game = GameController._controller;
        game.GameData._stageMedals[3] = Medal.Gold;
        game.GameSettings._language = Language.Dutch;
        // In the missing form nothing is written here.
        if (form == "swapped")
        {
            // Progress written plain where it is read scrambled, settings the other way round.
            SaveHelper.Save(game._gameDataPath, game.GameData, encrypt: false);
            SaveHelper.Save(game._gameSettingsPath, game.GameSettings, encrypt: true);
        }
        else if (form == "garbage")
        {
            // Text that is not JSON, written to both files.
            File.WriteAllText(game._gameDataPath, "not json {");
            File.WriteAllText(game._gameSettingsPath, "not json {");
        }

        // Runs on the controller held in game, so the Gold medal and the Dutch language set above
        // must be replaced by defaults whatever the files held.
        GameController.CreateOrLoadData();

        Assert.Equal(Medal.None, game.GameData._stageMedals[3]);
        Assert.Equal(Language.English, game.GameSettings._language);
    }

    [Fact]
    public void DeleteFileMenuDeletesProgressButKeepsSettings()
    {
        Boot();
        GameController game = GameController._controller;
        GameController.SaveGameData();
        GameController.SaveHighscores();
        GameController.SaveGameSettings();
        GameController.SaveAchievements();
        // The main menu is only looked up for its selection cache.
        GameObject mainMenu = new GameObject("Main Menu");
        mainMenu.SetActive(false);
        MainMenu._menu = mainMenu.AddComponent<MainMenu>();
        GameObject menuObject = new GameObject("Delete File Menu");
        menuObject.SetActive(false);
        DeleteFileMenu menu = menuObject.AddComponent<DeleteFileMenu>();
        // The grid's children, Cancel first and then Delete, are the menu's options.
        menu._gridLayoutGroup = Rect("Options", menuObject.transform).gameObject.AddComponent<GridLayoutGroup>();
        Rect("Cancel", menu._gridLayoutGroup.transform);
        Rect("Delete", menu._gridLayoutGroup.transform);
        menu._selectionBar = Rect("Selection Bar", menuObject.transform);
        menu._box = Rect("Box", menuObject.transform);
        menu._box.gameObject.AddComponent<CanvasGroup>();
        menu._explosion = Rect("Explosion", menuObject.transform).gameObject.AddComponent<Image>();
        // Switched on only after every field is set, so the menu starts with all its references in
        // place.
        menuObject.SetActive(true);

        // Waits 0.6 s of frames before any key; each key below is held for one frame and released
        // for one, so the two presses reach the menu as separate taps.
        Host.StepSeconds(0.6f);
        foreach (KeyCode key in new[] { KeyCode.S, KeyCode.LeftShift })
        {
            Input.HostPress(key);
            Host.Step();
            Input.HostRelease(key);
            Host.Step();
        }
        // Gives the menu up to 200 frames to send the game back to the main menu.
        Assert.True(Host.StepUntil(() => Host.SceneRequests.Last() == "Main Menu", 200));

        // Afterwards only the settings file is left; progress, highscores and achievements are
        // gone.
        Assert.Equal(new[] { false, false, true, false }, new[] { game._gameDataPath, game._highscoreDataPath, game._gameSettingsPath, game._achievementsPath }.Select(File.Exists));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AddOnOnDiskIsLoadedAndAppended()
    {
        Boot(addOns: folder => AddPack(folder, "1.0.0", true));

        // The bundle is known by its path relative to the data folder.
        Assert.True(AssetBundleHelper._helper.IsBundleLoaded("dlc/pack1"));
        // Its slots come first, the three missing packs keep theirs empty.
        Assert.Equal(new[] { 8, -1, -1, -1 }, StageHelper._helper._stageSetGroups.Select(o => o == null ? -1 : o._index));
        // The group (_index 8) and the medal set (_index 11) both sit in slot 0, so the slot does
        // not follow _index.
        Assert.Equal(new[] { 11, -1, -1, -1, -1, -1, -1 }, StageHelper._helper._medalSets.Select(o => o == null ? -1 : o._index));
        // Skins are appended: the base pattern 0 first, then the add-on's 5.
        Assert.Equal(new[] { 0, 5 }, SkinsHelper._helper._patterns.Select(o => o._id));
        // The add-on's texts are a language's fallback.
        LocalizationController._currentLocalization._dlcFallbacks = new[] {
            new Localization.DlcFallback { _bundleName = "dlc/pack1", _textAssetPath = "Assets/_DLC/_Data/Localization/English.json" }
        };
        // Setting the language again reloads it with the fallback just added.
        LocalizationController._controller.SetLocalization(Language.English);
        // extra.name comes from the add-on's nested JSON through the fallback, and loading comes
        // from the game's own English text.
        Assert.Equal("Extra 1 Loading...", LocalizationController.LocalizeText("<loc>extra.name</loc> <loc>loading</loc>"));
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData("9.0.0", true, "dlc/pack1", AssetBundleFailReason.UpdateRequired)]
    [InlineData("1.0.0", false, "dlc/worlds/facility", AssetBundleFailReason.ErrorOccurred)]
    public void AddOnIsRefused(string minimumVersion, bool withDependencies, string failed, AssetBundleFailReason reason)
    {
        Boot(addOns: folder => AddPack(folder, minimumVersion, withDependencies));

        // Single also proves that only one failure is listed: without dependencies, facility is
        // reported and beach is not.
        FailedAssetBundleInfo info = AssetBundleHelper._helper.GetFailedBundleInfo().Single();
        Assert.Equal((failed, reason), (info._assetBundle, info._failReason));
        Assert.False(AssetBundleHelper._helper.IsBundleLoaded("dlc/pack1"));
        // The refused add-on leaves its slot empty and its skins out.
        Assert.Null(StageHelper._helper._stageSetGroups[0]);
        Assert.Equal(new[] { 0 }, SkinsHelper._helper._patterns.Select(o => o._id));
    }

    [Fact]
    public void LanguageChangeRelabelsTexts()
    {
        Boot();
        TMPro.TextMeshProUGUI loading = FadeController._controller._loadingText;
        TMPro.TextMeshProUGUI label = new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>();
        label.text = "<loc>loading</loc>";
        label.gameObject.AddComponent<SetLocalizedText>();
        // One frame lets the new label's component start before anything is checked.
        Host.Step();
        Assert.Equal("Loading...", loading.text);

        // Takes effect at once: the checks below run with no frame in between and cover both the
        // fade text and the new label.
        LocalizationController._controller.SetLocalization(Language.German);

        Assert.Equal("Lädt...", loading.text);
        Assert.Equal("Lädt...", label.text);
    }

    [Theory]
    [InlineData("<loc>menus.dlcFailedMenu.ok</loc>: <loc>kmh</loc>, <loc>kmh</loc>", "OK: km/h, km/h")]
    [InlineData("<loc>loading</loc> <loc>no.such.key</loc> <loc>kmh</loc>", "Loading... <loc>no.such.key</loc> <loc>kmh</loc>")]
    public void LocTagsAreReplacedUntilAnUnknownKey(string text, string expected)
    {
        Boot();

        // Tags are replaced left to right, a repeated key each time; from the first unknown key
        // on, the rest of the string is left as written, known keys included.
        Assert.Equal(expected, LocalizationController.LocalizeText(text));
    }

    [Fact]
    public void FadeOutToSceneReportsLoadsAndFadesBackIn()
    {
        Boot();
        FadeController fade = FadeController._controller;
        // Waits out the fade-in started at boot, so FadeOut begins from a finished fade.
        Host.StepUntil(() => !fade.Fading);
        var faded = new List<FadedArgs>();
        fade.OnFadedOut += faded.Add;

        fade.FadeOut("Main Menu", FadeReason.GaveUp);
        Assert.True(Host.StepUntil(() => faded.Count > 0, 60));

        // When OnFadedOut fires the fade object's size is 0, and by the end of the fade-in it is
        // back to 1.
        Assert.Equal(("Main Menu", FadeReason.GaveUp, 0f), (faded[0]._scene, faded[0]._reason, fade._fadeObject._size));
        // By the time the event fires the scene has been asked for and the loading group is
        // showing.
        Assert.Equal("Main Menu", Host.SceneRequests.Last());
        Assert.True(fade._loadingGroup.gameObject.activeSelf);
        Assert.True(Host.StepUntil(() => !fade.Fading, 120));
        Assert.Equal(1f, fade._fadeObject._size);
        // The loading group is hidden only some time after the fade-in ends; 0.6 s is enough here.
        Host.StepSeconds(0.6f);
        Assert.False(fade._loadingGroup.gameObject.activeSelf);
    }

    [Fact]
    public void ContainerFadeCoversOnlyTheContainer()
    {
        Boot();
        FadeController fade = FadeController._controller;
        Host.StepUntil(() => !fade.Fading);
        RectTransform container = new GameObject("Panel").AddComponent<RectTransform>();
        var faded = new List<FadedArgs>();
        fade.OnFadedOut += faded.Add;

        fade.FadeOut(container);
        Host.Step(5);
        // A container fade puts a FadeObject under the container, which is found after five
        // frames.
        Assert.NotNull(container.GetComponentInChildren<FadeObject>());
        Assert.True(Host.StepUntil(() => faded.Count > 0, 60));

        // The arguments name the container and no scene.
        Assert.Equal((container, (string)null), (faded[0]._fadeContainer, faded[0]._scene));
        Host.StepSeconds(0.6f);
        // After 0.6 s the container has no children left, the screen's fade object stays at 1, and
        // the boot's request is still the only scene request.
        Assert.Equal((0, 1f, 1), (container.childCount, fade._fadeObject._size, Host.SceneRequests.Count));
    }

    [Fact]
    public void SavedSettingsAreAppliedAtStart()
    {
        string folder = Boot();
        AudioVisualSettings settings = GameController._controller.GameSettings._audioVisualSettings;
        settings._screenWidth = 1280;
        settings._screenHeight = 720;
        settings._antiAliasing = 8;
        settings._vSync = 1;
        settings._fps = 150;
        settings._audioVolume = 5;
        settings._motionBlur = false;
        settings._playBgm = false;
        GameController.SaveGameSettings();

        Boot(folder);

        // With these settings the frame-rate target comes out as -1 rather than the saved 150,
        // where a plain boot gives 60.
        Assert.Equal((1280, 720, 8, 1, -1), (Screen.width, Screen.height, QualitySettings.antiAliasing, QualitySettings.vSyncCount, Application.targetFrameRate));
        // An audio volume of 5 gives a listener volume of 1/6, about 0.1667, checked to 4
        // decimals.
        Assert.Equal(1f / 6f, AudioListener.volume, 4);
        Assert.False(GameController._controller._combinedPpProfile.motionBlur.enabled);
        Assert.False(GameController._controller._stagePpProfile.motionBlur.enabled);
        // Background music turned off shows as a music source volume of 0.
        Assert.Equal(0f, MusicController.GetAudioSource().volume);
    }

    [Fact]
    public void MusicVolumeKeptAndRestoredAsTheGalleryDoes()
    {
        Boot();
        MusicController.SetVolume(0.5f);
        // GetVolume returns the value just set, 0.5, and it is kept in cached while the volume
        // goes to 0.
        float cached = MusicController.GetVolume();
        MusicController.SetVolume(0f);

        MusicController.SetVolume(cached);
        // The source is checked only after a second of frames, so it may reach 0.5 gradually.
        Host.StepSeconds(1f);

        Assert.Equal(0.5f, MusicController.GetAudioSource().volume, 3);
    }

    [Fact]
    public void DuckLowersMusicOnceAndBringsItBack()
    {
        Boot();
        AudioSource music = MusicController.GetAudioSource();

        MusicController.Duck(0.2f, 1f, 0.5f, 0.2f);
        // A second Duck made while the first is running changes nothing these checks see: the
        // volume is 0.2 after one second and back to 1 after 2.5 s in all.
        MusicController.Duck(0.2f, 5f, 0.5f, 0f);
        Host.StepSeconds(1f);
        Assert.Equal(0.2f, music.volume, 2);
        Host.StepSeconds(1.5f);
        Assert.Equal(1f, music.volume, 2);

        // A Duck made after the first has ended does take effect: 0.2 after 0.5 s and back to 1 a
        // second later.
        MusicController.Duck(0f, 1f, 0f, 0.2f);
        Host.StepSeconds(0.5f);
        Assert.Equal(0.2f, music.volume, 2);
        Host.StepSeconds(1f);
        Assert.Equal(1f, music.volume, 2);
    }

    [Theory]
    [InlineData(GameMode.Arcade, true, 0, "group")]
    [InlineData(GameMode.Arcade, false, 0, "default")]
    [InlineData(GameMode.Shuffle, true, 0, "default")]
    [InlineData(GameMode.Speedrun, true, 0, "medal")]
    [InlineData(GameMode.Timed, true, 1, "brian")]
    public void ReadyLineFollowsModeStageSetAndAnnouncer(GameMode mode, bool groupLines, int announcer, string expected)
    {
        Boot();
        VoiceController voice = new GameObject("Voice Controller").AddComponent<VoiceController>();
        GameController game = GameController._controller;
        game._gameMode = mode;
        // Without group lines the group's ready list is an empty array, so Arcade has to fall back
        // to the language's default line.
        game._stageSetGroup = new StageSetGroup { _voiceSfx = FirstScene.Blank(new SpecificVoiceSfx { _sfxReady = groupLines ? null : new AudioClip[0] }) };
        game._medalSet = new MedalSet { _voiceSfx = FirstScene.Blank(new SpecificVoiceSfx()) };
        game.GameSettings._audioVisualSettings._announcer = announcer;
        Localization localization = LocalizationController._currentLocalization;
        // Each key holds the first ready clip of one source, and Assert.Same below tells them
        // apart by identity; the group entry is null when the group has no lines.
        var lines = new Dictionary<string, AudioClip> {
            ["default"] = localization._voiceSfx._sfxReady[0],
            ["group"] = groupLines ? game._stageSetGroup._voiceSfx._sfxReady[0] : null,
            ["medal"] = game._medalSet._voiceSfx._sfxReady[0],
            ["brian"] = localization._brianVoiceSfx._sfxReady[0]
        };

        Assert.Same(lines[expected], voice.GetReadySound());
    }

    [Fact]
    public void QueuedVoiceClipsPlayInTurn()
    {
        Boot();
        SharedAudioSource voice = new GameObject("Voice").AddComponent<SharedAudioSource>();
        AudioClip first = new AudioClip(1f), second = new AudioClip(1f), other = new AudioClip(1f);

        voice.EnqueueClip(first);
        voice.EnqueueClip(second);
        Host.Step();
        // Refused while first is playing and second is still queued.
        voice.TryPlayClip(other);
        Assert.Same(first, voice.AudioSource.clip);
        Host.StepSeconds(1.1f);
        Assert.Same(second, voice.AudioSource.clip);
        Host.StepSeconds(0.85f);
        // 0.85 s further on, with nothing left in the queue, TryPlayClip replaces the clip.
        voice.TryPlayClip(other);
        Assert.Same(other, voice.AudioSource.clip);
    }

    [Fact]
    public void SkinsColourThePlayerMaterials()
    {
        Boot();
        GameController game = GameController._controller;
        // Player two's colour is red right after boot.
        Assert.Equal(Color.red, game._p2Mat.GetColor("_Color"));

        // Colour id 8 gives player one the same red, and the pattern shown is the first one.
        game.GameSettings._p1ColorId = 8;
        SkinsHelper._helper.UpdateSkins();

        Assert.Equal(Color.red, game._p1Mat.GetColor("_Color"));
        Assert.Same(SkinsHelper._helper._patterns[0]._texture, game._p1Mat.GetTexture("_PatternTex"));
    }

    [Fact]
    public void SavedSkinOfARemovedAddOnFallsBackToTheFirst()
    {
        string folder = Boot(addOns: o => AddPack(o, "1.0.0", true));
        // Pattern 5 exists only in the add-on.
        GameController._controller.GameSettings._p1PatternId = 5;
        GameController.SaveGameSettings();
        // Only the file is removed; the bundle stays registered with Host, so the missing file
        // alone keeps the add-on out.
        File.Delete(Path.Combine(folder, "dlc", "pack1"));

        Boot(folder);

        Assert.Empty(Host.Errors);
        // The saved id 5 has no pattern now, so the first pattern is used, with no error recorded.
        Assert.Same(SkinsHelper._helper._patterns[0]._texture, GameController._controller._p1Mat.GetTexture("_PatternTex"));

        // Options → skins shows the first pattern, and Cancel closes the menu again.
        MainMenu menu = MainMenuScene.Show();
        MainMenuScene.PickMode(-3);
        MainMenuScene.PickMode(6);
        Assert.Same(SkinsHelper._helper._patterns[0]._texture, menu._skinsMenu._p1Pattern.texture);
        MainMenuScene.Tap(MainMenuScene.Cancel);

        // Cancel hides the skins menu.
        Assert.False(menu._skinsMenu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
