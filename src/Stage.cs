/*
 * Asset describing one stage: its prefab, heights, name, medal times, thumbnail and timestep flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Stage", menuName = "Stage")]
public class Stage : ScriptableObject
{
	public GameObject _stagePrefab;

	public float _falloutHeight;

	public float _verticalOffset;

	public string _name;

	/// <summary>
	/// The platinum and gold times are stored per stage for medal checks done elsewhere.
	/// </summary>
	public float _platinumTime;

	public float _goldTime;

	public Sprite _thumbnail;

	public bool _useSmallTimestep;
}
