/*
 * Holds references to the two texts of a stats bar: the timer and the hundredths part shown beside
 * it.
 */
using TMPro;
using UnityEngine;

public class PlayerHUDMainStatsBar : MonoBehaviour
{
	public TextMeshProUGUI _timer;

	public TextMeshProUGUI _timerHundredths;
}
