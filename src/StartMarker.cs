/*
 * Runs one player's stage intro around this marker. The camera flies in on a full orbit, or a
 * short direct move for the quick intro. The shared HUD's stage title is typed and faded, and the
 * ready cue plays. Then the player is released at the marker and the marker squashes away. Setup
 * must run before PlayIntro, because the intro reads _camera, _player and the captured final
 * camera offset. Update feeds the skip state that the long intro, the typewriter and the
 * final-stage text animation read every frame.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;


public class StartMarker : MonoBehaviour
{
    public Vector3 InitPos { get; private set; }
    public Quaternion InitRot { get; private set; }
    public Vector3 InitScale { get; private set; }

    [Tooltip("Used for the regular intro")]
    public Vector3 _initCamOffset;
    [Tooltip("Used for the quick intro")]
    public Vector3 _closeInitCamOffset;
    public float _introDuration;
    public float _quickIntroDuration;
    [Tooltip("Factor the speed of the intro is multiplied with when skipping")]
    public float _speedUpFactor = 2f;
    public float _disappearDuration = .5f;
    public float _rotSpeed = -90f;
    public AudioClip[] _sfxTypewriter;
    public AudioClip _sfxCamera;
    public AudioClip _sfxCountdownReady;
    public AudioClip _sfxCountdownGo;

    private Player _player;
    private CameraController _camera;
    private Vector3 _finalCamOffset;
    private AudioSource _typewriterSource;
    private AudioSource _cameraSource;
    /// <summary>
    /// Starts above every threshold so the first intro in Shuffle with 9 or fewer lives announces.
    /// It persists across intros on this same marker, so each threshold is announced only once.
    /// </summary>
    private int _prevLives = 999;
    private bool _canSkipIntro;
    /// <summary>
    /// Recomputed every frame in Update, and only true while _canSkipIntro holds, so skipping can
    /// only speed up the part before the ready cue.
    /// </summary>
    private bool _skippingIntro;


    private void Awake()
    {
        _typewriterSource = gameObject.AddComponent<AudioSource>();
        _typewriterSource.playOnAwake = false;

        _cameraSource = gameObject.AddComponent<AudioSource>();
        _cameraSource.volume = .5f;
        _cameraSource.clip = _sfxCamera;
        _cameraSource.playOnAwake = false;
    }

    public void Setup(Player player, CameraController camera)
    {
        _player = player;
        _camera = camera;

        // Captured before any intro moves the camera; both intros end on this offset from the
        // marker.
        _finalCamOffset = _camera._offset;

        InitPos = transform.position;
        InitRot = transform.rotation;
        // DisappearRoutine scales from this value, so it must be recorded while the marker is
        // still at full size.
        InitScale = transform.localScale;
    }

    private void Update()
    {
        if (GameController._controller._gameIsPaused) return;

        transform.Rotate(new Vector3(0f, _rotSpeed, 0f) * Time.deltaTime);

        // Holding Confirm or Pause on any pad speeds the intro by _speedUpFactor, but only until
        // FinalizeIntro clears _canSkipIntro.
        _skippingIntro = (InputController.GetKey(InputKeyType.Confirm, PlayerIndex.Any) || InputController.GetKey(InputKeyType.Pause, PlayerIndex.Any)) && _canSkipIntro;

        (StageController._controller._hud._finalStageText as TextAniFinalStage)._aniSpeedFactor = _skippingIntro ? _speedUpFactor : 1f;

    }

    public void PlayIntro(bool shortIntro)
    {
        _canSkipIntro = true;

        _camera.ResetValues();

        if (!shortIntro)
        {
            StartCoroutine(PlayIntroRoutine());
            // The stage name is one shared HUD text, so only the marker of player index 0 starts
            // the typing coroutine; more than one coroutine would race on its
            // maxVisibleCharacters.
            if (PlayerIndexHelper.PlayerIndexToInt(_player._playerIndex) == 0)
            {
                StartCoroutine(TypeStageName());
            }
            _cameraSource.Play();
        }
        else
        {
            StartCoroutine(PlayQuickIntroRoutine());
        }

        HUD hud = StageController._controller._hud;

        PlayerHUD playerHUD = hud.GetPlayerHUD(_player._playerIndex);

        if (hud._stageCard != null)
        {
            hud._stageCard.gameObject.SetActive(false);
        }

        // These are hidden for the intro and shown again by EndIntro.
        playerHUD._misc.gameObject.SetActive(false);
        playerHUD.ActivateStatsBar(false);
    }

    private IEnumerator PlayIntroRoutine()
    {
        bool showedReadyText = false;

        float timer = 0;
        while (timer < _introDuration)
        {
            // Skipping scales elapsed time rather than jumping ahead, so the camera path stays
            // continuous.
            float factor = Time.deltaTime * (_skippingIntro ? _speedUpFactor : 1f);
            timer = Mathf.Min(timer + factor, _introDuration);

            float smoothedPercentage = MathHelper.SmoothLerpAmount(timer / _introDuration);

            _camera.transform.position = transform.position + Vector3.Lerp(_initCamOffset , _finalCamOffset, smoothedPercentage);

            // The orbit is applied after the position is set, so the camera makes one full turn
            // around the marker over the intro while the offset shrinks toward the final one.
            _camera.transform.RotateAround(transform.position, Vector3.up, 360 * smoothedPercentage);
            _camera.transform.LookAt(transform, Vector3.up);

            // The title fades in and out over the first (_introDuration - _quickIntroDuration)
            // seconds. With 5 and 2 that window is 3 s: the sine times 4 reaches 1 after about 8%
            // of it, stays clamped at 1, returns to 0 at 3 s, and stays clamped at 0 afterwards
            // because the sine goes negative.
            float textFactor = Mathf.Clamp01(Mathf.Sin(timer / (_introDuration - _quickIntroDuration) * Mathf.PI) * 4f);

            StageController._controller._hud._stageNumber.alpha = textFactor;
            StageController._controller._hud._stageName.alpha = textFactor;

            // The ready cue fires once, when exactly a quick intro's length remains, so both
            // intros spend the same time between ready and go; with 5 and 2 this is at 3 s.
            if (timer > (_introDuration - _quickIntroDuration) && !showedReadyText)
            {
                showedReadyText = true;
                FinalizeIntro();
            }

            yield return new WaitWhilePaused();
        }

        EndIntro();
    }

    private IEnumerator PlayQuickIntroRoutine()
    {
        // The quick intro gives the ready cue at once and then only moves the camera in from the
        // closer offset, with no orbit and no skip speed-up.
        FinalizeIntro();

        float timer = 0;
        while (timer < _quickIntroDuration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, _quickIntroDuration);

            float smoothedPercentage = MathHelper.SmoothLerpAmount(timer / _quickIntroDuration);

            _camera.transform.position = transform.position + Vector3.Lerp(_closeInitCamOffset, _finalCamOffset, smoothedPercentage);
            _camera.transform.LookAt(transform, Vector3.up);

            yield return new WaitWhilePaused();
        }

        EndIntro();
    }

    private void FinalizeIntro()
    {
        // From here on, skip input is ignored and Update reports no skipping.
        _canSkipIntro = false;

        // The skip menu is shown at most once per stage controller, and only when this run can
        // skip stages and the saved data allows the message.
        if (_player._runController._canSkipStage)
        {
            if (!StageController._controller._showedSkipMessage)
            {
                if (GameController._controller.GameData._showSkipMessage)
                {
                    StageController._controller._showedSkipMessage = true;
                    StageController._controller._hud._skipMenu.gameObject.SetActive(true);
                }
            }
        }

        TextAniBase readyText = StageController._controller._hud.GetPlayerHUD(_player._playerIndex)._readyText;

        readyText.gameObject.SetActive(true);
        readyText.AnimateText();

        AudioClip clip = VoiceController._controller.GetReadySound();
        bool lifeAnnouncement = false;

        // Intercept the ready sound with a life announcement
        if (GameController._controller._gameMode == GameMode.Shuffle)
        {
            ShuffleRunData shuffleRunData = GameController._controller.GameData._shuffleRunData;

            // Later checks overwrite the clip, so a drop from 12 lives to 3 in one step plays the
            // five-lives clip and leaves _prevLives at 4.
            if (shuffleRunData.Lives <= 9 && _prevLives > 9)
            {
                clip = VoiceController._controller.GetTenLivesLeftSound();
                _prevLives = 9;
                lifeAnnouncement = true;
            }

            if (shuffleRunData.Lives <= 4 && _prevLives > 4)
            {
                clip = VoiceController._controller.GetFiveLivesLeftSound();
                _prevLives = 4;
                lifeAnnouncement = true;
            }

            if (shuffleRunData.Lives <= 0 && _prevLives > 0)
            {
                clip = VoiceController._controller.GetOneLifeLeftSound();
                _prevLives = 0;
                lifeAnnouncement = true;
            }
        }

        // Life announcements are queued on the voice source, while the usual ready clip goes
        // through TryPlayClip.
        if (lifeAnnouncement)
        {
            StageController._controller._voiceAudioSource.EnqueueClip(clip);
        }
        else
        {
            StageController._controller._voiceAudioSource.TryPlayClip(clip, .25f);
        }


        StageController._controller._sfxAudioSource.ForcePlayClip(_sfxCountdownReady);

        // Split-screen modes switch split view on here if it is not on already.
        if (GameModeHelper.IsSplitScreenMode() && !CameraController.GetSplitScreen())
        {
            CameraController.SetSplitScreen(true, true);
        }
    }

    private void EndIntro()
    {
        HUD hud = StageController._controller._hud;

        PlayerHUD playerHud = hud.GetPlayerHUD(_player._playerIndex);

        if (hud._stageCard != null)
        {
            hud._stageCard.gameObject.SetActive(true);
        }

        playerHud.ActivateStatsBar(true);

        playerHud._goText.gameObject.SetActive(true);
        playerHud._goText.AnimateText();

        playerHud._misc.gameObject.SetActive(true);

        AudioClip clip = VoiceController._controller.GetGoSound();
        StageController._controller._voiceAudioSource.TryPlayClip(clip, .25f);

        StageController._controller._sfxAudioSource.ForcePlayClip(_sfxCountdownGo);

        // The run is flagged as started and the mode controller is told before the player object
        // is activated and placed on the marker.
        _player._runController._stageStarted = true;
        _player._runController._gameModeController.OnStageStarted();

        _player.gameObject.SetActive(true);
        _player.transform.position = transform.position;

        _camera.PrepareForGameplay();

        StartCoroutine(DisappearRoutine());
    }

    private IEnumerator TypeStageName()
    {
        TextMeshProUGUI stageName = StageController._controller._hud._stageName;

        // Characters are revealed through maxVisibleCharacters rather than by editing the text, so
        // the full string stays in place.
        int characters = stageName.text.Length;
        stageName.maxVisibleCharacters = 0;

        float progress = 0;
        // Typing waits about one second first, and skipping shortens that wait too.
        while (progress < 1f)
        {
            progress += Time.deltaTime * (_skippingIntro ? _speedUpFactor : 1f);            
            yield return new WaitWhilePaused();
        }

        progress = 0;

        float typeDelay = .1f;
        while (stageName.maxVisibleCharacters < characters)
        {
            progress += Time.deltaTime * (_skippingIntro ? _speedUpFactor : 1f);

            if (progress > typeDelay)
            {
                stageName.maxVisibleCharacters++;

                // Spaces are shown silently and keep the accumulated progress, so the next
                // character appears on the following frame.
                if (stageName.text[stageName.maxVisibleCharacters - 1] != ' ')
                {
                    _typewriterSource.clip = _sfxTypewriter.GetRandom();
                    _typewriterSource.Play();

                    progress -= typeDelay;
                }
            }

            yield return new WaitWhilePaused();
        }
    }



    private IEnumerator DisappearRoutine()
    {
        PlayerHUD playerHud = StageController._controller._hud.GetPlayerHUD(_player._playerIndex);

        // The HUD root's own CanvasGroup is removed so only its children fade; the shared stage
        // card is added when present.
        System.Collections.Generic.List<CanvasGroup> canvasGroups = playerHud.GetComponentsInChildren<CanvasGroup>().ToList();
        canvasGroups.Remove(playerHud.GetComponent<CanvasGroup>());

        if (StageController._controller._hud._stageCard != null)
        {
            canvasGroups.Add(StageController._controller._hud._stageCard.GetComponent<CanvasGroup>());
        }

        float timer = 0;
        while (timer < _disappearDuration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, _disappearDuration);

            float percentage = timer / _disappearDuration;

            // Only X shrinks, from the recorded scale to 0, so the marker flattens like a turning
            // card.
            transform.localScale = Vector3.Scale(InitScale, Vector3.Lerp(Vector3.one, new Vector3(0f, 1f, 1f), percentage));

            foreach (CanvasGroup group in canvasGroups)
            {
                // Alpha rises from 0 to 1, so the HUD parts hidden during the intro fade in while
                // the marker vanishes.
                group.alpha = percentage;
            }

            yield return new WaitWhilePaused();
        }
    }
}
