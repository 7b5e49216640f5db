/*
 * Stats panels for the results screen. Each subclass fills its texts from run data in Setup. The
 * base class exposes the message text plus two row containers, whose children Results fades in as
 * left/right pairs by index. One subclass reads the stored shuffle run, and the other compares two
 * players' versus data.
 */
using UnityEngine;
using TMPro;
using System.Linq;

public abstract class ResultsStatsBox : MonoBehaviour
{
	[Header("Common")]
	public TextMeshProUGUI _message;

	public RectTransform _leftHandValues;
	public RectTransform _rightHandValues;

	public abstract void Setup();
}

public class ShuffleResultsStatsBox : ResultsStatsBox
{
	[Header("Shuffle Stats")]
	public TextMeshProUGUI _playTime;
	public TextMeshProUGUI _stars;
	public TextMeshProUGUI _stagesCleared;
	public TextMeshProUGUI _livesLeft;
	public TextMeshProUGUI _goldCount;
	public TextMeshProUGUI _silverCount;
	public TextMeshProUGUI _bronzeCount;

	public override void Setup()
	{
		ShuffleRunData shuffleRunData = GameController._controller.GameData._shuffleRunData;

		_message.text = LocalizationController.LocalizeText("<loc>results.clearMessageShuffle</loc>");

		_stars.text = shuffleRunData.Stars.ToString();
		_stagesCleared.text = shuffleRunData.ClearedStages.Count(o => o).ToString();
		_livesLeft.text = shuffleRunData.Lives.ToString();
		_goldCount.text = shuffleRunData.GoldCount.ToString();
		_silverCount.text = shuffleRunData.SilverCount.ToString();
		_bronzeCount.text = shuffleRunData.BronzeCount.ToString();

		System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(shuffleRunData.Time);
		// Shows the time as H:MM:SS, with hours padded to at least one digit. For example, 3725
		// seconds gives 1:02:05.
		_playTime.text = timeSpan.Hours.ToString("D1") + ':' + timeSpan.Minutes.ToString("D2") + ':' + timeSpan.Seconds.ToString("D2");
	}
}

public class VersusResultsStatsBox : ResultsStatsBox
{
	[Header("Versus Stats")]
	public TextMeshProUGUI _player1DeathCount;
	public TextMeshProUGUI _player2DeathCount;

	public TextMeshProUGUI _player1Score;
	public TextMeshProUGUI _player2Score;

	public override void Setup()
	{
		VersusRunData player1Data = (VersusRunData)GameModeHelper.GetRunData(PlayerIndex.One);
		VersusRunData player2Data = (VersusRunData)GameModeHelper.GetRunData(PlayerIndex.Two);
		string winningPlayer = string.Empty;

		// Ties go to player 1. The winning number is coloured and substituted for <number>, in
		// bold at size 96.
		if(player1Data.Score >= player2Data.Score)
		{
			winningPlayer = "<color=#ff0000>1</color>";
		}
		else
		{
			winningPlayer = "<color=#0000ff>2</color>";
		}

		string localizedString = LocalizationController.LocalizeText("<loc>results.winningPlayerMessage</loc>");
		_message.text = localizedString.Replace("<number>", "<b><size=96>" + winningPlayer + "</size></b>");

		_player1DeathCount.text = player1Data.DeathCount.ToString();
		_player2DeathCount.text = player2Data.DeathCount.ToString();

		_player1Score.text = player1Data.Score.ToString();
		_player2Score.text = player2Data.Score.ToString();
	}
}
