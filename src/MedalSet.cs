/*
 * Asset grouping an index, a world, an array of stages and a voice clip set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Medal Set", menuName = "Medal Set")]
public class MedalSet : ScriptableObject
{
	public int _index;

	public World _world;

	public Stage[] _stages;

	public SpecificVoiceSfx _voiceSfx;
}
