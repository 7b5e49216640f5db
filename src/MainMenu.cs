/*
 * Single scene menu controller that moves between the rotating submenus. Awake chooses the root
 * ring and initializes every child submenu. It then queues one-time intro, unlock and DLC messages
 * and restores the submenu and selections cached in static fields, which outlive a scene reload.
 * Update passes input to the current submenu only once the scene is ready and no transition,
 * rotation or overlay is active. SetSubmenu runs a coroutine that slides the old ring out and the
 * new one in, rebuilds the info boxes at the midpoint, and records the new submenu index for the
 * next restore.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Static instance assigned first in Awake. Submenus reach the menu through it, and
    /// MainMenuSubmenu.CreateIcons reads the circle radius from it during Initialize.
    /// </summary>
    public static MainMenu _menu;

    [Header("Settings")]
    public float _shiftAniDuration = 0.5f;
    public float _shiftOffsetFac = 2.0f;
    public float _iconCircleRadius;
    public AudioClip _menuMusic;
    public MenuSfx _menuSfx;

    /// <summary>
    /// False during a transition, while no submenu is shown, and after leaving for the title
    /// screen. Update ignores input while it is false.
    /// </summary>
    private bool _canSelect = true;

    [Header("2D Elements")]
    public RectTransform _boxes;
    public TextMeshProUGUI _title;
    public TextMeshProUGUI _content;
    public RectTransform _contentMedals;
    public RectTransform _platinumIcon;
    public TextMeshProUGUI _platinumCount;
    public TextMeshProUGUI _goldCount;
    public TextMeshProUGUI _silverCount;
    public TextMeshProUGUI _bronzeCount;
    public Image _modeIcon;
    public TextMeshProUGUI _modeName;
    public StageSelectMenu _stageSelectMenu;
    public FileExistsMenu _fileExistsMenu;
    public ShuffleMenu _shuffleMenu;
    public MessageMenu _messageMenu;
    public WorldMenu _worldMenu;
    public KeyConfigMenu _keyConfigMenu;
    public CameraSettingsMenu _cameraSettingsMenu;
    public VisualSettingsMenu _visualSettingsMenu;
    public AudioSettingsMenu _audioSettingsMenu;
    public SwitchSettingsMenu _switchSettingsMenu;
    public LanguageMenu _languageMenu;
    public SkinsMenu _skinsMenu;
    public PaletteMenu _paletteMenu;
    public DeleteFileMenu _deleteFileMenu;
    public LeaderboardsMenu _leaderboardsMenu;
    public AchievementsMenu _achievementsMenu;
    public ImageGallery _imageGallery;

    [Header("3D Elements")]
    public MainMenuSubmenu _gameModeSubmenu;
    public MainMenuSubmenu _stageSetSubmenu;
    public MainMenuSubmenu _medalModeSideSubmenu;
    public MainMenuSubmenu _cocoWorldSubmenu;
    public MainMenuSubmenu _chrissyWorldSubmenu;
    public MainMenuSubmenu _optionsSubmenu;
    public MainMenuSubmenu _demoSubmenu;

    [Header("Resources")]
    public Material _shuffleBox;
    [HideInInspector]
    public AudioSource _audioSource;
    [HideInInspector]
    public AudioSource _voiceSource;

    /// <summary>
    /// Current submenu, or null while an overlay menu or message has replaced the ring. It changes
    /// only at the end of SetSubmenuRoutine.
    /// </summary>
    private MainMenuSubmenu _submenu;

    /// <summary>
    /// True for the whole of SetSubmenuRoutine. Update passes it to every Menu as its locked state.
    /// </summary>
    private bool _transitioning;

    private Vector2 _modeIconInitPos;

    private Menu[] _menus;
    private MainMenuSubmenu[] _submenus;

    /// <summary>
    /// Position in _submenus of the submenu to restore on the next load. -1 means nothing is
    /// cached, and Awake treats 0 as the game mode ring.
    /// </summary>
    public static int _cachedSubmenuIndex = -1;
    /// <summary>
    /// One selection per submenu, in the order of _submenus, with -1 for none. Select and Confirm
    /// fill it and Cancel clears it.
    /// </summary>
    public static int[] _cachedSelectionIndices;
    /// <summary>
    /// Read once by the next Awake, which clears the cache and resets this flag.
    /// </summary>
    public static bool _clearCache;
    /// <summary>
    /// Static, so the DLC failure message shows at most once while the application runs, however
    /// often the menu scene loads.
    /// </summary>
    private static bool _shownDlcMessage;

    /// <summary>
    /// Set by Start after 0.25 s of real time. Until then Update ignores all input.
    /// </summary>
    private bool _ready;

    private void Awake()
    {
        _menu = this;

        // The demo build roots at the demo ring, every other build at the game mode ring.
        _submenu = DemoController.Enabled ? _demoSubmenu : _gameModeSubmenu;
        _submenu.gameObject.SetActive(true);
        _submenu.UpdateMenuBoxes();

        _submenu.OnLoaded();

        _modeIconInitPos = _modeIcon.rectTransform.anchoredPosition;

        // Passing true also collects inactive children, so rings that are currently hidden get
        // initialized and cached as well.
        _menus = GetComponentsInChildren<Menu>(true);
        _submenus = GetComponentsInChildren<MainMenuSubmenu>(true);
        for (int i = 0; i < _submenus.Length; i++)
            _submenus[i].Initialize();

        // Allocated once, sized to the submenu count of the first menu load, then kept across
        // reloads.
        if (_cachedSelectionIndices == null)
        {
            _cachedSelectionIndices = new int[_submenus.Length];
            for (int i = 0; i < _submenus.Length; i++)
                _cachedSelectionIndices[i] = -1;
        }

        if (_clearCache)
        {
            ClearCache();
            _clearCache = false;
        }

        // Save data must exist before the message flags below are read.
        GameController.CreateOrLoadData();

        // The flag is saved before the message is shown, so the intro appears only once per save.
        if (!GameController._controller.GameData._showedIntroMessage)
        {
            GameController._controller.GameData._showedIntroMessage = true;
            GameController.SaveGameData();
            var introMessage = "<loc>introMessage</loc>";
            if (DemoController.Enabled)
            {
                introMessage = "Hi, I'm Coco!\n\n" +
                    "Welcome to the Paperball Demo!\n\n" +
                    "Here you can get a taste of 10 of the over 150 stages featured in the full game!\n\n" +
                    "Have fun!";
            }
            _messageMenu.AppendMessage(LocalizationController.LocalizeText(introMessage), "- Coco");
        }

        if (!GameController._controller.GameData._showedSunflowerMessage && AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
        {
            GameController._controller.GameData._showedSunflowerMessage = true;
            GameController.SaveGameData();
            _messageMenu.AppendMessage(LocalizationController.LocalizeText("<loc>sunflowerMessage</loc>"), "- Chrissy");
        }

        // Set i unlocks once set i-1 is cleared. The break allows one unlock per load. For
        // example, with sets 0 and 1 cleared and only set 0 unlocked, this load unlocks set 1 and
        // the next load unlocks set 2.
        for (int i = 1; i < GameController.DIFFICULTY_COUNT; i++)
        {
            if (GameController._controller.GameData._clearedStageSet[i - 1] && !GameController._controller.GameData._unlockedStageSet[i])
            {
                var difficulty = StageHelper._helper._stageSetGroups[i]._stageSet._difficulty;
                _messageMenu.AppendMessage(
                    LocalizationController.LocalizeText("<loc>menus.levelUnlockedMenu.title</loc>"),
                    LocalizationController.LocalizeText("<loc>menus.levelUnlockedMenu.message1</loc>" +
                        "<color=#" + ColorUtility.ToHtmlStringRGB(difficulty._color) + ">" + difficulty._name + "</color>" +
                        "<loc>menus.levelUnlockedMenu.message2</loc>"),
                    LocalizationController.LocalizeText("<loc>menus.levelUnlockedMenu.ok</loc>"));
                GameController._controller.GameData._unlockedStageSet[i] = true;

                // Unlocking set 3 or higher also turns on platinum times, with its own message
                // shown only once.
                if (i >= 3 && !GameController._controller.GameData._showPlatinumTimes)
                {
                    _messageMenu.AppendMessage(
                        LocalizationController.LocalizeText("<loc>menus.platinumUnlockedMenu.title</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.platinumUnlockedMenu.message</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.platinumUnlockedMenu.ok</loc>"));
                    GameController._controller.GameData._showPlatinumTimes = true;
                }

                GameController.SaveGameData();

                break;
            }
        }

        if (!_shownDlcMessage)
        {
            _shownDlcMessage = true;
            var failedBundles = AssetBundleHelper._helper.GetFailedBundleInfo();

            if (failedBundles.Count > 0)
            {
                // Any failure other than UpdateRequired gives the generic failure message. The
                // update message appears only when every failed bundle needs an update.
                if (failedBundles.Any(o => o._failReason != AssetBundleFailReason.UpdateRequired))
                {
                    _messageMenu.AppendMessage(
                        LocalizationController.LocalizeText("<loc>menus.dlcFailedMenu.title</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.dlcFailedMenu.message</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.dlcFailedMenu.ok</loc>"));
                }
                else
                {
                    _messageMenu.AppendMessage(
                        LocalizationController.LocalizeText("<loc>menus.dlcUpdateRequiredMenu.title</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.dlcUpdateRequiredMenu.message</loc>"),
                        LocalizationController.LocalizeText("<loc>menus.dlcUpdateRequiredMenu.ok</loc>"));
                }
            }
        }

        // Queued messages take the place of the ring. SetSubmenu(null) slides it out and blocks
        // ring input.
        if (_messageMenu.MessageCount > 0)
        {
            _messageMenu.gameObject.SetActive(true);
            SetSubmenu(null);
        }

        // Restore step: every cached selection is applied instantly with the ring rotated to it,
        // then the cached submenu is shown without animation. It is skipped when messages already
        // cleared _canSelect.
        if (_canSelect && _cachedSubmenuIndex != -1)
        {
            for (int i = 0; i < _submenus.Length; i++)
            {
                if (_cachedSelectionIndices[i] != -1)
                    _submenus[i].Select(_cachedSelectionIndices[i], true, true);
            }

            // ClearCache sets the index to 0, so after a cleared cache only the root ring's boxes
            // are refreshed.
            if (_cachedSubmenuIndex != 0)
            {
                SetSubmenu(_submenus[_cachedSubmenuIndex], true);
                ShowModeIcon(true, true);
            }
            else
                _gameModeSubmenu.UpdateMenuBoxes();

            // Practice and Speedrun re-confirm the restored submenu to continue straight into the
            // next step; the game mode submenu of a cleared cache is not confirmed.
            if (_cachedSubmenuIndex != 0 && (GameController._controller._gameMode == GameMode.Practice
                || GameController._controller._gameMode == GameMode.Speedrun))
            {
                _submenu.Confirm();
            }
        }

        // Menu music restarts from the beginning at full volume on every load of this menu.
        var musicSource = MusicController.GetAudioSource();
        musicSource.clip = _menuMusic;
        musicSource.Play();
        MusicController.SetVolume(1f);

        // Both sources are added to the menu object itself with playOnAwake off, so they stay
        // silent until a clip is played on them.
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.playOnAwake = false;

        _voiceSource = gameObject.AddComponent<AudioSource>();
        _voiceSource.playOnAwake = false;

        // => display moon world background if true
        bool showMoonWorld = GameController._controller.GameData._stageMedals.Take(GameController.REGULAR_STAGE_COUNT).All(o => o >= Medal.Platinum);

        // Take limits the check to the first REGULAR_STAGE_COUNT medals. The chosen world supplies
        // the skybox, and its decoration prefabs are instantiated without a parent.
        var world = showMoonWorld
            ? GameController._controller.MoonAssets
            : GameController._controller.AlpineAssets;
        RenderSettings.skybox = world._sky;
        foreach (var decoration in world._decorations)
            Instantiate(decoration);

        // Turns off the first child AudioSource when the moon world is shown; the menu's own
        // sources added above are not children.
        if (showMoonWorld)
            GetComponentsInChildren<AudioSource>().First(o => o.gameObject != gameObject).enabled = false;
    }

    private IEnumerator Start()
    {
        // Realtime wait, so it still ends when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.25f);

        _ready = true;
    }

    private void Update()
    {
        // Every menu, active or not, gets the transition lock each frame.
        foreach (var menu in _menus)
            menu.SetLockedState(_transitioning);

        // _selecting is true while a ring rotation animates, so a new cycle cannot start until the
        // previous step finishes.
        if (_canSelect && _submenu != null && !_submenu._selecting && _ready)
        {
            if (InputController.GetAxisHeld(InputAxisType.X, true, PlayerIndex.Any))
            {
                _audioSource.clip = _menuSfx._sfxSelect;
                _audioSource.Play();
                _submenu.CycleRight();
            }

            if (InputController.GetAxisHeld(InputAxisType.X, false, PlayerIndex.Any))
            {
                _audioSource.clip = _menuSfx._sfxSelect;
                _audioSource.Play();
                _submenu.CycleLeft();
            }

            // Pause confirms the same way as Confirm. Cancel is checked only if neither key was
            // pressed.
            if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) || InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any))
            {
                _audioSource.clip = _menuSfx._sfxConfirm;
                _audioSource.Play();
                _submenu.Confirm();
            }
            else if (InputController.GetKeyPressed(InputKeyType.Cancel, PlayerIndex.Any))
            {
                // Inside nested rings, Cancel goes to the submenu. At the game mode or demo root
                // it fades to the title screen unless a fade is already running, and clearing
                // _canSelect blocks all later input.
                if (_submenu != _gameModeSubmenu && _submenu != _demoSubmenu)
                {
                    _audioSource.clip = _menuSfx._sfxCancel;
                    _audioSource.Play();
                    _submenu.Cancel();
                }
                else if (!FadeController._controller.Fading)
                {
                    _audioSource.clip = _menuSfx._sfxCancel;
                    _audioSource.Play();
                    _canSelect = false;
                    FadeController._controller.FadeOut("Title Screen");
                }
            }
        }
    }

    public void SetSubmenu(MainMenuSubmenu newSubmenu, bool instant = false)
    {
        // Asking for the current submenu does nothing, and so does asking for null while none is
        // shown.
        if (_submenu == newSubmenu)
            return;

        StartCoroutine(SetSubmenuRoutine(newSubmenu, instant));
    }

    private IEnumerator SetSubmenuRoutine(MainMenuSubmenu newSubmenu, bool instant)
    {
        var oldSubmenu = _submenu;
        var shiftAniDuration = instant ? 0 : _shiftAniDuration;

        _canSelect = false;
        _transitioning = true;

        // The shift is vertical and equals _shiftOffsetFac times the canvas height. For example, a
        // height of 1080 with factor 2 gives 2160.
        var mainCanvas = GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
        var shift = Vector2.up * _shiftOffsetFac * mainCanvas.sizeDelta.y;
        if (oldSubmenu != null && newSubmenu != null)
        {
            // Going to a later sibling, the new ring starts above (+shift) and the old one leaves
            // downward (-shift). To or from null, the ring always moves on the lower side.
            var direction = newSubmenu.transform.GetSiblingIndex() > _submenu.transform.GetSiblingIndex() ? 1 : -1;
            shift *= direction;
        }
        else
            shift *= oldSubmenu == null ? -1 : 1;

        if (oldSubmenu != null)
        {
            oldSubmenu.GetComponent<RectTransform>().DOAnchorPos(-shift, shiftAniDuration);
            // The info box closes in the first half, gets new text at the midpoint, and opens
            // again in the second half.
            _boxes.DOScaleX(0f, shiftAniDuration / 2);
        }

        if (newSubmenu != null)
        {
            newSubmenu.gameObject.SetActive(true);

            var newRect = newSubmenu.GetComponent<RectTransform>();
            newRect.anchoredPosition = shift;
            newRect.DOAnchorPos(Vector2.zero, shiftAniDuration);
        }

        // With instant, every duration is 0 and both waits are skipped, so the whole switch
        // finishes in the calling frame.
        if (!instant)
            yield return new WaitForSeconds(shiftAniDuration / 2);
        // The medal panel is hidden on every switch, before the new submenu fills the boxes.
        _menu._contentMedals.gameObject.SetActive(false);
        if (newSubmenu != null)
        {
            newSubmenu.UpdateMenuBoxes();
            _boxes.DOScaleX(1f, shiftAniDuration / 2);
        }

        if (!instant)
            yield return new WaitForSeconds(shiftAniDuration / 2);

        // The old ring is deactivated only after its slide-out has had time to finish.
        if (oldSubmenu != null)
            oldSubmenu.gameObject.SetActive(false);

        // Input comes back only when a submenu arrives. After a switch to null, _canSelect stays
        // false until a later non-null SetSubmenu.
        if (newSubmenu != null)
        {
            _canSelect = true;
            _cachedSubmenuIndex = Array.IndexOf(_submenus, newSubmenu);
        }

        _transitioning = false;

        // The new submenu becomes current, and gets OnLoaded, only after the animation and the
        // locks are done.
        _submenu = newSubmenu;

        if (newSubmenu != null)
        {
            newSubmenu.OnLoaded();
        }
    }

    public int GetSubmenuIndex(MainMenuSubmenu mainMenuSubmenu)
    {
        // Returns -1 for a submenu that is not a child of this menu.
        return Array.IndexOf(_submenus, mainMenuSubmenu);
    }

    public void ShowModeIcon(bool show, bool instant = false)
    {
        var aniDuration = instant ? 0f : 0.5f;

        // The GameMode value is used directly as an index into the root ring's option list.
        var selectedMode = (int)GameController._controller._gameMode;
        _modeIcon.sprite = _gameModeSubmenu._options[selectedMode]._sprite;
        _modeName.text = LocalizationController.LocalizeText(_gameModeSubmenu._options[selectedMode]._title);

        // Showing moves the icon to x = 0 and keeps its starting y. Hiding returns it to where it
        // started.
        var targetPos = show ? new Vector2(0, _modeIconInitPos.y) : _modeIconInitPos;
        _modeIcon.rectTransform.DOAnchorPos(targetPos, aniDuration);
    }

    public void ClearCache()
    {
        // 0 rather than -1, so the next Awake still runs the restore step but with every selection
        // reset, which leaves just the root ring.
        _cachedSubmenuIndex = 0;
        if (_cachedSelectionIndices != null)
        {
            for (int i = 0; i < _cachedSelectionIndices.Length; i++)
                _cachedSelectionIndices[i] = -1;
        }
    }

    public bool IsTransitioning()
    { 
        return _transitioning; 
    }
}
