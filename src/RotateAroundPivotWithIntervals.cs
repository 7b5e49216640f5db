/*
 * After this player's stage starts and _offset seconds pass, repeatedly swings the object around
 * _pivot by _angles over _rotationDuration, then waits _pauseDuration. _waitOnStart adds one pause
 * before the first swing, and _backAndForth reverses direction after each pause. Pause and resume
 * act on the outer coroutine.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class RotateAroundPivotWithIntervals : StageMechanic
{
    public Transform _pivot;

    public Vector3 _angles;

    public float _rotationDuration, _pauseDuration;

    public float _offset;

    public bool _smoothRotation;

    public bool _waitOnStart;

    public bool _backAndForth;

    private Rigidbody _rigidbody;

    private SafeCoroutine _coroutine;

    private bool _rotateForwards = true;

    private void Start()
    {
        _coroutine = this.StartSafeCoroutine(StartRoutine());       
    }

    private IEnumerator StartRoutine()
    {
        _rigidbody = GetComponent<Rigidbody>();

        var playerIndex = transform.GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        yield return new WaitForSecondsStageMechanic(this, _offset);

        if (_waitOnStart)
        {
            yield return new WaitForSecondsStageMechanic(this, _pauseDuration);
        }

        while (true)
        {
            Vector3 angles = _angles;
            if (!_rotateForwards)
            {
                angles *= -1;
            }
            yield return this.StartSafeCoroutine(Rotate(angles));
            yield return new WaitForSecondsStageMechanic(this, _pauseDuration);
            if(_backAndForth)
            {
                // Toggled after the pause, so the next swing retraces this one.
                _rotateForwards = !_rotateForwards;
            }
        }
    }

    private IEnumerator Rotate(Vector3 angles)
    {
        // Each step is computed from this start point, not from the last step, so the swing ends
        // exactly at the full angle: angles (0,90,0) at t 0.5 put the object 45 degrees round.
        Vector3 oldPos = transform.position;

        float timer = 0f;
        // With a zero _rotationDuration no step runs and the swing is skipped.
        while (timer < _rotationDuration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, _rotationDuration);
            float t = timer / _rotationDuration;
            if (_smoothRotation)
            {
                t = MathHelper.SmoothLerpAmount(t);
            }
            // _pivot is read every step, so a moving pivot is followed.
            Vector3 position = MathHelper.RotatePointAroundPivot(oldPos, _pivot.position, Quaternion.Euler(angles * t));

            if (_rigidbody)
            {
                _rigidbody.MovePosition(position);
            }
            else
            {
                transform.position = position;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    protected override void PauseImplementation()
    {
        _coroutine.Pause();
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();
    }
}
