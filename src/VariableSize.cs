/*
 * Expands a set of transforms one at a time. At first every object is contracted except the one at
 * _startIndex. After the stage starts, a routine begins every _waitDuration seconds for the next
 * object: it tweens the object to expanded scale, holds it, then tweens it back. Routines can
 * overlap, and the queue keeps every live one so pause and resume reach them all.
 */
using DG.Tweening;
using Edelweiss.Coroutine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VariableSize : StageMechanic {
	public Transform[] _objects;
	public float _waitDuration;
	public float _expandedScale;
	public float _contractedScale;
	public float _scaleDuration;
	public float _expandDuration;
	public bool _invert;
	public int _startIndex; // offset the initial expansion

	private Queue<SafeCoroutine> _expandRoutines = new Queue<SafeCoroutine>();

	private SafeCoroutine _coroutine;
	private int _objectIndex;
	private Vector3 _baseScale;

	private void Start() {
		// Reversing changes both the expansion order and which object _startIndex picks.
		if (_invert)
			Array.Reverse(_objects);
		// The base scale is read from the first object after any reversal, and every later scale
		// is a multiple of it.
		_baseScale = _objects[0].localScale;
		// The start index wraps; an index of 5 with 3 objects starts at index 2.
		_objectIndex = _startIndex % _objects.Length;
		foreach (var t in _objects) {
			t.localScale = _baseScale * _contractedScale;
		}
		_objects[_objectIndex].localScale = _baseScale * _expandedScale;
		_coroutine = StartSafeCoroutine(ScaleObjectsRoutine());
	}

	private IEnumerator ScaleObjectsRoutine() {
		PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
		yield return new WaitForStageStart(playerIndex);
		while (true) {
			var expandRoutine = StartSafeCoroutine(ExpandRoutine(_objects[_objectIndex]));
			_expandRoutines.Enqueue(expandRoutine);
			// Dequeue removes the oldest entry. This matches the routine that finished because
			// every routine lasts equally long and they finish in the order they started.
			expandRoutine.StateChangeNotifier.Subscribe(StateChangeCallback);
			_objectIndex = (_objectIndex + 1) % _objects.Length;
			yield return new WaitForSecondsStageMechanic(this, _waitDuration);
		}
	}

	private void StateChangeCallback(SafeCoroutineState state) {
		if (state == SafeCoroutineState.Finished)
			_expandRoutines.Dequeue();
	}

	private IEnumerator ExpandRoutine(Transform trans) {
		trans.DOScale(_baseScale * _expandedScale, _scaleDuration);
		// _expandDuration counts from the start of the grow tween, so it includes the
		// _scaleDuration spent growing.
		yield return new WaitForSecondsStageMechanic(this, _expandDuration);
		trans.DOScale(_baseScale * _contractedScale, _scaleDuration);
	}

	#region StageMechanic Implementation

	protected override void PauseImplementation() {
		_coroutine.Pause();
		foreach (var coroutine in _expandRoutines)
			if (coroutine != null && coroutine.IsRunning)
				coroutine.Pause();
	}

	protected override void ResumeImplementation() {
		_coroutine.Resume();
		foreach (var coroutine in _expandRoutines)
			if (coroutine != null && coroutine.IsPaused)
				coroutine.Resume();
	}
	#endregion
}
