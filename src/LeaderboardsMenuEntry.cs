/*
 * Fills one leaderboard row with an entry's avatar, rank, name and score, shown as a time in
 * hours.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsMenuEntry : MonoBehaviour
{
	public RawImage _avatar;

	public TextMeshProUGUI _number;

	public TextMeshProUGUI _name;

	public TextMeshProUGUI _time;

	public void Setup(LeaderboardEntry entry)
	{
		_avatar.texture = entry._avatar;
		// The rank is shown with a trailing period, such as "3.".
		_number.text = entry._rank + ".";
		_name.text = entry._name;
		_time.text = StringHelper.FormatTimeHours(entry._score);
	}
}
