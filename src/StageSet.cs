/*
 * Asset for a set of stages with an icon, a star value, a difficulty and stage-world pairs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Stage Set", menuName = "Stage Set")]
public class StageSet : ScriptableObject
{
	public int _index;

	public Sprite _cardIcon;

	public int _starWorth;

	public Difficulty _difficulty;

	public StageWorldPair[] _stages;
}
