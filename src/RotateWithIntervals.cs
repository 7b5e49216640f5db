/*
 * After this player's stage starts and _offset seconds pass, repeatedly turns the object by
 * _angles over _rotationDuration, then waits _pauseDuration. _waitOnStart adds one pause before
 * the first turn, and _backAndForth reverses direction after each pause. Pause and resume act on
 * the outer coroutine.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class RotateWithIntervals : StageMechanic
{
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
                // Toggled after the pause, so the next turn undoes this one.
                _rotateForwards = !_rotateForwards;
            }
        }
    }

    private IEnumerator Rotate(Vector3 angles)
    {
        // Each step is set from this starting rotation, not from the last step, so a turn always
        // ends at exactly initRot times the full angles.
        Quaternion initRot = transform.rotation;
        float timer = 0f;
        while (timer < _rotationDuration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, _rotationDuration);
            float t = timer / _rotationDuration;
            if (_smoothRotation)
            {
                // Smoothing acts on t, which the clamped timer keeps between 0 and 1.
                t = MathHelper.SmoothLerpAmount(t);
            }
            // Right-multiplying turns about the object's own axes: angles (0,90,0) at t 0.5 give a
            // 45 degree yaw from initRot.
            Quaternion rotation = initRot * Quaternion.Euler(angles * t);

            if (_rigidbody)
            {
                _rigidbody.MoveRotation(rotation);
            }
            else
            {
                transform.rotation = rotation;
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
