/*
 * After the stage starts, this door repeatedly waits, swings open by _openAngle about its local up
 * axis, waits again and swings shut. Awake stores both end rotations, so every cycle moves between
 * the same two poses.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class TrapDoor : StageMechanic {
	public float _openAngle;
	public float _waitDuration;
	public float _aniDuration;

	private Quaternion _closedRot, _openRot;

	private SafeCoroutine _coroutine;

	private void Awake() {
		_closedRot = transform.rotation;
		// Multiplying on the right applies the angle about the door's own local up axis, not about
		// world up.
		_openRot = transform.rotation * Quaternion.AngleAxis(_openAngle, Vector3.up);
	}

	private void Start() {
		_coroutine = StartSafeCoroutine(StartRoutine());
	}

	private IEnumerator StartRoutine() {
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);

		while (true) {
			yield return new WaitForSecondsStageMechanic(this, _waitDuration);
			yield return StartSafeCoroutine(Rotate(_closedRot, _openRot, _aniDuration));
			yield return new WaitForSecondsStageMechanic(this, _waitDuration);
			yield return StartSafeCoroutine(Rotate(_openRot, _closedRot, _aniDuration));
		}
	}

	private IEnumerator Rotate(Quaternion initRot, Quaternion destRot, float duration) {
		float timer = 0;
		while (timer < duration) {
			// The timer is clamped so the last step sets lerpAmount to exactly 1 and leaves the
			// door at destRot.
			timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
			float lerpAmount = timer / duration;

			// Quaternion.Lerp normalizes its result, so the in-between rotations stay valid even
			// though their speed is not uniform.
			transform.rotation = Quaternion.Lerp(initRot, destRot, lerpAmount);
			yield return new WaitForFixedUpdate();
		}
	}

	#region StageMechanic Implementation

	protected override void PauseImplementation() {
		_coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		_coroutine.Resume();
	}

	#endregion
}
