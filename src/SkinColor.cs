/*
 * Asset naming one skin colour by id.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin Color", menuName = "Skins/Color")]
public class SkinColor : ScriptableObject
{
	public int _id;

	public string _name;

	public Color _color;
}
