using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

/// <summary>
/// Platform that changes rotation.
/// </summary>
public class EntropyPlatform : StageMechanic {

    /// <summary>
    /// Duration it takes for an entropy cycle to complete, between 0 and destination and back.
    /// </summary>
    public float _entropyCycleDuration;
    /// <summary>
    /// Initial offset for entropic cycles.
    /// </summary>
    public float _entropyCycleOffset;
    /// <summary>
    /// Maximum extents of the entropy in position or rotation.
    /// </summary>
    public float _entropyExtents;

    private float _entropyCyclePosition;

    private Vector3 _initPosition;
    private Quaternion _initRot;
    private Rigidbody _rigidbody;

    private RandomHelper _randomHelper;
    private Vector2 _destOffset;
    private Quaternion _destRotation;
    private Vector2 _currentOffset;
    private float _updateTimer;

    private SafeCoroutine _coroutine;

    /// <summary>
    /// In start, store the initial transform, set up rigidbody and initial offset.
    /// </summary>
    private IEnumerator Start() {
        _initPosition = transform.position;
        _initRot = transform.rotation;
        _rigidbody = GetComponent<Rigidbody>();

        // The seed comes from the z position, so the wobble sequence is repeatable per platform
        // location. Platforms with the same whole z share a pattern.
        _randomHelper = new RandomHelper((int) transform.position.z);

        _entropyCyclePosition = _entropyCycleOffset;

        // The first target is applied immediately and FixedUpdate runs once, so the platform shows
        // its offset pose before the stage starts.
        UpdateOffset();
        _currentOffset = _destOffset;
        FixedUpdate();

        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        _coroutine = StartSafeCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine() {
        while (true) {
            _entropyCyclePosition += Time.deltaTime;
            if (_entropyCyclePosition > _entropyCycleDuration) {
                _entropyCyclePosition -= _entropyCycleDuration;
            }

            _updateTimer += Time.deltaTime;
            // New random targets are picked at most about 13 times a second. FixedUpdate eases
            // toward them in between.
            if (_updateTimer > 0.075f) {
                UpdateOffset();
                _updateTimer = 0;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Updates the rotation offset.
    /// </summary>
    private void UpdateOffset() {
        // A sine mapped to 0..1 and then cubed keeps the platform near its rest pose for most of
        // the cycle, with short strong bursts.
        float lerpAmount = ((Mathf.Sin((_entropyCyclePosition / _entropyCycleDuration) * Mathf.PI * 2)) + 1) * 0.5f;
        lerpAmount = Mathf.Pow(lerpAmount, 3);
        _destOffset = _randomHelper.GetDirectionVector() * lerpAmount * _entropyExtents;
        _destRotation = Quaternion.Lerp(_initRot, _randomHelper.GetRotation(), lerpAmount);
    }

    /// <summary>
    /// FixedUpdate.
    /// </summary>
    private void FixedUpdate() {
        if (_paused) {
            return;
        }

        // Exponential easing at rate 5 smooths each jump between random targets. Rotation is
        // applied without easing.
        _currentOffset = Vector2.Lerp(_currentOffset, _destOffset, 5 * Time.fixedDeltaTime);
        _rigidbody.MovePosition(_initPosition + new Vector3(_currentOffset.x, _currentOffset.y, 0));
        _rigidbody.MoveRotation(_destRotation);
    }

    protected override void PauseImplementation() {
        _coroutine.Pause();
    }

    protected override void ResumeImplementation() {
        _coroutine.Resume();
    }
}
