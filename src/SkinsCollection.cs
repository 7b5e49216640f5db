/*
 * Asset holding the list of available skin patterns.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skins Collection", menuName = "Skins/Collection", order = 0)]
public class SkinsCollection : ScriptableObject
{
	public SkinPattern[] _patterns;
}
