/*
 * Each frame, mirrors GameController's pause flag onto this object's ParticleSystem, and onto a
 * TimedDeactivation if one is attached.
 */
using UnityEngine;

public class PausableParticleSystem : MonoBehaviour
{
	private void Awake()
	{
		this._particleSystem = base.GetComponent<ParticleSystem>();
		this._timedDeactivation = base.GetComponent<TimedDeactivation>();
	}

	private void Update()
	{
		// Acts only on a change between the game's pause flag and the particle state, so Pause and
		// Play are not called again every frame.
		if (GameController._controller._gameIsPaused && !this._particleSystem.isPaused)
		{
			this._particleSystem.Pause();
			// TimedDeactivation is optional, and Unity's bool conversion skips it when
			// GetComponent found none.
			if (this._timedDeactivation)
			{
				this._timedDeactivation.Pause();
			}
		}
		if (!GameController._controller._gameIsPaused && this._particleSystem.isPaused)
		{
			this._particleSystem.Play();
			if (this._timedDeactivation)
			{
				this._timedDeactivation.Unpause();
			}
		}
	}

	private ParticleSystem _particleSystem;

	private TimedDeactivation _timedDeactivation;
}
