/*
 * Asset naming one skin texture by id.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin Pattern", menuName = "Skins/Pattern")]
public class SkinPattern : ScriptableObject
{
	public int _id;

	public string _name;

	public Texture _texture;
}
