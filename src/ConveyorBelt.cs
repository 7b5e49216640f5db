using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A conveyor belt.
/// </summary>
public class ConveyorBelt : StageMechanic {

    /// <summary>
    /// Speed at which the conveyor belt will move the player and rotate rolls, in units per second.
    /// </summary>
    public float _speed;

    /// <summary>
    /// Index of the material to offset.
    /// </summary>
    public int _materialIndex;
    /// <summary>
    /// A box that will be moved around the conveyor belt.
    /// </summary>
    [Header("Objects on Conveyor Belt")]
    public Rigidbody _object;
    /// <summary>
    /// Number of objects to instantiate.
    /// </summary>
    public int _objectCount;

    /// <summary>
    /// Length of the conveyor belt.
    /// </summary>
    public float _length;
    /// <summary>
    /// Radius of the curved portion of the conveyor belt.
    /// </summary>
    public float _radius;
    /// <summary>
    /// Circumference of the circle formed by the curved portion of the belt.
    /// </summary>
    private float _c;
    /// <summary>
    /// Full circumference of the conveyor belt.
    /// </summary>
    private float _fullCircumference;
    private Rigidbody[] _objects;

    private Material _material;
    private InstantiatedStage _instantiatedStage;
    private float _objectTimer;
    private Quaternion _baseRot;
    private Transform[] _rolls;

    /// <summary>
    /// Waits for stage start, instantiates any required object, and starts ticking timer.
    /// </summary>
    private IEnumerator Start() {
        // Held paused until the stage starts, so FixedUpdate neither pushes players nor moves
        // boxes before then.
        _paused = true;

        // Belt-local frame: the extra 90 degrees about x maps the path's x/y plane onto the belt,
        // and player pushes use this frame too.
        _baseRot = transform.rotation * Quaternion.Euler(90, 0, 0);

        _c = 2 * Mathf.PI * _radius;
        // One lap is both straight runs plus the two half circles. For example, length 4 and
        // radius 0.5 give 8 + 3.14 = 11.14.
        _fullCircumference = _length * 2 + _c;

        _rolls = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; ++i) {
            _rolls[i] = transform.GetChild(i);
        }

        // Instantiate remaining objects that go around the conveyor belt
        if (_object != null) {
            // At least one slot, so the original box still fits when the count is zero or
            // negative.
            _objects = new Rigidbody[Mathf.Max(1, _objectCount)];
            _objects[0] = _object;

            for (int i = 1; i < _objectCount; ++i) {
                Rigidbody rb = Instantiate(_object, _object.transform.parent);
                _objects[i] = rb;
                // Clones are spread evenly around the lap. With 4 objects they start at 0, 1/4,
                // 1/2 and 3/4 of the full circumference.
                MoveObjectAroundConveyorBelt(rb, _fullCircumference * ((float) i / _objectCount), instant: true);
            }
        }

        _instantiatedStage = GetComponentInParent<InstantiatedStage>();
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        _paused = false;

        Renderer renderer = GetComponent<Renderer>();
        while (true) {
            // The texture scroll and roll spin run per frame, but only after stage start.
            // WaitWhilePaused holds them while paused.
            renderer.materials[_materialIndex].mainTextureOffset -= Vector2.right * _speed * Time.deltaTime;
            foreach (Transform roll in _rolls) {
                roll.Rotate(Vector3.up * 90 * _speed * Time.deltaTime);
            }
            yield return new WaitWhilePaused();
        }
    }

    /// <summary>
    /// Moves objects around the conveyor belt.
    /// </summary>
    private void FixedUpdate() {
        if (_paused) {
            return;
        }

        foreach (Player player in Player.GetPlayers()) {
            if (Physics.Raycast(player.transform.position, -Vector3.up, out RaycastHit hit, player.Radius + 0.1f)) {
                if (hit.transform.gameObject == gameObject) {
                    // The impulse scales with the fixed step, so the push stays the same whatever
                    // the physics rate.
                    player._rigidbody.AddForce(_baseRot * Vector3.right * _speed * Time.fixedDeltaTime * 0.25f, ForceMode.Impulse);
                }
            }
        }

        _objectTimer += _speed * Time.fixedDeltaTime;
        if (_object != null) {
            for (int i = 0; i < _objects.Length; i++) {
                // Each box keeps its even share of the lap added to the shared timer, so the
                // spacing never drifts.
                MoveObjectAroundConveyorBelt(_objects[i], _objectTimer + (_fullCircumference * ((float) i / _objects.Length)));
            }
        }
    }

    /// <summary>
    /// Given an object and its timer around the conveyor belt, will move the object around the belt.
    /// </summary>
    /// <param name="rb">Rigidbody of the object to move.</param>
    /// <param name="objectTimer">Timer for the object.</param>
    /// <param name="instant">True to not MovePosition and place directly at the transform.</param>
    private void MoveObjectAroundConveyorBelt(Rigidbody rb, float objectTimer, bool instant=false) {
        float x = 0, y = 0;

        // Wraps the timer into one lap. Segments follow in order: half the top run, the far curve,
        // the bottom run, the near curve, then the rest of the top run.
        float t = objectTimer % (_length * 2 + _c);

        float line1Len = _length / 2;
        float curve1Len = line1Len + _c / 2;
        float line2Len = curve1Len + _length;
        float curve2Len = line2Len + _c / 2;

        Quaternion rot = Quaternion.identity; // rotate the box in the same direction the belt moves
        if (t < line1Len) {
            x = t;
            y = _radius;
            rot = Quaternion.LookRotation(Vector3.up, rb.transform.up);
        }
        else if (t >= curve2Len) {
            x = -_length / 2 + (t - curve2Len);
            y = _radius;
            rot = Quaternion.LookRotation(Vector3.up, rb.transform.up);
        }
        else if (t >= curve1Len && t < line2Len) {
            x = _length / 2 - (t - curve1Len);
            y = -_radius;
            rot = Quaternion.LookRotation(Vector3.down, rb.transform.up);
        }
        else if (t >= line1Len & t < curve1Len) {
            // Theta sweeps from +90 to -90 degrees across the half circle, carrying the box from
            // the top run down to the bottom run.
            float theta = Mathf.PI / 2 * (1 - 2 * ((t - line1Len) / (_c / 2)));
            x = _length / 2 + _radius * Mathf.Cos(theta);
            y = _radius * Mathf.Sin(theta);
            rot = Quaternion.LookRotation(_baseRot * (new Vector3(x, y, 0) - new Vector3(_length / 2, 0, 0)), rb.transform.up);
        }
        else if (t >= line2Len && t < curve2Len) {
            float theta = Mathf.PI / 2 * (1 - 2 * ((t - curve2Len) / (_c / 2)));
            x = -_length / 2 + _radius * Mathf.Cos(theta);
            y = _radius * Mathf.Sin(theta);
            rot = Quaternion.LookRotation(_baseRot * (new Vector3(x, y, 0) - new Vector3(-_length / 2, 0, 0)), rb.transform.up);
        }

        // The y minus radius puts the top run at the belt's origin height.
        Vector3 pos = transform.position + _baseRot * new Vector3(x, y - _radius, 0);
        // Instant placement is used for setup before physics runs; otherwise MovePosition keeps
        // the rigidbody interpolating.
        if (instant) {
            rb.transform.position = pos;
            rb.transform.rotation = rot;
        } else {
            rb.MovePosition(pos);
            rb.MoveRotation(rot);
        }
    }

    protected override void PauseImplementation() { }
    protected override void ResumeImplementation() { }
}
