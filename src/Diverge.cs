using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

/// <summary>
/// Diverge.
/// </summary>
public class Diverge : StageMechanic {

    /// <summary>
    /// Amount they move apart from each other or oscillate around the object.
    /// </summary>
    public float _distance;
    /// <summary>
    /// Duration of the movement from the middle to extents.
    /// </summary>
    public float _duration;
    /// <summary>
    /// Offset of the movement from the initial position.
    /// </summary>
    public float _offset;
    /// <summary>
    /// Duration to pause at their initial positions.
    /// </summary>
    public float _pauseDuration;

    /// <summary>
    /// Initial positions of the child objects.
    /// </summary>
    private List<Vector3> _initPositions = new List<Vector3>();
    /// <summary>
    /// Rigidbodies of the objects to move.
    /// </summary>
    private List<Rigidbody> _rigidbodies = new List<Rigidbody>();
    /// <summary>
    /// Coroutine.
    /// </summary>
    private SafeCoroutine _coroutine;

    /// <summary>
    /// Stores initial position, then starts the cycle.
    /// </summary>
    private void Start() {
        // Only direct children are collected, in child order. The loop below indexes the lists by
        // GetChild, so children must not be added or reordered afterwards.
        foreach (Transform child in transform) {
            _initPositions.Add(child.position);
            _rigidbodies.Add(child.GetComponent<Rigidbody>());
        }
        _coroutine = StartSafeCoroutine(DivergeRoutine());
    }

    /// <summary>
    /// Moves the children apart and back together in cycles.
    /// </summary>
    private IEnumerator DivergeRoutine() {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        // _offset staggers the first cycle so that several Diverge groups can run out of phase.
        yield return new WaitForSecondsStageMechanic(this, _offset);

        float timer = 0;
        while (true) {
            while (timer < _duration) {
                timer = Mathf.Min(timer + Time.fixedDeltaTime, _duration);

                for (int i = 0; i < transform.childCount; ++i) {
                    Transform segment = transform.GetChild(i);

                    // Each child moves horizontally along the line from the centre to its start
                    // point. A child exactly at the centre gets a zero direction and never moves.
                    Vector3 offset = _initPositions[i] - transform.position;
                    offset.y = 0;
                    offset.Normalize();

                    // The +0.75 phase makes divMul start at 0, peak at 1 at mid-cycle, and return
                    // to 0. Children leave their start point and come back to it.
                    float divMul = 0.5f + Mathf.Sin(((timer / _duration) + 0.75f) * Mathf.PI * 2) * 0.5f;
                    Vector3 pos = _initPositions[i] + (offset * divMul * _distance);
                    if (_rigidbodies[i] != null) {
                        _rigidbodies[i].MovePosition(pos);
                    } else {
                        segment.position = pos;
                    }
                }

                yield return new WaitForFixedUpdate();
            }

            // Subtracts rather than resets, although the clamp above leaves it at exactly
            // _duration here, so it returns to 0.
            timer -= _duration;
            yield return new WaitForSecondsStageMechanic(this, _pauseDuration);
        }
    }

    protected override void PauseImplementation() {
        _coroutine.Pause();
    }
    protected override void ResumeImplementation() {
        _coroutine.Resume();
    }
}
