/*
 * Runs a countdown mode. Time left drains only while the game is unpaused and the player can move.
 * Clearing a stage adds back time saved against the medal times, and reaching zero ends the run on
 * the results scene. The HUD timer flashes red as time runs short, and voice callouts play when
 * crossing 2 minutes, 1 minute and 30 seconds.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class TimedModeController : DefaultModeController
{
    private Vector3 _timeSavedTextInitPos;

    protected override void Start()
    {
        base.Start();

        _timeSavedTextInitPos = _playerHud._timeInfoText.transform.position;
    }

    protected override void Update()
    {
        base.Update();

        if (GameController._controller._gameIsPaused)
        {
            return;
        }

        var runData = (TimedRunData)_runData;

        // Kept so each callout fires only on the frame the time crosses its threshold.
        var previousTimeLeft = runData.TimeLeft;

        var player = Player.GetPlayer(PlayerIndex.Any);
        if (player.gameObject.activeSelf && player._canMove && runData.TimeLeft > 0.0f)
        {
            runData.TimeLeft -= Time.deltaTime;
            if (runData.TimeLeft <= 0.0f)
            {
                runData.TimeLeft = 0.0f;
                StartCoroutine(TimeOver());
            }
        }

        _playerHud._specialText.text = StringHelper.FormatTime(runData.TimeLeft);
        // PingPong of min(20, time) with length 0.5: at 20 s or more the value is fixed at
        // PingPong(20, 0.5) = 0, so the text stays white; below that it pulses between white and
        // red.
        _playerHud._specialText.color = Color.Lerp(Color.white, Color.red, Mathf.PingPong(Mathf.Min(20.0f, runData.TimeLeft), 0.5f));

        if (runData.TimeLeft < 120.0f && previousTimeLeft >= 120.0f)
        {
            var sound = VoiceController._controller.GetTwoMinutesSound();
            StageController._controller._voiceAudioSource.EnqueueClip(sound);
        }

        if (runData.TimeLeft < 60.0f && previousTimeLeft >= 60.0f)
        {
            var sound = VoiceController._controller.GetOneMinuteSound();
            StageController._controller._voiceAudioSource.EnqueueClip(sound);
        }

        if (runData.TimeLeft < 30.0f && previousTimeLeft >= 30.0f)
        {
            var sound = VoiceController._controller.GetThirtySecondsSound();
            StageController._controller._voiceAudioSource.EnqueueClip(sound);
        }
    }

    public override void OnStageCleared(bool skipped)
    {
        base.OnStageCleared(skipped);

        if (!skipped)
        {
            var bronzeTime = StageController._controller._stageTimes._bronzeTime;
            var platinumTime = StageController._controller._stageTimes._platinumTime;
            // Time saved is bronze + platinum − stage time, clamped to 0..bronze. Example: bronze
            // 60, platinum 30 and a stage time of 50 give 40 s added.
            var timeSaved = Mathf.Clamp(bronzeTime + platinumTime - Player.GetPlayer(PlayerIndex)._runController._stageTime, 0.0f, bronzeTime);

            StartCoroutine(ShowTimeSavedRoutine(timeSaved));
        }
    }

    private IEnumerator ShowTimeSavedRoutine(float time)
    {
        _playerHud._timeInfoText.gameObject.SetActive(true);

        _playerHud._timeInfoText.text = "<color=#33ff00>+" + StringHelper.FormatTime(time) + "</color>";
        _playerHud._timeInfoText.transform.position = _timeSavedTextInitPos;
        _playerHud._timeInfoText.transform.localScale = Vector3.one;

        var alpha = 0.0f;
        var duration = 2.5f;

        var timer = 0.0f;
        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, duration);

            // Alpha rises to 0.5 over the first 1.25 s, then the text blinks between that floor
            // and 1 for the rest of the 2.5 s.
            alpha = Mathf.Min(timer / duration, 0.5f);

            _playerHud._timeInfoText.alpha = alpha + Mathf.PingPong(timer * 2.0f, 1.0f) * (1.0f - alpha);

            yield return null;
        }

        _playerHud._timeInfoText.transform.DOMove(_playerHud._specialText.transform.position, 0.5f, false);
        _playerHud._timeInfoText.transform.DOScale(0.5f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        _playerHud._specialIcon.rectTransform.DOPunchAnchorPos(Vector3.up * 20.0f, 0.5f);

        var runData = (TimedRunData)_runData;

        // Time is added only after the text has flown to the timer, about 3 s after the clear.
        runData.TimeLeft += time;

        _playerHud._timeInfoText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits on WaitForPlayer before calling TimeOver, then holds for the time-over text's duration
    /// before fading to the results scene.
    /// </summary>
    private IEnumerator TimeOver()
    {
        yield return new WaitForPlayer(PlayerIndex.Any);

        Player.GetPlayer(PlayerIndex.Any).TimeOver();

        yield return new WaitForSeconds(_playerHud._timeOverText._duration);

        FadeController._controller.FadeOut("Results");
    }
}
