/*
 * Runs the title screen. Start sets up the version label, a rare alternate character image, music
 * and two AudioSources, then waits for the logo intro. It then starts the logo's idle loop, brings
 * the character on, may play a voice line and finally enables the press-start state. Until that
 * point Update only lets a held Confirm or Pause triple the game speed. After it, the first press
 * reveals a two-item menu, and a second press either starts a fade with "Main Menu" or quits.
 * AnimateUI eases the item margins and the marker toward the selection every frame.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    public GameLogo _gameLogo;
    public TextMeshProUGUI _pressStart;
    public RectTransform _menu;
    public RectTransform _marker;
    public TextMeshProUGUI _version;
    public CocoAnimation _coco;
    public float _textAniSpeed;

    [Header("Resources")]
    public AudioClip _music;
    public MenuSfx _menuSfx;
    public Sprite _altImage;

    /// <summary>
    /// The alpha ramps from 0 to 1 first, and only then does the timer advance to drive the sine
    /// pulse.
    /// </summary>
    private float _pressStartAlpha;
    private float _pressStartAlphaTimer;

    /// <summary>
    /// Set at the end of Start; until then Update ignores menu input.
    /// </summary>
    private bool _showPressStart;
    private bool _pressedStart;
    private bool _confirmedMenu;

    private AudioSource _audioSource;
    private AudioSource _voiceSource;

    private int _selectionIndex;
    /// <summary>
    /// Half of the menu's height, which treats the menu as exactly two items.
    /// </summary>
    private float _menuItemHeight;

    private float _markerY;
    private float _markerTimer;

    #region Main Methods

    private IEnumerator Start()
    {
        _pressStart.alpha = 0f;
        if (DemoController.Enabled)
        {
            Destroy(_version.gameObject);
        }
        else
        {
            _version.text = LocalizationController.LocalizeText("<loc>version</loc> ") + Application.version;
        }

        bool showAlt = false;
        if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
        {
            // Needs both a 10% roll (Random.value > 0.9) and the sunflower message having been
            // shown before; showAlt also picks the voice clip later.
            if (Random.value > 0.9f && GameController._controller.GameData._showedSunflowerMessage)
            {
                // Chance to show alt image if bundle is loaded
                showAlt = true;
                _coco.SetImage(_altImage);
            }
        }

        AudioSource source = MusicController.GetAudioSource();
        source.clip = _music;
        source.Play();

        MusicController.SetVolume(1f);

        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.playOnAwake = false;

        _voiceSource = gameObject.AddComponent<AudioSource>();
        _voiceSource.playOnAwake = false;

        _coco.MoveOffscreen(true);

        _pressStart.text = LocalizationController.LocalizeText("<loc>pressStart</loc>");

        // The coroutine runs on the logo's own MonoBehaviour, and Start resumes only when the
        // whole intro has finished.
        yield return _gameLogo.StartCoroutine(_gameLogo.IntroAnimationRoutine());

        _gameLogo.StartCoroutine(_gameLogo.IdleAnimationRoutine());

        _coco.MoveOnscreen(false);

        yield return new WaitForSeconds(0.5f);

        // Play voice line if enabled
        if (GameController._controller.GameSettings._audioVisualSettings._playVoices)
        {
            // This is the base clip; when the bundle is loaded it is replaced by a deluxe clip, or
            // by the alternate one if showAlt was rolled.
            _voiceSource.clip = LocalizationController._currentLocalization._voiceSfx._sfxTitleScreen;

            if (AssetBundleHelper._helper.IsBundleLoaded("dlc/sunflower"))
            {
                if (showAlt)
                {
                    _voiceSource.clip = LocalizationController._currentLocalization._voiceSfx._sfxTitleScreenDeluxeAlt;
                }
                else
                {
                    _voiceSource.clip = LocalizationController._currentLocalization._voiceSfx._sfxTitleScreenDeluxe;
                }
            }

            _voiceSource.Play(); 
        }

        _showPressStart = true;

        _menuItemHeight = _menu.sizeDelta.y / 2f;
        // Puts the marker at the centre of the first item; e.g. a menu 120 tall gives 60 per item
        // and a marker y of -30.
        _markerY = -_menuItemHeight / 2f;

        MainMenu._clearCache = true;
    }

    private void Update()
    {
        if (!_showPressStart)
        {
            if (InputController.GetKey(InputKeyType.Confirm, PlayerIndex.Any) ||
                InputController.GetKey(InputKeyType.Pause, PlayerIndex.Any))
            {
                // Holding a key speeds up WaitForSeconds and Time.deltaTime-driven steps, which
                // fast-forwards the intro; presses here never count as pressing start.
                Time.timeScale = 3f;
            }
            else
            {
                Time.timeScale = 1f;
            }

            return;
        }
        else
        {
            // Resets every frame after the intro so the speed-up never persists.
            Time.timeScale = 1f;
        }

        HandleInputs();

        AnimateUI();
    }

    #endregion

    #region Main Methods

    private void HandleInputs()
    {
        if (_pressedStart && !_confirmedMenu)
        {
            // Y pressed with true selects index 0 and with false index 1; the select sound plays
            // only when the index actually changes.
            if (InputController.GetAxisPressed(InputAxisType.Y, true, PlayerIndex.Any))
            {
                if (_selectionIndex != 0)
                {
                    _selectionIndex = 0;

                    _audioSource.clip = _menuSfx._sfxSelect;
                    _audioSource.Play();
                }
            }

            if (InputController.GetAxisPressed(InputAxisType.Y, false, PlayerIndex.Any))
            {
                if (_selectionIndex != 1)
                {
                    _selectionIndex = 1;

                    _audioSource.clip = _menuSfx._sfxSelect;
                    _audioSource.Play();
                }
            }
        }

        if (InputController.GetKeyPressed(InputKeyType.Confirm, PlayerIndex.Any) ||
            InputController.GetKeyPressed(InputKeyType.Pause, PlayerIndex.Any))
        {
            // Only the first press opens the menu; the else branch keeps that same press from also
            // confirming an item.
            if (!_pressedStart)
            {
                _pressedStart = true;

                Vector2 pressStartPos = _pressStart.rectTransform.anchoredPosition;
                _pressStart.rectTransform.DOAnchorPos(pressStartPos + Vector2.left * 50f, 0.5f);
                _pressStart.DOFade(0f, 0.5f);

                // Pushed 50 to the right and then tweened back, so the menu slides in from the
                // right while its CanvasGroup fades in.
                _menu.anchoredPosition += Vector2.right * 50f;
                Vector2 menuPos = _menu.anchoredPosition;
                _menu.DOAnchorPos(menuPos + Vector2.left * 50f, 0.5f);
                _menu.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

                _audioSource.clip = _menuSfx._sfxConfirm;
                _audioSource.Play();
            }
            else
            {
                if (!_confirmedMenu)
                {
                    // Locks all further selection and confirmation, so repeated presses can't fire
                    // the fade or quit twice.
                    _confirmedMenu = true;

                    switch (_selectionIndex)
                    {
                        case 0:
                            FadeController._controller.FadeOut("Main Menu");

                            // Play sfx
                            _audioSource.clip = _menuSfx._sfxConfirm;
                            _audioSource.Play();

                            break;

                        case 1:
                            Application.Quit();

                            break;
                    }
                }
            }
        }
    }

    private void AnimateUI()
    {
        // Skips the last child. Each item's left margin eases toward 150 when selected and 130
        // otherwise, by a 5 * deltaTime fraction per frame.
        for (int i = 0; i < _menu.transform.childCount - 1; i++)
        {
            RectTransform itemRect = _menu.transform.GetChild(i).GetComponent<RectTransform>();

            float margin = Mathf.Lerp(itemRect.offsetMin.x, _selectionIndex == i ? 150f : 130f, 5f * Time.deltaTime);
            itemRect.offsetMin = new Vector2(margin, itemRect.offsetMin.y);
        }

        if (!_pressedStart)
        {
            if (_pressStartAlpha < 1f)
            {
                _pressStartAlpha += Time.deltaTime * _textAniSpeed;
            }
            else
            {
                _pressStartAlphaTimer += Time.deltaTime * Mathf.PI * 2f * _textAniSpeed;
            }

            // The prompt pulses between 0.5 and 1 of its ramped alpha, one cycle per
            // 1/_textAniSpeed seconds; during the ramp the timer is 0, so the factor holds at
            // 0.75.
            _pressStart.alpha = _pressStartAlpha * (0.75f + Mathf.Sin(_pressStartAlphaTimer) * 0.25f);
        }
        else
        {
            _markerTimer += Time.deltaTime * Mathf.PI * 2f;
            // The target is the centre of the selected item; with items 60 tall, index 0 gives -30
            // and index 1 gives -90. The marker also sways ±10 on x once per second.
            _markerY = Mathf.Lerp(_markerY, -_menuItemHeight / 2f - _menuItemHeight * _selectionIndex, 5f * Time.deltaTime);
            _marker.anchoredPosition = new Vector2(Mathf.Sin(_markerTimer) * 10f, _markerY);
        }
    }

    #endregion
}
