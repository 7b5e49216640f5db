/*
 * Once the stage starts, this plate runs a single sequence. It orbits a pivot about world Y for
 * _alignDelay seconds, then slides over _alignDuration until it sits above the pivot at its own
 * height. Each step waits for the one before it, and pause and resume act on the outer routine.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class StackPlate : StageMechanic {
	public Transform _pivot;
	public float _rotSpeed;
	public float _alignDelay;
	public float _alignDuration;

	private Rigidbody _rigidbody;
	private SafeCoroutine _coroutine;

	private void Awake() {
		_rigidbody = GetComponent<Rigidbody>();
	}

	private void Start() {
		_coroutine = StartSafeCoroutine(StartRoutine());
	}

	private IEnumerator StartRoutine() {
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);
		yield return StartSafeCoroutine(Rotate());
		yield return StartSafeCoroutine(Align());
	}

	private IEnumerator Rotate() {
		float timer = 0;
		while (timer < _alignDelay) {
			// The timer uses fixedDeltaTime and waits for each fixed update, so there is one
			// rotation step per physics step, and _rotSpeed is in degrees per second.
			timer = Mathf.Min(timer + Time.fixedDeltaTime, _alignDelay);
			transform.RotateAround(_pivot.position, Vector3.up, _rotSpeed * Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator Align() {
		var initPos = transform.position;
		// Y is kept, so the slide only closes the horizontal gap to the pivot.
		var destPos = new Vector3(_pivot.position.x, transform.position.y, _pivot.position.z);

		var timer = 0f;
		while (timer < _alignDuration) {
			timer = Mathf.Min(timer + Time.fixedDeltaTime, _alignDuration);
			float lerpAmount = timer / _alignDuration;
			// The lerp starts from the position reached at the end of Rotate, so it finishes
			// exactly over the pivot.
			var newPos = Vector3.Lerp(initPos, destPos, lerpAmount);
			_rigidbody.MovePosition(newPos);
			yield return new WaitForFixedUpdate();
		}
	}

	#region StageMechanic Implementation
	protected override void PauseImplementation() {
		if (_coroutine != null && _coroutine.IsRunning)
			_coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		if (_coroutine != null && _coroutine.IsPaused)
			_coroutine.Resume();
	}
	#endregion
}
