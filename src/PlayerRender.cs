using UnityEngine;

/// <summary>
/// Visual ball that follows the physics ball and exaggerates its spin.
/// </summary>
public class PlayerRender : MonoBehaviour
{
	const float _minRotFac = 1;
	const float _maxRotFac = 3;
	const float _magnitudeDivisor = 0.06f;
	[HideInInspector]
	public Player _player;
	[HideInInspector]
	public Quaternion _cachedRotation;
	void Awake()
	{
		_cachedRotation = transform.rotation;
	}
	void Update()
	{
		// Adds a spinning effect that depends on how far the player has moved since the last frame this called
		if (_player.transform.position != transform.position)
		{
			float magnitude = (_player.transform.position - transform.position).sqrMagnitude;
			// Spin is scaled from 1x up to 3x, reaching 3x at a squared movement of 0.06 per
			// frame. SlerpUnclamped lets factors above 1 overshoot the rotation.
			float lerpFactor = Mathf.Lerp(_minRotFac, _maxRotFac, magnitude / _magnitudeDivisor);
			Quaternion deltaPlayerRot = _player.transform.rotation * Quaternion.Inverse(_cachedRotation);
			transform.rotation = Quaternion.SlerpUnclamped(transform.rotation, deltaPlayerRot * transform.rotation, lerpFactor);
			transform.position = _player.transform.position;
			_cachedRotation = _player.transform.rotation;
		}
	}
}
