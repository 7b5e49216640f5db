/*
 * Spins this object about its Z axis at _angle degrees per second, optionally ignoring time scale.
 */
using UnityEngine;

public class RotateUI : MonoBehaviour
{
	public float _angle;
	public bool _useUnscaledTime;

	private void Update()
	{
		float time = _useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		transform.Rotate(Vector3.forward * _angle * time);
	}
}
