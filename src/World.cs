using UnityEngine;

/// <summary>
/// Asset for one world: its name, colour, icon and fog. It can also point to other worlds for the
/// skybox and external decorations.
/// </summary>
[CreateAssetMenu(fileName = "New World", menuName = "World/World")]
public class World : ScriptableObject
{
	public int _index;

	public string _name;

	public Color _color;

	public Texture2D _icon;

	public Color _fog;

	/// <summary>
	/// A fog density of 0.005 is the default for new assets.
	/// </summary>
	public float _fogDensity = 0.005f;

	[Header("External assets")]
	public World _worldToOverrideSkybox;

	public World _worldForExternalDeco;

	/// <summary>
	/// Indices into the decorations of _worldForExternalDeco.
	/// </summary>
	public int[] _externalDecoIndices;
}
