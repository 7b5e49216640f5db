/*
 * Swings the object between two positions and two rotations forever, resting between legs, once
 * the player's stage has started. In relative mode the endpoints are offsets from the current
 * position and rotation in the chosen space. Otherwise they are offsets from the stage offset,
 * with absolute angles. SetPosition and SetRotation are the only write path: they do nothing while
 * disabled, update the cache, and then move the rigidbody or set the transform. OnLoopComplete
 * fires at the end of every leg.
 */
using System;
using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

public class MoveBackAndForth : CachableTransformation
{
    private bool _enabled = true;
    public Action OnLoopComplete;
    public Vector3 _startPosition;
    public Vector3 _endPosition;
    public Vector3 _startAngles;
    public Vector3 _endAngles;
    public float _duration;
    public float _restDuration;
    public float _offset;
    public bool _relative;
    public Space _moveSpace;
    public bool _noSmoothing;

    bool _trippingFixAttached;

    Quaternion _startRotation;
    Quaternion _endRotation;

    Rigidbody _rigidbody;

    SafeCoroutine _coroutine;

    void Start()
    {
		_coroutine = StartSafeCoroutine(StartRoutine());
    }

	IEnumerator StartRoutine()
	{
        _rigidbody = GetComponent<Rigidbody>();
        // This only logs. With a rigidbody, the setters write world values and ignore the local
        // space.
        if (_moveSpace == Space.Self && _rigidbody != null)
        {
            Debug.LogError("Space.Self as move space is not supported with rigidbodies");
        }

        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;

        Vector3 startPosition = _startPosition;
        Vector3 endPosition = _endPosition;
        if (_relative)
        {
            Vector3 currentLocalOffset = _moveSpace == Space.Self ? transform.localPosition : transform.position;
            startPosition += currentLocalOffset;
            endPosition += currentLocalOffset;
            Quaternion currentRotation = _moveSpace == Space.Self ? transform.localRotation : transform.rotation;
            _startRotation = currentRotation * Quaternion.Euler(_startAngles);
            _endRotation = currentRotation * Quaternion.Euler(_endAngles);
        }
        else
        {
            Vector3 stageOffset = Player.GetPlayer(playerIndex)._runController.GetStageOffset();
            startPosition += stageOffset;
            endPosition += stageOffset;
            _startRotation = Quaternion.Euler(_startAngles);
            _endRotation = Quaternion.Euler(_endAngles);
        }

        // The object is placed at the offset point before the stage starts, always on the smoothed
        // curve. For example, _offset 1 with _duration 4 gives SmoothLerpAmount(0.25), about 0.09
        // of the way.
        SetPosition(Vector3.Lerp(startPosition, endPosition, MathHelper.SmoothLerpAmount(_offset / _duration)), true);
        SetRotation(Quaternion.Lerp(_startRotation, _endRotation, MathHelper.SmoothLerpAmount(_offset / _duration)), true);

        yield return new WaitForStageStart(playerIndex);

        // Only this first leg starts partway through. Later legs start at zero and alternate
        // between end-to-start and start-to-end.
        yield return StartSafeCoroutine(Move(startPosition, endPosition, _startRotation, _endRotation, _offset));
        yield return new WaitForSecondsStageMechanic(this, _restDuration);
		while (true)
		{
            yield return StartSafeCoroutine(Move(endPosition, startPosition, _endRotation, _startRotation, 0));
            yield return new WaitForSecondsStageMechanic(this, _restDuration);
            yield return StartSafeCoroutine(Move(startPosition, endPosition, _startRotation, _endRotation, 0));
            yield return new WaitForSecondsStageMechanic(this, _restDuration);
        }
    }

	IEnumerator Move(Vector3 startPos, Vector3 endPos, Quaternion startRot, Quaternion endRot, float initOffset = 0)
    {
        // If initOffset is at least _duration, the loop never runs and the leg ends at once, still
        // invoking OnLoopComplete.
        float timer = initOffset;
        while (timer < _duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, _duration);
            float smoothingLerpAmount;
            if (_noSmoothing)
            {
                smoothingLerpAmount = (timer / _duration);
            }
            else
            {
                smoothingLerpAmount = MathHelper.SmoothLerpAmount(timer / _duration);
            }
            Vector3 lerp = Vector3.Lerp(startPos, endPos, smoothingLerpAmount);
            Quaternion rotation = Quaternion.Lerp(startRot, endRot, smoothingLerpAmount);
            // Channels that do not change are not written, so a rotation-only setup leaves the
            // position untouched.
            if (startPos != endPos)
            {
                SetPosition(lerp);
            }
            if (startRot != endRot)
            {
                SetRotation(rotation);
            }
            yield return new WaitForFixedUpdate();
        }
        OnLoopComplete?.Invoke();
    }

    private void SetPosition(Vector3 position, bool instant = false)
    {
        if (!_enabled)
        {
            return;
        }
        CachedPosition = position;
        if (_cacheOnly)
        {
            return;
        }

        if (_rigidbody)
        {
            // Instant placement sets the transform directly, because MovePosition only takes
            // effect during the physics step.
            if (instant)
            {
                transform.position = position;
            }
            else
            {
                _rigidbody.MovePosition(position);
            }
            return;
        }

        if (_moveSpace == Space.Self)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }

    private void SetRotation(Quaternion rotation, bool instant = false)
    {
        if (!_enabled)
        {
            return;
        }
        CachedRotation = rotation;
        if (_cacheOnly)
        {
            return;
        }

        if (_rigidbody)
        {
            if (instant)
            {
                transform.rotation = rotation;
            }
            else
            {
                _rigidbody.MoveRotation(rotation);
            }
            return;
        }

        if (_moveSpace == Space.Self)
        {
            transform.localRotation = rotation;
        }
        else
        {
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Disabling only blocks the writes. The coroutine keeps running, so re-enabling picks up at
    /// the current point in the cycle.
    /// </summary>
    public void Enable(bool enable)
    {
        _enabled = enable;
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
