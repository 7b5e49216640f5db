/*
 * After the player's stage starts, plays an animation curve over _duration again and again. At
 * each fixed step it moves the object from its start position along one axis by the curve's value.
 * _offset starts the first cycle partway through, and pause and resume are forwarded to the
 * coroutine.
 */
using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

public class MoveWithCurve : StageMechanic
{
    public float _duration;
    public float _offset;
    public AnimationCurve _curve;
    public Axis _axis;
    public Vector3 _customAxis;

    private Vector3 _initPosition;

    Vector3 _vectorAxis;

    SafeCoroutine _coroutine;

    void Start()
    {
        _initPosition = transform.position;

        switch (_axis)
        {
            case Axis.X: _vectorAxis = Vector3.right; break;
            case Axis.Y: _vectorAxis = Vector3.up; break;
            case Axis.Z: _vectorAxis = Vector3.forward; break;
            // The custom axis is not normalized, so its length scales the curve values.
            case Axis.Custom: _vectorAxis = _customAxis; break;
        }

        _coroutine = StartSafeCoroutine(MoveRoutine());
    }

    IEnumerator MoveRoutine()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        float timer = _offset;
        while (true)
        {
            while (timer < _duration)
            {
                timer = Mathf.Min(timer + Time.fixedDeltaTime, _duration);
                float lerp = timer / _duration;
                transform.position = _initPosition + _vectorAxis * _curve.Evaluate(lerp);
                yield return new WaitForFixedUpdate();
            }
            // The timer is clamped, so this gives 0 after a normal cycle. An _offset larger than
            // _duration is reduced by whole cycles without moving; an offset of 5 with a duration
            // of 2 starts at 1.
            timer -= _duration;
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
