/*
 * Asset pairing a stage set with its encore set, a death allowance, art and voice clips.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Stage Set Group", menuName = "Stage Set Group")]
public class StageSetGroup : ScriptableObject
{
	public int _index;

	public StageSet _stageSet;

	public StageSet _encoreSet;

	public int _allowedDeaths;

	public CocoArt _cocoArt;

	public SpecificVoiceSfx _voiceSfx;
}
