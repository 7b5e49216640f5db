/*
 * Fires pooled ShellfireBullets on a fixed interval once the stage has started. Each shot takes a
 * bullet from a pool of 10, places it at the cannon with the world rotation given by
 * _shootRotation, and plays the cannon's sound. The bullet then moves and expires on its own.
 * Pausing only stops the firing loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class ShellfireCannon : StageMechanic
{
    public ShellfireBullet _bullet;

    public float _shootDelay = 0.5f;

    public Vector3 _shootRotation;

    ObjectPool<ShellfireBullet> _bulletPool;

    SafeCoroutine _coroutine;

    AudioSource _audioSource;

    void Awake()
    {
        _bulletPool = new ObjectPool<ShellfireBullet>();
        // SetupBullet is the pool's per-bullet setup callback.
        _bulletPool.Setup(_bullet, 10, SetupBullet);
        _audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    IEnumerator StartRoutine()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;

        yield return new WaitForStageStart(playerIndex);

        while (true)
        {
            Component bulletComp = _bulletPool.GetObject();

            bulletComp.transform.position = transform.position;
            // _shootRotation is taken as world Euler angles, so the cannon's own rotation does not
            // affect the bullet's direction.
            bulletComp.transform.rotation = Quaternion.Euler(_shootRotation);

            _audioSource.Play();

            yield return new WaitForSecondsStageMechanic(this, _shootDelay);
        }
    }

    void OnDestroy()
    {
        _bulletPool.Cleanup();
    }

    void SetupBullet(ShellfireBullet bullet)
    {
        // Bullets are parented to the cannon's parent, not to the cannon. They also ignore the
        // cannon's collider, so they do not hit it as they leave.
        bullet.transform.SetParent(transform.parent);
        Physics.IgnoreCollision(bullet.GetComponent<Collider>(), GetComponent<Collider>());
    }

    protected override void PauseImplementation()
    {
        _coroutine.Pause();
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();
    }
}
