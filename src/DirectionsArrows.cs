/*
 * Once the stage starts, this launches a pair of move coroutines every 0.25 s: one pushes a left
 * segment 4 units toward -x and one pushes the matching right segment 4 units toward +x. Each
 * segment goes out over 0.5 s and comes back over 0.5 s. Every launched move is queued and drops
 * out of the queue when it completes, so the pause and resume overrides can reach the moves still
 * in flight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

/// <summary>
/// Directions arrows.
/// </summary>
public class DirectionsArrows : StageMechanic {

    /// <summary>
    /// Left segments.
    /// </summary>
    public Rigidbody[] _leftSegments;
    /// <summary>
    /// Right segments.
    /// </summary>
    public Rigidbody[] _rightSegments;

    private SafeCoroutine _moveArrowsRoutine;
    private Vector3 _offset;
    /// <summary>
    /// Since each move lasts 1 s and a pair starts every 0.25 s, about four pairs (eight entries)
    /// are queued at once.
    /// </summary>
    private Queue<SafeCoroutine> _moveRoutines = new Queue<SafeCoroutine>();

    /// <summary>
    /// Starts the arrows.
    /// </summary>
    private void Start() {
        _moveArrowsRoutine = StartSafeCoroutine(MoveArrowsRoutine());
    }

    /// <summary>
    /// Moves the arrows.
    /// </summary>
    private IEnumerator MoveArrowsRoutine() {
        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        PlayerIndex playerIndex = instantiatedStage._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        int arrowIndex = 0;
        // Captured once, so every target is the stage's position plus the shift, not the segment's
        // own starting point.
        _offset = instantiatedStage.transform.position;
        while (true) {
            SafeCoroutine leftLaunch = StartSafeCoroutine(MoveArrowRoutine(_leftSegments[arrowIndex], -4));
            _moveRoutines.Enqueue(leftLaunch);
            leftLaunch.StateChangeNotifier.Subscribe(StateChangeCallback);
            SafeCoroutine rightLaunch = StartSafeCoroutine(MoveArrowRoutine(_rightSegments[arrowIndex], 4));
            _moveRoutines.Enqueue(rightLaunch);
            rightLaunch.StateChangeNotifier.Subscribe(StateChangeCallback);
            yield return new WaitForSecondsStageMechanic(this, 0.25f);

            // With three left segments the index runs 0, 1, 2, 0; _rightSegments uses the same
            // index, so it needs at least as many entries.
            arrowIndex = (arrowIndex + 1) % _leftSegments.Length;
        }
    }

    private void StateChangeCallback(SafeCoroutineState state) {
        if (state == SafeCoroutineState.Completed) {
            // Removes the front entry rather than the routine that reported. All moves have the
            // same length and start in order, so the oldest one ends first.
            _moveRoutines.Dequeue();
        }
    }

    /// <summary>
    /// Shifts an arrow out and back.
    /// </summary>
    private IEnumerator MoveArrowRoutine(Rigidbody arrow, float shiftAmount) {
        float timer = 0;
        float duration = 0.5f;
        while (timer < duration) {
            // Clamping makes the last step land exactly on amount 1.
            timer = Mathf.Min(timer + Time.deltaTime, duration);
            float amount = MathHelper.SmoothLerpAmount(timer / duration);
            MoveArrow(arrow, _offset + (Vector3.right * shiftAmount * amount));
            yield return new WaitForFixedUpdate();
        }
        timer = 0;
        while (timer < duration) {
            timer = Mathf.Min(timer + Time.deltaTime, duration);
            float amount = MathHelper.SmoothLerpAmount(timer / duration);
            // Mirrors the outward leg, ending back at zero shift.
            MoveArrow(arrow, _offset + (Vector3.right * shiftAmount * (1 - amount)));
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Moves an arrow.
    /// </summary>
    /// <param name="arrow">Arrow to move.</param>
    /// <param name="position">Position to move it to.</param>
    private void MoveArrow(Rigidbody arrow, Vector3 position) {
        arrow.MovePosition(position);
    }

    protected override void PauseImplementation() {
        _moveArrowsRoutine.Pause();
        foreach (SafeCoroutine coroutine in _moveRoutines) {
            if (coroutine != null && coroutine.IsRunning) {
                coroutine.Pause();
            }
        }
    }
    protected override void ResumeImplementation() {
        _moveArrowsRoutine.Resume();

        foreach (SafeCoroutine coroutine in _moveRoutines) {
            if (coroutine != null && coroutine.IsPaused) {
                coroutine.Resume();
            }
        }
    }
}
