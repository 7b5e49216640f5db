/*
 * Shuttles a row of blocks sideways in a staggered wave, after the stage starts. Each block in
 * turn starts a smooth shift of _shiftAmount along +x over _shiftDuration, with _waitInterval
 * between starts. After the last shift has had time to finish, the blocks shift back by the same
 * amount in reverse order, and the cycle repeats. Every shift coroutine is tracked in
 * _moveRoutines for pause and resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class ScoringCounter : StageMechanic
{
    public Rigidbody[] _scoreBlocks;

    public float _shiftAmount = 4f;
    public float _shiftDuration = 0.5f;

    public float _waitInterval = 0.25f;

    SafeCoroutine _coroutine;
    Queue<SafeCoroutine> _moveRoutines = new Queue<SafeCoroutine>();

    void Start()
    {
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    IEnumerator StartRoutine()
    {
        var stage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(stage._playerIndex);

        while (true)
        {

            for (int i = 0; i < _scoreBlocks.Length; i++)
            {
                // Both from and to are taken from the block's current position. Each shift is
                // therefore relative, and the return pass undoes it by subtracting the same
                // amount.
                SafeCoroutine routine = this.StartSafeCoroutine(MoveBlockRoutine(
                    _scoreBlocks[i],
                    _scoreBlocks[i].position,
                    _scoreBlocks[i].position + Vector3.right * _shiftAmount,
                    _shiftDuration));
                routine.StateChangeNotifier.Subscribe(StateChangeCallback);
                _moveRoutines.Enqueue(routine);
                yield return new WaitForSecondsStageMechanic(this, _waitInterval);
            }

            // The loop has already waited _waitInterval after starting the last block. This extra
            // wait makes the total equal _shiftDuration, so the last shift has completed. With the
            // defaults 0.5 and 0.25 it waits another 0.25 s.
            yield return new WaitForSecondsStageMechanic(this, _shiftDuration - _waitInterval);

            // Walking the array backwards makes the return wave begin at the block that moved
            // last.
            for (int i = _scoreBlocks.Length - 1; i >= 0; i--)
            {
                SafeCoroutine routine = this.StartSafeCoroutine(MoveBlockRoutine(
                    _scoreBlocks[i],
                    _scoreBlocks[i].position,
                    _scoreBlocks[i].position - Vector3.right * _shiftAmount,
                    _shiftDuration));
                routine.StateChangeNotifier.Subscribe(StateChangeCallback);
                _moveRoutines.Enqueue(routine);
                yield return new WaitForSecondsStageMechanic(this, _waitInterval);
            }

            yield return new WaitForSecondsStageMechanic(this, _shiftDuration - _waitInterval);
        }
    }

    IEnumerator MoveBlockRoutine(Rigidbody block, Vector3 from, Vector3 to, float duration)
    {
        float timer = 0f;

        while (timer < duration)
        {
            // Unlike the other movers here, this timer is not clamped, so the final step can pass
            // a ratio above 1 to SmoothLerpAmount. Vector3.Lerp then clamps its t to the 0..1
            // range.
            timer += Time.fixedDeltaTime;
            float lerpAmount = MathHelper.SmoothLerpAmount(timer / duration);
            block.MovePosition(Vector3.Lerp(from, to, lerpAmount));
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Dequeues the oldest tracked routine whenever any subscribed routine reports Killed. This
    /// relies on routines ending in the order they were started.
    /// </summary>
    private void StateChangeCallback(SafeCoroutineState state)
    {
        if (state == SafeCoroutineState.Killed)
        {
            _moveRoutines.Dequeue();
        }
    }

    protected override void PauseImplementation()
    {
        _coroutine.Pause();

        foreach (SafeCoroutine routine in _moveRoutines)
        {
            if (routine != null && routine.IsRunning)
                routine.Pause();
        }
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();

        foreach (SafeCoroutine routine in _moveRoutines)
        {
            if (routine != null && routine.IsPaused)
                routine.Resume();
        }
    }
}
