/*
 * Asset linking a world index to its sky, floor and platform materials, decorations and music.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New World Assets", menuName = "World/World Assets")]
public class WorldAssets : ScriptableObject
{
	public int _index;

	public Material _sky;

	public Material _floor;

	public Material _platform;

	public GameObject[] _decorations;

	public AudioClip _music;
}
