/*
 * Drives two rows of rigidbody segments that move in opposite directions along z. After the stage
 * starts and a 1.5 s delay, each cycle takes the head segment of each queue and drops both
 * together for 0.75 s. It then teleports them to their row's start position, shifted by the stage
 * offset, and puts them at the tail of their queue. Finally it slides every front segment forward
 * 3 units and every back segment backward 3 units over 1 s, then waits 2.75 s. The slide
 * coroutines are kept in _moveRoutines so that pausing and resuming reach them as well as the main
 * loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class Scissors : StageMechanic
{
    public Rigidbody[] _frontQueueGos;
    public Rigidbody[] _backQueueGos;
    public Vector3 _frontQueueStartPos;
    public Vector3 _backQueueStartPos;

    SafeCoroutine _coroutine;
    /// <summary>
    /// Holds live slide routines in start order. StateChangeCallback drops entries from the head,
    /// and the pause and resume loops walk whatever is still here.
    /// </summary>
    Queue<SafeCoroutine> _moveRoutines = new Queue<SafeCoroutine>();

    Queue<Rigidbody> _frontQueue;
    Queue<Rigidbody> _backQueue;

    void Start()
    {
        _frontQueue = new Queue<Rigidbody>(_frontQueueGos);
        _backQueue = new Queue<Rigidbody>(_backQueueGos);

        _coroutine = this.StartSafeCoroutine(MainRoutine());
    }

    IEnumerator MainRoutine()
    {
        var stage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(stage._playerIndex);

        // Read once, after the stage has started. Every later reset position adds this same
        // offset.
        var stageOffset = Player.GetPlayer(stage._playerIndex)._runController.GetStageOffset();

        yield return new WaitForSecondsStageMechanic(this, 1.5f);

        while (true)
        {

            var frontSegment = _frontQueue.Dequeue();
            var backSegment = _backQueue.Dequeue();

            // The main loop waits here until both dropped segments finish falling. Only then are
            // they moved back and re-queued.
            yield return this.StartSafeCoroutine(FallRoutine(new Rigidbody[2] { frontSegment, backSegment }, 0.75f));

            // This sets the transform directly, so it is an instant jump rather than a physics
            // move. The slide that follows then carries the segment on from the row start.
            frontSegment.transform.position = _frontQueueStartPos + stageOffset;
            backSegment.transform.position = _backQueueStartPos + stageOffset;

            _frontQueue.Enqueue(frontSegment);
            _backQueue.Enqueue(backSegment);

            // Every segment in the queue gets a slide, including the one just re-queued. Each
            // MoveSegmentRoutine captures its own start position, so the 3-unit step is relative
            // to where that segment is now.
            foreach (Rigidbody segment in _frontQueue)
            {
                SafeCoroutine moveRoutine = this.StartSafeCoroutine(MoveSegmentRoutine(segment, Vector3.forward * 3f));
                moveRoutine.StateChangeNotifier.Subscribe(StateChangeCallback);
                _moveRoutines.Enqueue(moveRoutine);
            }

            foreach (Rigidbody segment in _backQueue)
            {
                SafeCoroutine moveRoutine = this.StartSafeCoroutine(MoveSegmentRoutine(segment, Vector3.back * 3f));
                moveRoutine.StateChangeNotifier.Subscribe(StateChangeCallback);
                _moveRoutines.Enqueue(moveRoutine);
            }

            yield return new WaitForSecondsStageMechanic(this, 2.75f);
        }
    }

    IEnumerator MoveSegmentRoutine(Rigidbody segment, Vector3 offset)
    {
        float timer = 0f;
        float duration = 1f;
        Vector3 originalPos = segment.position;

        while (timer < duration)
        {
            // Clamping to duration makes the last step land on exactly timer/duration = 1.
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            float alpha = MathHelper.SmoothLerpAmount(timer / duration);
            segment.MovePosition(originalPos + (offset * alpha));
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator FallRoutine(Rigidbody[] segments, float duration)
    {
        // ySpeed grows by 9.81 × fixedDeltaTime each step before the move is applied. Over 0.75 s
        // the drop is roughly ½·9.81·0.75², or about 2.8 units.
        float gravity = 9.81f;
        float ySpeed = 0f;

        float timer = 0f;
        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            ySpeed -= gravity * Time.fixedDeltaTime;

            foreach (Rigidbody rb in segments)
            {
                rb.MovePosition(rb.position + ySpeed * Vector3.up * Time.fixedDeltaTime);
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Removes the oldest queued routine rather than the one that reported. The queue therefore
    /// matches the running set only while routines are killed in the order they were started.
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
