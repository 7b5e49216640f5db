using Edelweiss.Coroutine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpikeObject {
	public GameObject GameObject { get; set; }
	public int CycleIndex { get; set; }
	public int ObjectIndex { get; set; }
}

public class SpikeFence : StageMechanic {
	public GameObject _spikeTemplate;
	public int _spikeCycles; // number of groups within the fence that take turns advancing
	public int _holeRowCount; // number of holes vertically
	public int _holeColumnCount; // number of holes horizontally
	public float _holeSize;
	public bool _invert; // invert the holes' order?

	public float _moveDelay = 0.25f;
	public float _moveDuration = 0.1f;
	public float _spikeHeight = 0.5f;

	private int _totalHoleCount; // number of holes in the entire fence
	private List<SpikeObject> _spikeObjects = new List<SpikeObject>();

	private SafeCoroutine _coroutine;
	private Queue<SafeCoroutine> _advanceRoutines = new Queue<SafeCoroutine>();

	private void Start() {
		// The fence is a rectangle ring of holes; corners are shared by two borders, hence minus
		// 4. Example: 4 rows and 3 columns give 8 + 6 - 4 = 10 holes.
		_totalHoleCount = _holeRowCount * 2 + _holeColumnCount * 2 - 4;
		CreateSpikes();
		_coroutine = StartSafeCoroutine(StartRoutine());
	}

	private IEnumerator StartRoutine() {
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);
		// GroupBy is deferred and re-evaluated on each loop pass; the groups stay the same because
		// CycleIndex never changes.
		var groups = _spikeObjects.GroupBy(o => o.CycleIndex);
		while (true) {
			// A new advance starts every move delay without waiting for the previous one, so
			// several advances per group can overlap if the delay is shorter than two move
			// durations.
			yield return new WaitForSecondsStageMechanic(this, _moveDelay);
			foreach (var group in groups) {
				var advanceRoutine = StartSafeCoroutine(AdvanceSpikesRoutine(group));
				// The callback dequeues on finish, which assumes routines finish in the order they
				// were enqueued.
				advanceRoutine.StateChangeNotifier.Subscribe(StateChangeCallback);
				_advanceRoutines.Enqueue(advanceRoutine);
			}
		}
	}

	// Instantiate & store needed spike objects
	private void CreateSpikes() {
		for (int i = 0; i < _spikeCycles; i++) {
			// Each cycle gets half its share of holes, so spikes occupy every other slot per
			// group. Integer division drops any remainder, so 10 holes over 2 cycles gives 2
			// spikes per cycle.
			for (int j = 0; j < _totalHoleCount / _spikeCycles / 2; j++) {
				var spikeObject = new SpikeObject {
					GameObject = Instantiate(_spikeTemplate, transform),
					CycleIndex = i,
					ObjectIndex = j
				};
				// Initialize the spike objects underground
				spikeObject.GameObject.transform.position = GetHolePosition(i, j, 0f);

				// Get the correct rotation and store in a list
				spikeObject.GameObject.transform.rotation = _spikeTemplate.transform.rotation;
				_spikeObjects.Add(spikeObject);
			}
		}
		// Inactivate the template
		_spikeTemplate.gameObject.SetActive(false);
	}

	// Get position for a hole object
	//  cycleIndex : which of the groups in the fence will the object be a part of
	//  objectIndex : the object's... actual index
	//  height : determines the height of the object
	private Vector3 GetHolePosition(int cycleIndex, int objectIndex, float height) {
		// Compute the index of the hole within the totality of holes
		int holeIndex = (cycleIndex * (_totalHoleCount / _spikeCycles) + objectIndex) % _totalHoleCount;
		return GetHolePosition(holeIndex, height);
	}

	private Vector3 GetHolePosition(int holeIndex, float height) {
		float xOffset = 0;
		float zOffset = 0;

		// Determine the hole's border directly from the hole index
		// Border boundaries share their corner index: each border covers count minus one holes, so
		// the four borders together cover the total hole count exactly.
		int firstBorderEnd = _holeRowCount - 1;
		int secondBorderStart = firstBorderEnd;
		int secondBorderEnd = firstBorderEnd + _holeColumnCount - 1;
		int thirdBorderStart = secondBorderEnd;
		int thirdBorderEnd = thirdBorderStart + _holeRowCount - 1;
		int fourthBorderStart = thirdBorderEnd;

		// Offsets are measured from the template position, which sits at hole 0; _invert mirrors
		// only the x axis.
		if (holeIndex < firstBorderEnd) { // first border is a horizontal row
			xOffset += _holeSize * holeIndex * (_invert ? -1 : 1);

		} else if (holeIndex >= secondBorderStart && holeIndex < secondBorderEnd) { // second border is a vertical row
			xOffset += _holeSize * (_holeRowCount - 1) * (_invert ? -1 : 1);
			zOffset -= _holeSize * (holeIndex - secondBorderStart);

		} else if (holeIndex >= thirdBorderStart && holeIndex < thirdBorderEnd) { // third border is a horizontal row
			xOffset += (_holeSize * (_holeRowCount - 1) - _holeSize * (holeIndex - thirdBorderStart)) * (_invert ? -1 : 1);
			zOffset -= _holeSize * (_holeColumnCount - 1);

		} else if (holeIndex >= fourthBorderStart) { // fourth border is a vertical row
			zOffset -= _holeSize * (_holeColumnCount - 1) - _holeSize * (holeIndex - fourthBorderStart);
		}

		// Compute position in world space with respect to the stage's orientation
		return _spikeTemplate.transform.position +
			transform.rotation * Quaternion.Euler(90, 0, 0) * new Vector3(xOffset, height, zOffset);
	}

	// Instantiate the objects ahead / behind and move the used spikeObject down / up
	private IEnumerator AdvanceSpikesRoutine(IGrouping<int, SpikeObject> group) {
		// The lowest ObjectIndex in the group is the trailing spike; raising its index by the
		// group size moves it to the front.
		SpikeObject spikeObject = group.OrderBy(o => o.ObjectIndex).First();
		// Move the spike object below
		yield return StartSafeCoroutine(MoveSpikeRoutine(spikeObject, Vector3.up * -_spikeHeight));

		// Update our reference to the spike object
		spikeObject.ObjectIndex += group.Count();

		// Calculate the object's position
		var pos = GetHolePosition(spikeObject.CycleIndex, spikeObject.ObjectIndex, -_spikeHeight);

		// Reposition for next move
		spikeObject.GameObject.transform.position = pos;

		// Move it above
		yield return StartSafeCoroutine(MoveSpikeRoutine(spikeObject, Vector3.up * _spikeHeight));
	}

	// Move one of the stage's spike objects
	private IEnumerator MoveSpikeRoutine(SpikeObject spikeObject, Vector3 translation) {
		// Reparented away from the fence while moving, then restored at the end.
		spikeObject.GameObject.transform.SetParent(transform.parent.parent);

		var basePos = spikeObject.GameObject.transform.position;
		// Adding the fence's displacement since the move began keeps the spike following a fence
		// that moves during the animation.
		var refPos = transform.position;
		var rigidbody = spikeObject.GameObject.GetComponent<Rigidbody>();
		float timer = 0f;
		while (timer < _moveDuration) {
			// Clamped so the last step lands exactly on the full translation.
			timer = Mathf.Min(timer + Time.deltaTime, _moveDuration);
			float lerpAmount = timer / _moveDuration;

			rigidbody.MovePosition(transform.position - refPos + basePos + transform.rotation * Quaternion.Euler(90, 0, 0) * translation * lerpAmount);
			yield return new WaitForFixedUpdate();
		}

		spikeObject.GameObject.transform.SetParent(transform);
	}

	private void StateChangeCallback(SafeCoroutineState state) {
		if (state == SafeCoroutineState.Finished)
			_advanceRoutines.Dequeue();
	}

	#region StageMechanic Implementation
	protected override void PauseImplementation() {
		_coroutine.Pause();
		foreach (var coroutine in _advanceRoutines)
			if (coroutine != null && coroutine.IsRunning)
				coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		_coroutine.Resume();
		foreach (var coroutine in _advanceRoutines)
			if (coroutine != null && coroutine.IsPaused)
				coroutine.Resume();
	}
	#endregion
}
