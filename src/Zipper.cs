/*
 * After the stage starts, this loop repeatedly slides rigidbody parts along world X to close them
 * and then back to open them. Closing runs from the last part to the first, and opening from the
 * first part to the last. Each part starts _zipDelay after the one before, and a _moveDuration
 * wait after each sweep lets the last move finish. Pause and resume reach the outer loop and the
 * newest move routine of each part.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

// Required components
// - Rigidbody parts (used for movement)
public class Zipper : StageMechanic {
	public float _zipDistance;
	public float _moveDuration;
	public float _zipDelay;
	public Rigidbody[] _zipperParts;

	private SafeCoroutine _zipRoutine;
	private SafeCoroutine[] _moveRoutines;
	private InstantiatedStage _instantiatedStage;

	private void Start() {
		_instantiatedStage = GetComponentInParent<InstantiatedStage>();
		// There is one slot for each part, and each new move replaces the part's earlier routine
		// in that slot.
		_moveRoutines = new SafeCoroutine[_zipperParts.Length];
		_zipRoutine = StartSafeCoroutine(ZipRoutine());
	}

	private IEnumerator ZipRoutine() {
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);
		while (true) {
			for (int i = _zipperParts.Length - 1; i >= 0; i--) {
				var part = _zipperParts[i];
				// The direction is the sign of the part's X offset from the stage base, taken
				// again from its current position on each sweep; a part at x 3 with the base at x
				// 0 moves toward +X.
				var moveDir = Vector3.right * Mathf.Sign(part.transform.position.x - _instantiatedStage._basePosition.x);

				// Move parts closed
				_moveRoutines[i] = StartSafeCoroutine(
					MovePart(part, part.transform.position, part.transform.position + moveDir * _zipDistance));
				// Waiting only _zipDelay before the next part lets the moves overlap into a
				// staggered sweep.
				yield return new WaitForSecondsStageMechanic(this, _zipDelay);
			}
			yield return new WaitForSecondsStageMechanic(this, _moveDuration);

			for (int i = 0; i < _zipperParts.Length; i++) {
				var part = _zipperParts[i];
				var moveDir = Vector3.right * Mathf.Sign(part.transform.position.x - _instantiatedStage._basePosition.x);

				// Move parts open
				_moveRoutines[i] = StartSafeCoroutine(
					MovePart(part, part.transform.position, part.transform.position - moveDir * _zipDistance));
				yield return new WaitForSecondsStageMechanic(this, _zipDelay);
			}
			yield return new WaitForSecondsStageMechanic(this, _moveDuration);
		}
	}

	/// <summary>
	/// Steps once per frame with Time.deltaTime, and MovePosition moves the rigidbody along an
	/// eased path between the two ends.
	/// </summary>
	private IEnumerator MovePart(Rigidbody part, Vector3 startPos, Vector3 endPos) {
		float timer = 0;
		while (timer < _moveDuration) {
			timer = Mathf.Min(timer + Time.deltaTime, _moveDuration);
			float lerpAmount = MathHelper.SmoothLerpAmount(timer / _moveDuration);
			part.MovePosition(Vector3.Lerp(startPos, endPos, lerpAmount));
			yield return null;
		}
	}

	#region StageMechanic Implementation

	protected override void PauseImplementation() {
		_zipRoutine.Pause();
		foreach (var coroutine in _moveRoutines)
			if (coroutine != null && coroutine.IsRunning)
				coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		_zipRoutine.Resume();
		foreach (var coroutine in _moveRoutines)
			if (coroutine != null && coroutine.IsPaused)
				coroutine.Resume();
	}

	#endregion
}
