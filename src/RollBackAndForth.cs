/*
 * Rolls an object back and forth between its start point and a point _distance ahead, spinning it
 * as a wheel of _diameter would. StartRoutine computes both ends, poses the object at the _offset
 * point, waits for this player's stage to start, finishes that first leg and then chains Roll legs
 * forever. Pause and resume act on that outer coroutine.
 */
using System;
using Edelweiss.Coroutine;
using UnityEngine;

public class RollBackAndForth : StageMechanic
{
    public float _diameter, _distance, _duration, _offset;

    [Tooltip("Rotation required so the object's forward vector aligns with the direction to roll in. Leave blank if the object is already facing that way.")]
    public Vector3 _anglesToFaceForward;

    private Rigidbody _rigidbody;

    private Quaternion _refRotation;

    private SafeCoroutine _coroutine;

    private void Start()
    {
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    private System.Collections.IEnumerator StartRoutine()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _refRotation = Quaternion.Euler(_anglesToFaceForward);
        Vector3 startPos = transform.position;
        // Forward comes from the object's rotation combined with _refRotation, so
        // _anglesToFaceForward sets the rolling direction.
        Vector3 endPos = transform.position + transform.rotation * _refRotation * Vector3.forward * _distance;
        // Example: _duration 4 and _offset 1 give the smoothed 0.25 point; the first Roll starts
        // its timer at 1, so motion continues from there.
        Vector3 offsetPos = startPos + (endPos - startPos) * MathHelper.SmoothLerpAmount(_offset / _duration);
        Quaternion rotation = GetRotation(offsetPos, transform.position, 1);
        SetPositionAndRotation(offsetPos, rotation, instant: true);
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        yield return this.StartSafeCoroutine(Roll(startPos, endPos, 1, _offset));
        while (true)
        {
            yield return this.StartSafeCoroutine(Roll(endPos, startPos, -1));
            yield return this.StartSafeCoroutine(Roll(startPos, endPos, 1));
        }
    }

    private System.Collections.IEnumerator Roll(Vector3 startPos, Vector3 endPos, int dir, float initOffset = 0f)
    {
        float timer = initOffset;
        Vector3 prevPos = transform.position;
        do
        {
            // Clamping lands the last step exactly on endPos; the do-while still takes one step if
            // initOffset already reaches _duration.
            timer = Mathf.Min(timer + Time.fixedDeltaTime, _duration);
            float t = MathHelper.SmoothLerpAmount(timer / _duration);
            Vector3 newPos = Vector3.Lerp(startPos, endPos, t);
            Quaternion rotation = GetRotation(newPos, prevPos, dir);
            SetPositionAndRotation(newPos, rotation);
            prevPos = newPos;
            yield return new WaitForFixedUpdate();
        }
        while (timer < _duration);
    }

    private Quaternion GetRotation(Vector3 newPos, Vector3 prevPos, int dir)
    {
        // The angle is distance over circumference times 360, so diameter 1 and a 0.5 step give
        // about 57.3 degrees; dir flips the axis for the return leg.
        return base.transform.rotation * Quaternion.AngleAxis((newPos - prevPos).magnitude / ((float)Math.PI * _diameter) * 360f, _refRotation * Vector3.right * dir);
    }

    private void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool instant = false)
    {
        if (_rigidbody && !instant)
        {
            _rigidbody.MovePosition(position);
            _rigidbody.MoveRotation(rotation);
        }
        else
        {
            base.transform.position = position;
            base.transform.rotation = rotation;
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
