using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

/// <summary>
/// Bump into the ghost leg.
/// </summary>
public class GhostLegBumper : StageMechanic {

    /// <summary>
    /// Speed of the bumper.
    /// </summary>
    public float _speed;
    /// <summary>
    /// Direction of the bumper.
    /// </summary>
    public Vector3 _direction;
    /// <summary>
    /// Length of the ghost leg.
    /// </summary>
    public float _legLength;
    /// <summary>
    /// Wrap point for the ghost leg.
    /// </summary>
    public float _wrapPoint;

    /// <summary>
    /// Current speed.
    /// </summary>
    private float _curSpeed;
    /// <summary>
    /// Coroutine.
    /// </summary>
    private SafeCoroutine _coroutine;
    /// <summary>
    /// Rigidbody.
    /// </summary>
    private Rigidbody _rigidbody;
    /// <summary>
    /// Ghost leg intersection.
    /// </summary>
    private GhostLegIntersection _intersection;
    /// <summary>
    /// Can collide with the ghost leg.
    /// </summary>
    private bool _canCollide;

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Starts the bumper.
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

        // Speed is zero until stage start, so FixedUpdate moves nothing earlier even while
        // unpaused.
        _curSpeed = _speed;
        // The short delay keeps intersections the bumper starts on or near from turning it
        // immediately.
        yield return new WaitForSecondsStageMechanic(this, 0.25f);
        _canCollide = true;
    }

    /// <summary>
    /// OnTriggerEnter.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Gimmick") && _canCollide) {
            _intersection = other.GetComponent<GhostLegIntersection>();
        }
    }

    /// <summary>
    /// Move the bumper along the ghost leg.
    /// </summary>
    private void FixedUpdate() {
        if (_paused) {
            return;
        }

        _rigidbody.MovePosition(transform.position + _direction * _curSpeed * Time.fixedDeltaTime);

        if (_intersection != null) {
            // Turns only once the intersection lies directly behind, meaning the bumper has just
            // passed its centre. The exact -1 compare only holds with axis-aligned directions.
            if (Vector3.Dot(_direction, (_intersection.transform.position - transform.position).normalized) == -1) {
                // Takes whichever of the intersection's two directions is not on the current axis.
                _direction = Mathf.Abs(Vector3.Dot(_direction, _intersection._direction1)) == 1 ? _intersection._direction2 : _intersection._direction1;
                // Snaps to the half-unit grid so the bumper stays on the leg after turning.
                transform.position = transform.position.Round(0.5f);
                _intersection = null;
            }
        }

        // Leaving past _wrapPoint on z jumps forward one leg length, so the leg loops endlessly.
        if (transform.position.z < _wrapPoint) {
            transform.position += Vector3.forward * _legLength;
        }
    }

    protected override void PauseImplementation() {
        if (_coroutine != null && _coroutine.IsRunning) {
            _coroutine.Pause();
        }
    }

    protected override void ResumeImplementation() {
        if (_coroutine != null && _coroutine.IsPaused) {
            _coroutine.Resume();
        }
    }
}
