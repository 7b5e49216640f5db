/*
 * Flies a pooled projectile forward at 20 units per second through Rigidbody.MovePosition. It
 * deactivates itself after 3 s of unpaused time.
 */
using UnityEngine;

public class ShellfireBullet : StageMechanic
{
    Rigidbody _rigidbody;

    float _lifeTimer;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    void OnEnable()
    {
        // Each activation from the pool starts a fresh 3 s lifetime.
        _lifeTimer = 3f;
    }

    void Update()
    {
        if (_paused)
            return;

        // Paused frames return before this line, so pause time does not count toward the lifetime.
        _lifeTimer -= Time.deltaTime;

        if (_lifeTimer <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (_paused)
            return;

        float stepLength = 20f * Time.fixedDeltaTime;
        _rigidbody.MovePosition(transform.position + (transform.forward * stepLength));
    }

    protected override void PauseImplementation()
    {
    }

    protected override void ResumeImplementation()
    {
    }
}
