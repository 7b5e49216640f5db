using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

/// <summary>
/// Flip over the platform.
/// </summary>
public class FlipOver : StageMechanic {

    /// <summary>
    /// Offset for when to flip over.
    /// </summary>
    public float _flipOffset;
    /// <summary>
    /// Flip delay.
    /// </summary>
    public float _flipDelay;
    /// <summary>
    /// Duration of the flip.
    /// </summary>
    public float _flipDuration;

    private Rigidbody _rigidbody;
    private SafeCoroutine _coroutine;
    private SafeCoroutine _flipRoutine;

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Starts the flip over sequence
    /// </summary>
    private void Start() {
        _coroutine = StartSafeCoroutine(StartRoutine());
    }

    /// <summary>
    /// Starts the routine.
    /// </summary>
    private IEnumerator StartRoutine() {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        // _flipOffset delays the first flip so that platforms can alternate.
        yield return new WaitForSecondsStageMechanic(this, _flipOffset);

        while (true) {
            // A flip starts every _flipDelay seconds. If _flipDelay is shorter than _flipDuration,
            // flips overlap and fight over the rotation.
            _flipRoutine = StartSafeCoroutine(Flip());
            yield return new WaitForSecondsStageMechanic(this, _flipDelay);
        }
    }

    /// <summary>
    /// Flip over on the pivot.
    /// </summary>
    private IEnumerator Flip() {
        Quaternion startRot = transform.rotation;
        // Each flip turns 180 degrees about local x from wherever the platform currently is, so
        // consecutive flips alternate faces.
        Quaternion endRot = transform.rotation * Quaternion.AngleAxis(180, Vector3.right);
        float timer = 0;
        while (timer < _flipDuration) {
            timer = Mathf.Min(timer + Time.deltaTime, _flipDuration);
            float amount = MathHelper.SmoothLerpAmount(timer / _flipDuration);
            _rigidbody.MoveRotation(Quaternion.Lerp(startRot, endRot, amount));
            yield return new WaitForFixedUpdate();
        }
    }

    protected override void PauseImplementation() {
        _coroutine.Pause();
        // Only one flip routine is tracked. Pause and resume only touch the latest one.
        if (_flipRoutine != null && _flipRoutine.IsRunning) {
            _flipRoutine.Pause();
        }
    }

    protected override void ResumeImplementation() {
        _coroutine.Resume();
        if (_flipRoutine != null && _flipRoutine.IsPaused) {
            _flipRoutine.Resume();
        }
    }
}
