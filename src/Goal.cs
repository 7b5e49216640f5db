/*
 * Shows the effect for clearing a goal. Awake creates a hidden shockwave particle object, and
 * OnDestroy removes it together with the goal. Clear places and turns that object at the goal and
 * starts a half-second routine that fades the wave particle systems. Pause and resume only act on
 * that routine once Clear has started it.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class Goal : StageMechanic {
	public GameObject _shockwaveParticlesPrefab;
	public ParticleSystem[] _waveParticles;

	private GameObject _shockwaveParticles;
	private SafeCoroutine _fadeWaveRoutine;

	private void Awake() {
		_shockwaveParticles = Instantiate(_shockwaveParticlesPrefab);
		_shockwaveParticles.SetActive(false);
	}

	private void OnDestroy() {
		Destroy(_shockwaveParticles.gameObject);
	}

	public void Clear(float dir) {
		_shockwaveParticles.SetActive(true);
		_shockwaveParticles.transform.position = transform.position;
		// A negative dir turns the shockwave 180 degrees about Y relative to the goal; zero or a
		// positive dir keeps the goal's rotation.
		_shockwaveParticles.transform.rotation = transform.rotation * (dir < 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.identity);
		var main = _shockwaveParticles.GetComponent<ParticleSystem>().main;
		// The particles' 3D start rotation is the inverse of the object's world rotation,
		// converted to radians because the start rotation settings take radians.
		var e = Quaternion.Inverse(_shockwaveParticles.transform.rotation).eulerAngles;
		main.startRotationX = e.x * Mathf.Deg2Rad;
		main.startRotationY = e.y * Mathf.Deg2Rad;
		main.startRotationZ = e.z * Mathf.Deg2Rad;

		_fadeWaveRoutine = StartSafeCoroutine(FadeWaveRoutine());
	}

	private IEnumerator FadeWaveRoutine() {
		float timer = 0, duration = 0.5f;
		while (timer < duration) {
			// Clamping makes the last frame land exactly on the duration, so lerpAmount reaches 1
			// and the loop ends.
			timer = Mathf.Min(timer + Time.deltaTime, duration);
			var lerpAmount = timer / duration;

			foreach (var waveParticle in _waveParticles) {
				var overTime = waveParticle.colorOverLifetime;
				var gradient = new Gradient();
				// A new gradient is built every frame. Its start alpha falls from 1 to 0 over the
				// half second, for example 0.5 at 0.25 s, and its end alpha is always 0.
				gradient.SetKeys(
					new GradientColorKey[] { new GradientColorKey(Color.white, 0.0f) },
					new GradientAlphaKey[] { new GradientAlphaKey(1 - lerpAmount, 0.0f), new GradientAlphaKey(0f, 1.0f) }
					);
				overTime.color = gradient;
			}
			yield return null;
		}
	}

	#region StageMechanic Implementation

	protected override void PauseImplementation() {
		if (_fadeWaveRoutine != null && _fadeWaveRoutine.IsRunning)
			_fadeWaveRoutine.Pause();
	}

	protected override void ResumeImplementation() {
		if (_fadeWaveRoutine != null && _fadeWaveRoutine.IsPaused)
			_fadeWaveRoutine.Resume();
	}

	#endregion
}
