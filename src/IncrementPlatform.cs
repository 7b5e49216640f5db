using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Platform that moves around a rectangular path.
/// </summary>
public class IncrementPlatform : StageMechanic {

    /// <summary>
    /// Size of the path. Number of times it repeats in x and y before being a continuous shape.
    /// </summary>
    public Vector2 _pathSize = new Vector2(16, 3);
    /// <summary>
    /// Duration of the path in seconds, starts at 0, goes until (0.5, 0.5), then goes to 1 and ends at the start.
    /// </summary>
    public float _pathDuration = 10f;
    /// <summary>
    /// Direction of the path. Should always be 1 or -1.
    /// </summary>
    public int _pathDir = 1;
    /// <summary>
    /// Initial position alongs the path.
    /// </summary>
    public float _initPosOnPath;

    /// <summary>
    /// Current position along the path.
    /// </summary>
    private float _posOnPath;
    /// <summary>
    /// Size of the platform.
    /// </summary>
    private Vector3 _size;
    /// <summary>
    /// Rigidbody.
    /// </summary>
    private Rigidbody _rigidbody;

    private float _pathXAmount;
    private float _pathYAmount;

    private Quaternion _baseRotation;
    private Quaternion _rotatedRotation;

    private bool _instantiatePlatforms = true;

    private void Awake() {
        _size = GetComponent<BoxCollider>().size;
        _rigidbody = GetComponent<Rigidbody>();
        // These values split each half of the loop between the horizontal run and the vertical
        // run, in proportion to their lengths. For the default 16 by 3 this gives 0.842 and 0.158.
        _pathXAmount = _pathSize.x / (_pathSize.x + _pathSize.y);
        _pathYAmount = _pathSize.y / (_pathSize.x + _pathSize.y);
        _baseRotation = transform.rotation;
        _rotatedRotation = _baseRotation * Quaternion.Euler(0, 90, 0);
        _posOnPath = _initPosOnPath;
    }

    /// <summary>
    /// In start, instantiate the other platforms and place this one on the path.
    /// </summary>
    private IEnumerator Start() {
        // Set before cloning, so the copies start paused as well.
        _paused = true;
        if (_instantiatePlatforms) {
            // Instantiate 3 more platforms, along the position of the current path.
            for (int i = 1; i < 4; ++i) {
                // Copies are made from this object, so the flag is cleared on each copy to keep
                // them from cloning again.
                IncrementPlatform platform = Instantiate(gameObject).GetComponent<IncrementPlatform>();
                platform.transform.SetParent(transform.parent);
                platform._instantiatePlatforms = false;
                // Four platforms are spread a quarter of the loop apart. A start of 0.9 gives
                // copies at 0.15, 0.4 and 0.65.
                platform._posOnPath = (_initPosOnPath + ((float) i / 4)) % 1;
            }
        }
        transform.position = GetPosition(_posOnPath);
        // Rotated while on the vertical run of either half, so the platform turns at the corners.
        transform.rotation = _posOnPath * 2 % 1 < _pathXAmount ? _baseRotation : _rotatedRotation;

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

        // Only the wrap for the current direction applies, so _pathDir must be 1 or -1 for the
        // position to stay in 0..1.
        _posOnPath += Time.fixedDeltaTime / _pathDuration * _pathDir;
        if (_posOnPath >= 1 && _pathDir > 0) {
            _posOnPath--;
        }
        if (_posOnPath <= 0 && _pathDir < 0) {
            _posOnPath++;
        }

        _rigidbody.MovePosition(GetPosition(_posOnPath));
        Quaternion rot = _posOnPath * 2 % 1 < _pathXAmount ? _baseRotation : _rotatedRotation;
        _rigidbody.MoveRotation(Quaternion.Lerp(_rigidbody.rotation, rot, 5 * Time.fixedDeltaTime));
    }

    /// <summary>
    /// Given a position along the path, get the world space position.
    /// </summary>
    private Vector3 GetPosition(float posOnPath) {
        float x;
        float y;
        if (posOnPath < 0.5) {
            float adjPosOnPath = posOnPath * 2;
            // Mathf.Lerp clamps, so within each half only one axis changes at a time. x fills
            // first, and y starts only once x is complete.
            x = Mathf.Lerp(0, _pathSize.x, adjPosOnPath / _pathXAmount);
            y = Mathf.Lerp(0, _pathSize.y, (adjPosOnPath - _pathXAmount) / _pathYAmount);
        } else {
            float adjPosOnPath = (posOnPath - 0.5f) * 2;
            x = Mathf.Lerp(0, _pathSize.x, 1 - adjPosOnPath / _pathXAmount);
            y = Mathf.Lerp(0, _pathSize.y, 1 - (adjPosOnPath - _pathXAmount) / _pathYAmount);
        }

        // The path hangs below the player's stage base by half the platform depth, centred on x.
        // z stays put.
        Vector3 basePosition = GetComponentInParent<InstantiatedStage>()._basePosition;
        return new Vector3(basePosition.x - _pathSize.x / 2 + x, basePosition.y - _size.z / 2 - y, transform.position.z);
    }

    protected override void PauseImplementation() { }
    protected override void ResumeImplementation() { }
}
