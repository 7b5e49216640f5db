/*
 * Moves child StretcherPlate objects forever, in the order expand, rest, contract, rest.
 * SetupPlates gives each plate a start and end position and scale according to its name.
 * ExpandAndContract then lerps all plates together, one step per physics step.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

// Required components
// - StretcherPlates (several)
public class Stretcher : StageMechanic {
	public float _stretchDuration;
	public float _restDuration;

	private StretcherPlate[] _stretcherPlates; // read from the child plates

	private SafeCoroutine _coroutine;

	private void Start() {
		_coroutine = StartSafeCoroutine(StartRoutine());
	}

	private IEnumerator StartRoutine() {
		// The plates are set up before the wait, so they already sit in their start pose before
		// the stage begins.
		SetupPlates();

		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);

		while (true) {
			yield return StartSafeCoroutine(ExpandAndContract(true));
			yield return new WaitForSecondsStageMechanic(this, _restDuration);
			yield return StartSafeCoroutine(ExpandAndContract(false));
			yield return new WaitForSecondsStageMechanic(this, _restDuration);
		}
	}

	private IEnumerator ExpandAndContract(bool expand) {
		float timer = 0;
		while (timer < _stretchDuration) {

			timer = Mathf.Min(timer + Time.fixedDeltaTime, _stretchDuration);
			float lerpAmount = timer / _stretchDuration;

			// Contracting runs the same lerp backwards; a lerpAmount of 0.25 becomes 0.75 of the
			// way toward the end pose.
			if (!expand) lerpAmount = 1 - lerpAmount;
			
			foreach (var plate in _stretcherPlates) {
				plate.transform.position = Vector3.Lerp(plate._startPos, plate._endPos, lerpAmount);
				plate.transform.localScale = Vector3.Lerp(plate._startScale, plate._endScale, lerpAmount);
			}
			yield return new WaitForFixedUpdate();
		}
	}

	private void SetupPlates() {
		_stretcherPlates = GetComponentsInChildren<StretcherPlate>();
		foreach (var plate in _stretcherPlates) {
			// Plates named "Ver" grow outward from the stretcher's centre to their placed
			// position. All other plates move in from their placed position to the centre and
			// shrink.
			if (plate.name.StartsWith("Ver")) {
				plate._startPos = transform.position;
				plate._endPos = plate.transform.position;

				// The scales are absolute, so any local scale set on a plate in the scene is
				// replaced.
				plate._startScale = Vector3.one * 0.9f;
				plate._endScale = Vector3.one;
				plate.transform.position = plate._startPos;
				plate.transform.localScale = plate._startScale;

			} else {
				plate._startPos = plate.transform.position;
				plate._endPos = transform.position;

				plate._startScale = Vector3.one;
				plate._endScale = Vector3.one * 0.9f;
				plate.transform.position = plate._startPos;
				plate.transform.localScale = plate._startScale;
			};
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
