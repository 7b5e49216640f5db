/*
 * After this player's stage starts, spins the object by _angles degrees per second each physics
 * step, through the Rigidbody if present or else the transform.
 */
using System.Collections;
using UnityEngine;

public class Rotate : StageMechanic
{
    public Vector3 _angles;

    private Rigidbody _rigidbody;

    private IEnumerator Start()
    {
        // FixedUpdate stays idle until the stage-start wait below ends.
        _paused = true;

        _rigidbody = GetComponent<Rigidbody>();

        var playerIndex = transform.GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);
        _paused = false;

    }

    void FixedUpdate()
    {
        if (_paused)
        {
            return;
        }

        if (_rigidbody)
        {
            // Right-multiplying applies the step about local axes, as transform.Rotate does by
            // default.
            _rigidbody.MoveRotation(transform.rotation * Quaternion.Euler(_angles * Time.fixedDeltaTime));
        }
        else
        {
            transform.Rotate(_angles * Time.fixedDeltaTime);
        }
    }

    protected override void PauseImplementation()
    {
    }

    protected override void ResumeImplementation()
    {
    }
}
