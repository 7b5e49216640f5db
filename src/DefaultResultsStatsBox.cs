/*
 * Fills a results-screen stats box from the current run: a clear message tinted with the stage
 * set's difficulty colour, the death and medal counts, and a time row. What the time row shows
 * depends on the concrete run-data type: elapsed play time with a clock icon for default runs, or
 * remaining seconds with an hourglass icon for timed runs. Both icons come from the parent Results
 * component.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DefaultResultsStatsBox : ResultsStatsBox
{
    [Header("Default Stats")]
    public TextMeshProUGUI _timeLabel;
    public Image _timeIcon;
    public TextMeshProUGUI _time;
    public TextMeshProUGUI _deathCount;
    public TextMeshProUGUI _goldCount, _silverCount, _bronzeCount;

    public override void Setup()
    {
        IRunData data = GameModeHelper.GetRunData();
        Color difficultyColor = GameController._controller._stageSetGroup._stageSet._difficulty._color;
        string difficultyName = LocalizationController.LocalizeText(GameController._controller._stageSetGroup._stageSet._difficulty._name);

        // Message
        if(DemoController.Enabled)
            _message.text = "You cleared the <color=#" + ColorUtility.ToHtmlStringRGB(difficultyColor) + ">Demo</color>!";
        else
        {
            string outputMessage = LocalizationController.LocalizeText("<loc>results.clearMessage</loc>");
            // The localized message carries a <difficulty> placeholder, which is replaced by the
            // localized difficulty name inside a colour tag, e.g. a pure red difficulty gives
            // <color=#FF0000>Name</color>.
            _message.text = outputMessage.Replace("<difficulty>", "<color=#" + ColorUtility.ToHtmlStringRGB(difficultyColor) + ">" + difficultyName + "</color>");
        }

        // Stats
        _deathCount.text = data.DeathCount.ToString();
        _goldCount.text = data.GoldCount.ToString();
        _silverCount.text = data.SilverCount.ToString();
        _bronzeCount.text = data.BronzeCount.ToString();

        // Supplies the clock and hourglass sprites used by the time row below.
        Results results = GetComponentInParent<Results>();

        if(data is DefaultRunData defaultRunData)
        {
            // Change it to what it originally says, in case the Demo indicator broke it
            _timeLabel.text = LocalizationController.LocalizeText("<loc>results.stats.playTime</loc>");
            _timeIcon.sprite = results._clockIcon;
            _timeIcon.SetNativeSize();
            System.TimeSpan t = System.TimeSpan.FromSeconds(defaultRunData.Time);
            // Formats as H:MM:SS, e.g. 3725 seconds gives 1:02:05.
            _time.text = t.Hours.ToString("D1") + ":" + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
        }

        // This check is separate from the one above; if the data is neither type, the time label,
        // icon and text keep their previous values.
        if(data is TimedRunData timedRunData)
        {
            _timeLabel.text = LocalizationController.LocalizeText("<loc>results.stats.timeLeft</loc>");
            _timeIcon.sprite = results._hourglassIcon;
            _timeIcon.SetNativeSize();

            string timeLeftText = LocalizationController.LocalizeText("<loc>results.secondsLeft</loc>");

            // Remaining time fills the localized <seconds> placeholder with two decimals, e.g.
            // 12.5 becomes 12.50.
            _time.text = timeLeftText.Replace("<seconds>", timedRunData.TimeLeft.ToString("0.00"));
        }
    }
}
