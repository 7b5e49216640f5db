/*
 * Moves a stage object up and down along a looping curve once its player's stage has started,
 * driving the Rigidbody each physics step from a base position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bumper : StageMechanic
{
    public float _duration;
    public AnimationCurve _recoilCurve;
    public float _speed = 0.75f;
    private float _recoilTimer;
    private Rigidbody _rigidbody;
    private CachableTransformation _cachableTransformation;

    private Vector3 _basePos;
    IEnumerator Start()
    {
        _paused = true;
        _rigidbody = GetComponent<Rigidbody>();
        _cachableTransformation = GetComponent<CachableTransformation>();
        _basePos = transform.position;
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        _paused = false;
    }
    void FixedUpdate()
    {
        if(_paused)
        {
            return;
        }
        // The timer advances at _speed per second and wraps at _duration: with _duration 1, _speed
        // 0.75 and a 0.02 s step, it gains 0.015 per step and wraps after about 67 steps.
        _recoilTimer = (_recoilTimer + Time.fixedDeltaTime * _speed) % _duration;
        Vector3 recoilPosition = Vector3.up * _recoilCurve.Evaluate(_recoilTimer);

        // When present, the CachableTransformation's CachedPosition is the base instead of the
        // position recorded in Start.
        if(_cachableTransformation != null)
        {
            _rigidbody.MovePosition(_cachableTransformation.CachedPosition + recoilPosition);
        }
        else
        {
            _rigidbody.MovePosition(_basePos + recoilPosition);
        }        
    }

    protected override void PauseImplementation()
    {
        
    }

    protected override void ResumeImplementation()
    {

    }
}
