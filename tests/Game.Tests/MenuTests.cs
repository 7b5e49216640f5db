/*
 * Tests for the title screen, intro camera, credits, intro comic, ending and demo ads. Each test
 * boots the game with TestGame.Boot and builds the scene's objects with Scene, wiring the fields
 * each script reads. It then advances the host by frames or seconds, presses inputs, and checks
 * the scene requests, quit flag, errors and UI state the host records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

/// <summary>
/// The scenes around the main menu: title screen, intro, credits, ending and the demo's ads, each
/// built from the objects its scripts look up, over the booted game.
/// </summary>
public class MenuTests
{
    /// <summary>Makes a scene object with the component, its UI fields filled, before it wakes.</summary>
    static T Scene<T>(Action<T> setup = null, Transform parent = null) where T : Component
    {
        // The object is deactivated before any component is added, so the component's Awake runs
        // only at the SetActive(true) below, after setup and Fill have filled its fields.
        RectTransform rect = Ui(typeof(T).Name, parent);
        rect.gameObject.SetActive(false);
        // The AudioSource is added before T, so GetComponent<AudioSource> on the returned
        // component finds it, as the ending test relies on.
        rect.gameObject.AddComponent<AudioSource>();
        T component = rect.gameObject.AddComponent<T>();
        setup?.Invoke(component);
        Fill(component);
        rect.gameObject.SetActive(true);
        return component;
    }

    [Theory]
    [InlineData(0, "Main Menu")]
    [InlineData(1, null)]
    public void TitleScreenPressStartThenStartsOrQuits(int downs, string scene)
    {
        TestGame.Boot();
        // Reset so the assertion below shows that choosing a menu item sets the flag again.
        MainMenu._clearCache = false;
        TitleScreen title = Scene<TitleScreen>(t => {
            t._gameLogo = Scene<GameLogo>(l => l._wobbleInterval = 1f);
            t._coco = Scene<CocoAnimation>(c => c.gameObject.AddComponent<Image>());
            t._textAniSpeed = 1f;
            // The menu starts hidden at alpha 0, so the later check for alpha 1 shows that
            // pressing Confirm revealed it.
            t._menu = Ui("Menu", null);
            t._menu.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            Ui("Start", t._menu);
            Ui("Quit", t._menu);
        });
        Host.Step(300);

        Assert.Equal("Press Start", title._pressStart.text);
        Tap(Confirm);
        Assert.Equal(1f, title._menu.GetComponent<CanvasGroup>().alpha);
        Taps(Down, downs);
        Tap(Confirm, 60);

        // The first recorded request is skipped, so with zero presses of Down (Start) the last
        // request is expected to be "Main Menu", and with one press (Quit) there is none, giving
        // null.
        Assert.Equal(scene, Host.SceneRequests.Skip(1).LastOrDefault());
        Assert.Equal(scene == null, Host.QuitRequested);
        Assert.True(MainMenu._clearCache);
        Assert.Contains(Application.version, title._version.text);
        Assert.Empty(Host.Errors);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void IntroCameraPansThroughItsNodesOrIsSkippedToTheTitle(bool skip)
    {
        TestGame.Boot();
        // The second node is 10 units above the first, with a 3 second move and a 0.5 second wait,
        // so the camera passes y 9.99 only if the pan is allowed to finish.
        IntroCamera camera = Scene<IntroCamera>(c => c._cameraNodes = new[] {
            new IntroCamera.CameraNode { _position = Vector3.zero },
            new IntroCamera.CameraNode { _position = new Vector3(0f, 10f, 0f), _time = 3f, _waitDuration = 0.5f }
        });
        Host.Step(40);
        if (skip) Tap(Confirm, 0);
        // The run stops once a second scene request appears, or after at most 300 steps.
        Host.StepUntil(() => Host.SceneRequests.Count > 1, 300);

        Assert.Equal("Title Screen", Host.SceneRequests.Last());
        Assert.Equal(!skip, camera.transform.position.y > 9.99f);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CreditsRollToTheEndOrAreCancelledBackToTheMainMenu(bool cancel)
    {
        TestGame.Boot();
        // The credits scene reads the moon decorations from the booted controller, so the test
        // gives them one asset.
        GameController._controller.MoonAssets._decorations = new[] { Host.Asset("Stars") };
        RectTransform canvas = Ui("Canvas", null);
        canvas.gameObject.AddComponent<Canvas>();
        canvas.sizeDelta = new Vector2(1920f, 1080f);
        CCNotice cc = Scene<CCNotice>(c => {
            c.gameObject.AddComponent<TextMeshProUGUI>();
            c._ccEntries = new[] { new CCEntry { _item = "Song", _author = "Ann", _url = "example.org" } };
        });
        Credits credits = Scene<Credits>(c => {
            c._scrollSpeed = 500f;
            c._layoutGroup = Ui("Layout", c.transform).gameObject.AddComponent<VerticalLayoutGroup>();
            RectTransform template = Ui("Text", c._layoutGroup.transform);
            template.gameObject.AddComponent<TextMeshProUGUI>().text = "Template";
            c._creditsTextTemplate = template.gameObject.AddComponent<TextAniCredits>();
            // A 0.01 second text animation lets each line finish long before the credits end.
            c._creditsTextTemplate._duration = 0.01f;
            c._finalLogo = Ui("Logo", c._layoutGroup.transform);
            // The third entry is limited to the Switch platform, so it is expected to be missing
            // from the lines checked after the roll.
            c._creditsEntries = new[] {
                new CreditsEntry { _text = "Thanks", _isHeader = true, _onlyShowOn = new RuntimePlatform[0] },
                new CreditsEntry { _text = "Ann", _onlyShowOn = new RuntimePlatform[0] },
                new CreditsEntry { _text = "Console team", _onlyShowOn = new[] { RuntimePlatform.Switch } }
            };
        }, canvas);
        Host.Step(5);
        TextMeshProUGUI[] lines = credits._layoutGroup.GetComponentsInChildren<TextMeshProUGUI>();
        string notice = cc.GetComponent<TextMeshProUGUI>().text;
        // Five frames in, the first vertex of the header line is still fully transparent. By the
        // end of the roll it is expected at 255, so the line has faded in.
        Assert.Equal(0, lines[0].textInfo.meshInfo[0].colors32[0].a);
        if (cancel) Tap(Cancel, 0);
        Host.StepUntil(() => Host.SceneRequests.Count > 1, 300);

        Assert.Equal("Main Menu", Host.SceneRequests.Last());
        // Only the two entries for all platforms appear. The non-header entry is indented by four
        // spaces, and the header is bold.
        Assert.Equal(new[] { "Thanks", "    Ann" }, lines.Select(o => o.text));
        Assert.Equal(FontStyles.Bold, lines[0].fontStyle);
        Assert.Equal(255, lines[0].textInfo.meshInfo[0].colors32[0].a);
        Assert.Contains("<b>Song</b>", notice);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void IntroComicOpensItsPagesAndPlaysItsTimeline()
    {
        TestGame.Boot();
        ComicBook book = Scene<ComicBook>(b => {
            b._pages = new Transform[] { Ui("Page 1", b.transform), Ui("Page 2", b.transform) };
            b._openDelay = 0.5f;
            b._openDuration = 0.5f;
            b._waitDelay = 0.25f;
            b._sfxDelay = 0.25f;
            // With _yPadding 0.01, page 1 is expected to end at y 0.01 and page 2 at y 0.02.
            b._yPadding = 0.01f;
        });
        ComicTimeline timeline = Scene<ComicTimeline>(t => {
            t._comicEvents = new List<ComicTimeline.ComicEvent> {
                new ComicTimeline.ComicEvent { _subtitle = "<loc>introMessage</loc>", _voiceClipName = "_sfxGameStart", _timestamp = 0.5f, _duration = 1f }
            };
            t._audioEvents = new List<ComicTimeline.ComicAudioEvent> { new ComicTimeline.ComicAudioEvent { _sfxClip = new AudioClip(1f), _timestamp = 0.25f } };
        });
        Host.StepSeconds(1f);

        AudioSource[] sources = timeline.GetComponents<AudioSource>();
        Assert.Equal(LocalizationController.LocalizeText("<loc>introMessage</loc>"), timeline._subtitles.text);
        // The timeline's third AudioSource is expected to hold the current localization's
        // game-start voice clip.
        Assert.Same(LocalizationController._currentLocalization._voiceSfx._sfxGameStart, sources[2].clip);
        Assert.True(sources[1].isPlaying && sources[2].isPlaying && book.GetComponents<AudioSource>().Last().isPlaying);
        // Music stops looping while the timeline plays and loops again once the timeline object is
        // destroyed.
        Assert.False(MusicController.GetAudioSource().loop);
        Host.StepSeconds(1.5f);
        Assert.Equal("", timeline._subtitlesShadow.text);
        Assert.Equal(new[] { 0.01f, 0.02f }, book._pages.Select(o => o.localPosition.y));
        Assert.Equal(80f, book._pages[1].localEulerAngles.x, 2);
        UnityEngine.Object.Destroy(timeline.gameObject);
        Host.Step();
        Assert.True(MusicController.GetAudioSource().loop);
    }

    [Fact]
    public void EndingUnlocksAntigravityAndReturnsToTheMainMenu()
    {
        TestGame.Boot();
        AudioSource sound = Scene<Ending>().GetComponent<AudioSource>();
        Host.Step(40);

        // The unlock is read back from the encrypted save file, not from memory, so the test shows
        // the ending wrote it to disk.
        Assert.True(SaveHelper.Load<GameData>(GameController._controller._gameDataPath, encrypt: true)._unlockedAntigravity);
        Tap(Confirm, 60);
        Assert.Equal("Main Menu", Host.SceneRequests.Last());
        Assert.True(sound.isPlaying);
    }

    [Fact]
    public void DemoAdsTakeTurnsUntilConfirmReturnsToTheMainMenu()
    {
        TestGame.Boot();
        DemoAdController ads = Scene<DemoAdController>(d => {
            d._demoAds = new[] {
                new DemoAdController.DemoAd { _image = new Sprite(), _title = "Worlds", _description = "Eleven worlds" },
                new DemoAdController.DemoAd { _image = new Sprite(), _title = "Modes", _description = "Eight modes" }
            };
            // With a 1 second show time, the first ad shows after 40 frames and the second is
            // expected half a second later.
            d._showDuration = 1f;
        });
        Host.Step(40);
        Assert.Equal("Worlds", ads._adTitle.text);
        Host.StepSeconds(0.5f);

        Assert.Equal("Modes", ads._adTitle.text);
        Assert.Same(ads._demoAds[1]._image, ads._adImage.sprite);
        // Exactly one child image whose name starts with "_adImageBorder" is expected.
        Assert.Single(ads.GetComponentsInChildren<Image>(), o => o.name.StartsWith("_adImageBorder"));
        Tap(Confirm, 60);
        Assert.Equal("Main Menu", Host.SceneRequests.Last());
    }
}
