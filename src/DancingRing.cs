using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ring that flops around at the corners as it goes around.
/// </summary>
public class DancingRing : StageMechanic {

    /// <summary>
    /// Angle of the ring.
    /// </summary>
    public float _angle;
    public float _spinSpeed;

    /// <summary>
    /// Rigidbody.
    /// </summary>
    private Rigidbody _rigidbody;
    /// <summary>
    /// Base rotation of the object.
    /// </summary>
    private Quaternion _baseRot;
    /// <summary>
    /// Timer.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Sets the initial rotation, then waits for stage start.
    /// </summary>
    private IEnumerator Start() {
        _paused = true;
        _baseRot = transform.rotation;
        _rigidbody = GetComponent<Rigidbody>();
        AdjustRotation();

        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        _paused = false;
    }

    /// <summary>
    /// FixedUpdate.
    /// </summary>
    private void FixedUpdate() {
        if (_paused) {
            return;
        }

        _timer += Time.fixedDeltaTime * _spinSpeed;
        AdjustRotation();
    }

    /// <summary>
    /// Adjusts the rotation
    /// </summary>
    private void AdjustRotation() {
        // Both tilt axes (x and z) follow a smoothed ping-pong over one time unit. The second axis
        // is half a unit out of phase, so the tilt sweeps around the ring's corners.
        float x = (MathHelper.SmoothLerpAmount(Mathf.PingPong(_timer, 1f)) - 0.5f) * (_angle);
        // The tilt stays within plus or minus half of _angle degrees.
        float z = (MathHelper.SmoothLerpAmount(Mathf.PingPong(_timer + 0.5f, 1f)) - 0.5f) * (_angle);
        Quaternion rot = _baseRot * Quaternion.Euler(x, 0, z);

        // Without a rigidbody the transform is set directly, which is also how the pose is set
        // before physics starts.
        if (_rigidbody == null) {
            transform.rotation = rot;
        } else {
            _rigidbody.MoveRotation(rot);
        }
    }

    protected override void PauseImplementation() { }
    protected override void ResumeImplementation() { }
}
