/*
 * Moves the object around a closed loop of nodes, one segment per Move call, once the player's
 * stage has started. Nodes are offsets from either the object's start position or the stage
 * offset. The loop length, including the closing segment, is summed once so the duration can be
 * split by segment length. An optional second coroutine shifts _duration linearly toward
 * _endDuration, and each new segment reads the current value. Pause and resume are forwarded to
 * both coroutines.
 */
using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

public class MoveAlongPath : CachableTransformation
{
    public float _duration;
    public float _endDuration;
    public float _durationChangeInterval;
    public float _restDuration;
    public Vector3[] _nodes;
    public bool _relative;
    public bool _scaleDurationWithLength;
    public bool _smooth;
    public bool _rotateWithPath;

    private Rigidbody _rigidbody;
    private Vector3 _initPos;
    private int _curNodeIndex;
    float _totalLength;

    SafeCoroutine _coroutine;
    SafeCoroutine _changeRoutine;

    void Start()
    {
        _coroutine = StartSafeCoroutine(StartRoutine());
    }

    IEnumerator StartRoutine()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        _rigidbody = GetComponent<Rigidbody>();
        _initPos = _relative ? transform.position : Player.GetPlayer(playerIndex)._runController.GetStageOffset();
        // Here i % length wraps the last pass back to node 0, so three nodes add the segments 0 to
        // 1, 1 to 2 and 2 to 0.
        for (int i = 1; i <= _nodes.Length; i++)
        {
            _totalLength += (_nodes[i % _nodes.Length] - _nodes[i - 1]).magnitude;
        }

        yield return new WaitForStageStart(playerIndex);

        if (_durationChangeInterval != 0)
        {
            _changeRoutine = StartSafeCoroutine(ChangeDuration());
        }

        while (true)
        {
            // Without scaling, every segment gets an equal share; a duration of 6 with three nodes
            // gives 2 seconds each.
            float durationPerNode = _duration / _nodes.Length;
			if (_scaleDurationWithLength)
            {
				// With scaling, the segment ending at the current node gets its share of the loop;
				// a segment of 2 in a loop of 8 takes a quarter of _duration.
				durationPerNode = _duration * GetCurrentSegmentFraction();
            }
            // Each move starts from the transform's current position, so the first one runs from
            // wherever the object stands to the first node.
            yield return StartSafeCoroutine(Move(transform.position, _initPos + _nodes[_curNodeIndex], durationPerNode));
			if (_restDuration != 0)
            {
                yield return new WaitForSecondsStageMechanic(this, _restDuration);
            }
            _curNodeIndex = (_curNodeIndex + 1) % _nodes.Length;
        }
    }

    IEnumerator ChangeDuration()
    {
        float timer = 0;
        float startDuration = _duration;

        while (timer < _durationChangeInterval)
        {
            // Clamping the timer makes the last frame set _duration exactly to _endDuration before
            // the loop ends.
            timer = Mathf.Min(timer + Time.deltaTime, _durationChangeInterval);
            float lerpAmount = timer / _durationChangeInterval;
            _duration = Mathf.Lerp(startDuration, _endDuration, lerpAmount);
            yield return null;
        }
    }

    IEnumerator Move(Vector3 startPos, Vector3 endPos, float duration)
    {
        float timer = 0;
        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            float lerpAmount = timer / duration;
			if (_smooth)
            {
                lerpAmount = MathHelper.SmoothLerpAmount(lerpAmount);
            }
            Vector3 lerp = Vector3.Lerp(startPos, endPos, lerpAmount);
            Quaternion newRotation = transform.rotation;
            // LookRotation needs a nonzero direction, so a zero-length segment keeps the current
            // rotation.
            if (endPos != startPos)
            {
                newRotation = Quaternion.LookRotation(endPos - startPos);
            }
            // The rotation eases toward the segment direction by five times the fixed step each
            // step, independently of the position lerp.
            Quaternion slerp = Quaternion.Lerp(transform.rotation, newRotation, 5 * Time.fixedDeltaTime);

            CachedPosition = lerp;
            CachedRotation = slerp;

            if (!_cacheOnly)
            {
                if (_rigidbody)
                {
                    _rigidbody.MovePosition(lerp);
                    if (_rotateWithPath)
                    {
                        _rigidbody.MoveRotation(slerp);
                    }
                }
                else
                {
                    transform.position = lerp;
                    if (_rotateWithPath)
                    {
                        transform.rotation = slerp;
                    }
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    float GetCurrentSegmentFraction()
    {
        int previousNodeIndex = _curNodeIndex - 1;
        if (previousNodeIndex < 0)
        {
            previousNodeIndex += _nodes.Length;
        }
        Vector3 previousPos = _nodes[previousNodeIndex];

        Vector3 nextPos = _nodes[_curNodeIndex];

        return (nextPos - previousPos).magnitude / _totalLength;
    }

    protected override void PauseImplementation()
    {
        _coroutine.Pause();
        if (_changeRoutine != null && _changeRoutine.IsRunning)
        {
            _changeRoutine.Pause();
        }
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();
        if (_changeRoutine != null && _changeRoutine.IsPaused)
        {
            _changeRoutine.Resume();
        }
    }
}
