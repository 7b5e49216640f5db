/*
 * Renders one row of the highscore table from a single run record, then can make that row's
 * background pulse. SetFromRunData sets the shared fields first: the encore tag, the stage number
 * or clear flag, and the skip icon. It then branches on the record's runtime type to set the time
 * field, or for shuffle runs the star, stage and lives fields. Medal counts are set last for every
 * record type. Pulsate starts an endless coroutine that works on the background Image cached in
 * Awake, so Awake must have run before Pulsate is called.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreEntry : MonoBehaviour
{
    [Header("UI Elements")]
    public TextMeshProUGUI _number;
    public TextMeshProUGUI _encoreText;
    public Image _clearFlag;
    public TextMeshProUGUI _stageNumber;

    public Image _timeIcon;
    public TextMeshProUGUI _time;

    public Image _deathIcon;
    public TextMeshProUGUI _deathCount;

    public TextMeshProUGUI _goldCount;
    public TextMeshProUGUI _silverCount;
    public TextMeshProUGUI _bronzeCount;

    public Image _starIcon;
    public TextMeshProUGUI _starCount;

    public Image _stagesClearedIcon;
    public TextMeshProUGUI _stagesClearedCount;

    public Image _skipIcon;

    [Header("Settings")]
    public float _pulsateSpeed = 1;
    /// <summary>
    /// Image on this same GameObject, cached in Awake; PulsateRoutine changes only its alpha and
    /// keeps its RGB.
    /// </summary>
    Image _background;
    /// <summary>
    /// Phase accumulator for the pulse; it only grows, and PingPong folds it back into range.
    /// </summary>
    float _alpha;

    void Awake()
    {
        _background = GetComponent<Image>();
    }

    public void SetFromRunData(IRunData runData)
    {
        // Shuffle mode has no stage set, so red replaces the difficulty colour there; both the
        // encore tag and the stage number use this colour.
        var difficultyColor = GameController._controller._gameMode == GameMode.Shuffle ? Color.red : GameController._controller._stageSetGroup._stageSet._difficulty._color;

        // The rich-text colour tag needs the hex RGB without alpha, which ToHtmlStringRGB returns.
        _encoreText.text = runData.Encore ? "<color=#" + ColorUtility.ToHtmlStringRGB(difficultyColor) + ">En</color>" : string.Empty;

        if (GameController._controller._gameMode != GameMode.Shuffle)
        {
            if (runData.Cleared)
            {
                _clearFlag.enabled = true;
                // A cleared run shows the flag in place of the number; the number's text is still
                // written below but stays hidden.
                _stageNumber.enabled = false;
            }

            // StageIndex is zero-based. For example, index 4 becomes 5 and is shown as "05"
            // through the D2 format.
            var stageNumber = runData.StageIndex + 1;
            _stageNumber.text = "<color=#" + ColorUtility.ToHtmlStringRGB(difficultyColor) + ">" + stageNumber.ToString("D2") + "</color>";
        }
        else
        {
            _stageNumber.enabled = false;
        }

        if (runData.Skipped)
        {
            _skipIcon.enabled = true;
        }

        if (runData is DefaultRunData defaultRunData)
        {
            _timeIcon.sprite = GetComponentInParent<Results>()._clockIcon;
            _timeIcon.SetNativeSize();
            var ts = TimeSpan.FromSeconds(defaultRunData.Time);
            // Formats as H:MM:SS. For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds,
            // shown as "1:02:05".
            _time.text = ts.Hours.ToString("D1") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
        }

        if (runData is TimedRunData timedRunData)
        {
            _timeIcon.sprite = GetComponentInParent<Results>()._hourglassIcon;
            _timeIcon.SetNativeSize();
            var timeLeftAbbreviation = LocalizationController.LocalizeText("<loc>results.secondsLeftAbbreviation</loc>");
            // The localized string holds a "<seconds>" placeholder, which is replaced by TimeLeft
            // to two decimals; for example, 12.3 becomes "12.30".
            _time.text = timeLeftAbbreviation.Replace("<seconds>", timedRunData.TimeLeft.ToString("0.00"));
        }

        if (runData is ShuffleRunData shuffleRunData)
        {
            _timeIcon.gameObject.SetActive(false);

            _starIcon.gameObject.SetActive(true);
            _stagesClearedIcon.gameObject.SetActive(true);

            _starCount.text = shuffleRunData.Stars.ToString();
            var clearedStages = shuffleRunData.ClearedStages;
            // Counts true flags against the array length; for example, [true, false, true] is
            // shown as "2/3".
            _stagesClearedCount.text = clearedStages.Count(o => o).ToString() + "/" + clearedStages.Length.ToString();

            // In shuffle runs the death slot shows remaining lives, with a heart icon in place of
            // the death icon.
            _deathIcon.sprite = GetComponentInParent<Results>()._heartIcon;
            _deathIcon.SetNativeSize();
            _deathCount.text = shuffleRunData.Lives.ToString();
        }
        else
        {
            _deathCount.text = runData.DeathCount.ToString();
        }

        _goldCount.text = runData.GoldCount.ToString();
        _silverCount.text = runData.SilverCount.ToString();
        _bronzeCount.text = runData.BronzeCount.ToString();
    }

    public void Pulsate()
    {
        // Each call starts another coroutine, and all of them advance the same _alpha, so calling
        // it twice doubles the pulse rate.
        StartCoroutine(PulsateRoutine());
    }

    IEnumerator PulsateRoutine()
    {
        while (true)
        {
            // Unscaled time keeps the pulse running while Time.timeScale is zero.
            _alpha += Time.unscaledDeltaTime * _pulsateSpeed;
            var color = _background.color;
            // PingPong moves alpha between 0 and 0.5. At a _pulsateSpeed of 1, one full fade-in
            // and fade-out takes one second.
            _background.color = new Color(color.r, color.g, color.b, Mathf.PingPong(_alpha, 0.5f));
            yield return null;
        }
    }
}
