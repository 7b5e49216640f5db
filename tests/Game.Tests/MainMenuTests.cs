/*
 * Drives the main menu through the MainMenuScene helpers. Each test opens the menu on edited save
 * data, presses buttons and steps frames, then checks the submenus, texts, GameController state,
 * saved files and the scene requests that Host records. PickMode takes turns of the mode carousel
 * from its first entry, with negative numbers turning left, so PickMode(-3) opens the options and
 * PickOption turns a second carousel inside them. A started run shows as a Main Scene request, a
 * refusal as no request after the first, and several tests also require Host.Errors to stay empty.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

public class MainMenuTests
{
    /// <summary>
    /// Shorthand for the GameController singleton, whose fields the menu sets when it starts a run
    /// or changes settings; most assertions read them from here.
    /// </summary>
    static GameController Game => GameController._controller;

    /// <summary>
    /// Steps until the named scene appears in Host.SceneRequests, with 400 as the limit handed to
    /// Host.StepUntil, so tests that start a run wait through the menu's fade.
    /// </summary>
    static void WaitForScene(string scene) => Host.StepUntil(() => Host.SceneRequests.Contains(scene), 400);

    [Fact]
    public void QueuedMessagesShowOneByOneAndOneStageSetUnlocksPerVisit()
    {
        // Sets 1 and 2 are both marked cleared, but the saved unlocks after this visit show only
        // set 2 opened, not set 3: one set unlocks per visit.
        MainMenu menu = Open(d => d._clearedStageSet[1] = d._clearedStageSet[2] = true, introShown: false);

        Assert.True(menu._messageMenu._letter.gameObject.activeSelf);
        Assert.False(menu._gameModeSubmenu.gameObject.activeSelf);
        // The intro letter is shown first, and the game mode submenu stays hidden until every
        // queued message has been confirmed.
        Tap(Confirm, 70);
        Assert.Contains("Difficulty 2", menu._messageMenu._message.text);
        Tap(Confirm);

        GameData saved = SaveHelper.Load<GameData>(Game._gameDataPath, encrypt: true);
        Assert.True(saved._showedIntroMessage);
        // Skip(2).Take(2) reads the unlock flags of sets 2 and 3, expected as true and false.
        Assert.Equal(new[] { true, false }, saved._unlockedStageSet.Skip(2).Take(2));
        Assert.False(menu._messageMenu.gameObject.activeSelf);
        Assert.True(menu._gameModeSubmenu.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CarouselTurnsBothWaysAndCancelGoesBackToTheTitle()
    {
        MainMenu menu = Open();

        // One turn right from the start gives Option 1. The two turns left then pass Option 0 and
        // wrap to Option 10, so the carousel has entries 0 to 10, matching PickMode's turns from
        // -5 to 5.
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

        // _clearCache set to true stands for a return through the title screen. A fresh menu from
        // Build then ignores the cached practice submenu and opens on the game modes, while the
        // mode itself stays Practice either way.
        MainMenu._clearCache = viaTitle;
        MainMenu menu = Build();
        Host.Step(60);

        Assert.Equal(!viaTitle, menu._stageSelectMenu.gameObject.activeSelf);
        Assert.Equal(viaTitle, menu._gameModeSubmenu.gameObject.activeSelf);
        Assert.Equal(GameMode.Practice, Game._gameMode);
    }

    /// <summary>
    /// Turns 0, 1 and 4 go right to Arcade, Timed and Blitz, and -5 and -4 go left to Versus and
    /// Flip. Only Versus fills two run data entries, and only Blitz sets _canJump.
    /// </summary>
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
        // The extra right turn moves from stage set 0 to set 1, which the assertions on
        // _stageSetGroups[1] and GetAllRunData(1) then check.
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

    /// <summary>MainMenu opens on this submenu only in the demo build; here it is opened as that build would.</summary>
    [Fact]
    public void DemoSubmenuStartsTheDemoGroupFromItsFirstStage()
    {
        // The saved arcade run at stage 2 is reset to 0 by the demo start rather than offered for
        // continuing, as the assertion on _arcadeRunData[0] shows.
        MainMenu menu = Open(d => d._arcadeRunData[0] = new DefaultRunData { StageIndex = 2 });
        DemoSubmenu demo = (DemoSubmenu)menu._demoSubmenu;
        demo._demoGroup = StageHelper._helper._stageSetGroups[2];

        menu.SetSubmenu(demo, true);
        Host.Step(40);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Contains("Main Scene", Host.SceneRequests);
        Assert.Same(demo._demoGroup, Game._stageSetGroup);
        Assert.Equal(0, Game.GameData._arcadeRunData[0].StageIndex);
        Assert.Equal(0, Game._stageIndex);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LockedStageSetIsRefused()
    {
        MainMenu menu = Open();

        PickMode(1);
        // Two right turns reach stage set 2, which nothing in the default save unlocks. Its title
        // shows ??? and Confirm starts nothing even after 300 frames.
        Taps(Right, 2);
        Tap(Confirm);
        Host.Step(300);

        Assert.Contains("???", menu._title.text);
        Assert.Null(Game._stageSetGroup);
        Assert.Null(Game.GameData._timedRunData[2]);
        // Only the first scene request may exist, so the refused Confirm added none.
        Assert.Empty(Host.SceneRequests.Skip(1));
    }

    [Theory]
    [InlineData(0, 0, 2)]
    [InlineData(-5, 1, 0)]
    public void ExistingRunAsksToContinueOrRestart(int turns, int choice, int stageIndex)
    {
        // Arcade and both versus players are saved at StageIndex 2 with 4 deaths on player 0, so
        // the prompt reads Stage 0-3: set 0, and the one-based stage 2 + 1.
        MainMenu menu = Open(d => {
            d._arcadeRunData[0] = new DefaultRunData { StageIndex = 2, DeathCount = 4 };
            d._versusRunData[0, 0] = new VersusRunData { StageIndex = 2, DeathCount = 4, Score = 5 };
            d._versusRunData[0, 1] = new VersusRunData { StageIndex = 2, Score = 3 };
        });

        PickMode(turns);
        Tap(Confirm);
        Assert.Contains("Stage 0-3", menu._fileExistsMenu._stageName.text);
        Assert.Equal("4", menu._fileExistsMenu._deathCount.text);
        // Zero downs keeps the first choice and continues at stage 2. One down picks the second
        // choice, which restarts at stage 0 and rewrites the stage index of every run data entry
        // for set 0.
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
        // The list shows each unlocked stage plus one ??? row, so 2 unlocked gives 3 rows and 5
        // unlocked gives 6 rows.
        Assert.Equal(unlocked > 3 ? 6 : 3, rows.Length);
        Assert.Equal("???", rows.Last()._name.text);
        // The antigravity button turns on jumping in practice, and the mode label then offers the
        // switch back to normal.
        Tap(Antigravity);
        Assert.True(Game._canJump);
        Assert.Equal(LocalizationController.LocalizeText("<loc>menus.practiceMenu.switchToNormal</loc>"), menu._stageSelectMenu._modeText.text);
        // With 5 unlocked, four downs land on the fifth row, which starts stage index 1 in encore.
        // With 2 unlocked, two downs land on the ??? row, so no scene is requested and _stageIndex
        // stays 0.
        Taps(Down, pick);
        Tap(Confirm);
        Host.Step(60);

        Assert.Equal(stageIndex >= 0, Host.SceneRequests.Contains("Main Scene"));
        Assert.Equal(stageIndex >= 0 ? stageIndex : 0, Game._stageIndex);
        Assert.Equal(encore, Game._inEncore);
    }

    [Fact]
    public void AllPlatinumShowsTheMoonAndMutesTheSceneSoundNotTheMenuSounds()
    {
        // Platinum on all 110 medal slots swaps the skybox to the moon sky. It disables only the
        // Ambience child's AudioSource and leaves the menu's sound and voice sources on.
        MainMenu menu = Open(d => Array.Fill(d._stageMedals, Medal.Platinum, 0, 110));

        Assert.Same(Game.MoonAssets._sky, RenderSettings.skybox);
        Assert.True(menu._audioSource.enabled && menu._voiceSource.enabled);
        Assert.False(menu.transform.Find("Ambience").GetComponent<AudioSource>().enabled);
        Assert.Empty(Host.Errors);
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
        // Medals count upward: the platinum stage also counts as gold, silver and bronze, and the
        // silver stage as silver and bronze. That gives gold 1, silver 2 and bronze 2.
        Assert.Equal(new[] { "1", "2", "2" }, new[] { menu._goldCount.text, menu._silverCount.text, menu._bronzeCount.text });
        Tap(Confirm);
        Tap(Down);
        Assert.Contains("Stage W1-2", menu._worldMenu._stageName.text);
        // Row 1 of the world grid is stage W1-2, and its first child shows the saved 75.5 seconds
        // through StringHelper.FormatTime.
        Assert.Equal(StringHelper.FormatTime(75.5f), menu._worldMenu._gridLayoutGroup.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Tap(Confirm);
        WaitForScene("Main Scene");

        Assert.Same(StageHelper._helper._medalSets[0], Game._medalSet);
        Assert.Equal(1, Game._stageIndex);
    }

    [Fact]
    public void SpeedrunWithTheSunflowerAddOnAsksForTheSideAndStartsAnAddOnWorld()
    {
        // With the sunflower add-on, the speedrun mode first asks for a side. The right turn picks
        // the add-on side, whose first world is titled W15 and sets medal set index 14.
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
        // World 2 needs medals from world 1, which the default save lacks, so the world menu stays
        // closed and no medal set is chosen.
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
        // The decks are stored in the order they were picked, and the new run starts with 6 lives
        // and 6 cleared-stage flags.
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
        // One of six ClearedStages flags is true, so the count reads 1/6. The two saved decks are
        // shown as two cloned items.
        Assert.Equal(new[] { "5", "2", "1/6" }, new[] { menu._fileExistsMenu._livesCount.text, menu._fileExistsMenu._starsCount.text, menu._fileExistsMenu._stagesClearedCount.text });
        Assert.Equal(2, menu._fileExistsMenu.GetComponentsInChildren<RectTransform>().Count(o => o.name == "Item(Clone)"));
        Assert.Equal(new Vector2(0, -100), menu._fileExistsMenu._shuffleStats.GetComponent<RectTransform>().anchoredPosition);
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
        // Going straight to the start row with no deck picked keeps the shuffle menu open and
        // writes no shuffle run.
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

    /// <summary>
    /// Each row is an options page, the down count that reaches its apply row, the
    /// AudioVisualSettings field it changes first, and the value after one left press. For example,
    /// audio volume goes from its default of 10 to 9.
    /// </summary>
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
        // The field is read by name through reflection from both the saved file and the live
        // settings, so the apply must update both.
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
        // Cancelling after a change keeps volume at 10 and writes no settings file at all.
        Tap(Cancel);

        Assert.Equal(10, Game.GameSettings._audioVisualSettings._audioVolume);
        Assert.False(File.Exists(Game._gameSettingsPath));
        Assert.False(menu._audioSettingsMenu.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsOptionClearsTheWayBackAndFadesToTheCredits()
    {
        Open();

        // Turning three left inside the options reaches the credits. This resets the cached
        // submenu to 0 and every cached selection to -1, so a return opens the menu from its
        // start.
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
        // One down from the current language selects German, after which the localized word for
        // off reads Aus.
        Assert.Equal("German", menu._languageMenu._languageName.text);
        Tap(Confirm);

        Assert.Equal(Language.German, LocalizationController._currentLocalization._language);
        Assert.Equal("Aus", LocalizationController.LocalizeText("<loc>menus.settingsMenu.off</loc>"));
        Assert.Equal(Language.German, SaveHelper.Load<GameSettings>(Game._gameSettingsPath, encrypt: false)._language);
    }

    [Theory]
    [InlineData(2, 1)]
    [InlineData(1, 1)]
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
        // Colour id n tints the P1 material red at n/8, so the previewed colour 1 is (1/8, 0, 0).
        Assert.Equal(new Color(1 / 8f, 0f, 0f), Game._p1Mat.GetColor("_Color"));
        Assert.Equal("Colour 1", menu._skinsMenu._p1ColorName.text);
        Tap(Down);
        // The right presses choose a bottom button. With 2, colour 1 is kept and id 1 saved. With
        // 1, colour 1 stays on the ball and the menu closes without that save. With 0, the ball
        // goes back to colour 0 with the menu still open. Cancel drops the preview to colour 0 and
        // closes the menu.
        Taps(Right, button);
        Tap(button >= 0 ? Confirm : Cancel);

        Assert.Equal(button == 2, File.Exists(Game._gameSettingsPath) && SaveHelper.Load<GameSettings>(Game._gameSettingsPath, encrypt: false)._p1ColorId == 1);
        Assert.Equal(new Color(colour / 8f, 0f, 0f), Game._p1Mat.GetColor("_Color"));
        Assert.Equal(button == 0, menu._skinsMenu.gameObject.activeSelf);
    }

    [Fact]
    public void LeaderboardRowsComeFromTheDownloadedScores()
    {
        // The board and its two scores are added before the menu opens, and the rows are expected
        // in the order given, numbered 1. and 2.
        MainMenu menu = Open(game: () => {
            Steamworks.SteamHost.AddLeaderboard("NoviceClearTime", true);
            Steamworks.SteamHost.AddScore("NoviceClearTime", "Ann", 6000);
            Steamworks.SteamHost.AddScore("NoviceClearTime", "Bob", 7000);
        });

        PickMode(-2);

        LeaderboardsMenuEntry[] rows = menu._leaderboardsMenu.GetComponentsInChildren<LeaderboardsMenuEntry>();
        Assert.Equal(new[] { "Ann", "Bob" }, rows.Select(o => o._name.text));
        Assert.Equal(new[] { "1.", "2." }, rows.Select(o => o._number.text));
        ScrollRect scroll = menu._leaderboardsMenu.GetComponentInChildren<ScrollRect>();
        // Making the viewport as tall as the content leaves nothing to scroll, so the normalized
        // position must sit at the top, 1.
        scroll.GetComponent<RectTransform>().sizeDelta = scroll.content.sizeDelta;
        Host.Step();
        Assert.Equal(1f, scroll.verticalNormalizedPosition);
        Tap(Antigravity);
        Assert.Equal(LocalizationController.LocalizeText("<loc>menus.leaderboards.showFriends</loc>"), menu._leaderboardsMenu._filterText.text);
    }

    [Fact]
    public void LeaderboardsRefuseToCloseWhileDownloading()
    {
        MainMenu menu = Open();

        PickMode(-2);
        // Cancel is ignored while LeaderboardsController reports a download. After ten seconds of
        // stepping, the second Cancel closes the board and goes back to the game modes.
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
            // The first achievement is unlocked, the second is locked and hidden, and the third
            // tracks the PlatinumMedals stat of 7 against its maximum of 110.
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
        // Unlocked rows keep no material, while locked rows take the grayscale material and, when
        // hidden, the hidden title.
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
        // Two images exist, so a right press shows 2 / 2, and the border is sized around the
        // second image.
        Tap(Right, 60);
        Assert.Equal("< 2 / 2 >", gallery._text.text);
        Assert.Equal(new Vector2(620f, 920f), gallery._border.sizeDelta);
        // Holding antigravity for 2.5 seconds swaps the secret sprite into the shown image and
        // into slot 1 of _images.
        Input.HostPress(Antigravity);
        Host.StepSeconds(2.5f);
        Input.HostRelease(Antigravity);
        Host.Step(60);
        Sprite secret = gallery.GetComponent<SecretImage>()._secretImage;
        Assert.Same(secret, gallery._image.sprite);
        Assert.Same(secret, gallery._images[1]);
        // Cancel leaves the gallery back to the options submenu, not to the game modes.
        Tap(Cancel, 90);

        Assert.True(menu._optionsSubmenu.gameObject.activeSelf);
    }
}
