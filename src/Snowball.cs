/*
 * Returns a snowball to its pool once it falls below y = -25, clearing its motion and rotation
 * first. Pausing and resuming are handed to the rigidbody.
 */
using UnityEngine;

public class Snowball : StageMechanic
{
    Rigidbody _rigidbody;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (transform.position.y < -25f && !_paused)
        {
            // Zeroing velocity and rotation before deactivating means a reused snowball starts
            // still and upright when the spawner launches it again.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
            _rigidbody.rotation = Quaternion.identity;
            gameObject.SetActive(false);
        }
    }

    protected override void PauseImplementation()
    {
        _rigidbody.Pause();
    }

    protected override void ResumeImplementation()
    {
        _rigidbody.Resume();
    }
}
