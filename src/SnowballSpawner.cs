/*
 * Spawns pooled snowballs from this point at random intervals once the stage has started. Each
 * spawn takes one of 20 pooled Snowballs, moves it here and gives it a _initForce impulse. The
 * next spawn then waits a delay drawn between _spawnDelayMin and _spawnDelayMax. Size, mass and
 * ignored colliders are applied once per snowball through the pool's setup callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class SnowballSpawner : StageMechanic
{
    public Snowball _snowball;

    public float _spawnDelayMin;
    public float _spawnDelayMax;

    public float _snowballSize = 1f;
    public float _snowballMass = 1f;

    public Vector3 _initForce;

    public List<Collider> _collidersToIgnore;

    ObjectPool<Snowball> _snowballPool;

    RandomHelper _randomHelper;
    SafeCoroutine _coroutine;

    void Start()
    {
        _snowballPool = new ObjectPool<Snowball>();
        _snowballPool.Setup(_snowball, 20, SetupSnowball);
        // The random helper is built with the same argument, 0, on every Start.
        _randomHelper = new RandomHelper(0);
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    IEnumerator StartRoutine()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;

        yield return new WaitForStageStart(playerIndex);

        while (true)
        {
            Component snowballComp = _snowballPool.GetObject();

            snowballComp.transform.position = transform.position;
            // The impulse is added to whatever velocity the snowball already has. Snowball clears
            // its velocity when it falls out of the level.
            snowballComp.GetComponent<Rigidbody>().AddForce(_initForce, ForceMode.Impulse);

            float spawnDelay = _randomHelper.Range(_spawnDelayMin, _spawnDelayMax);
            yield return new WaitForSecondsStageMechanic(this, spawnDelay);
        }
    }

    void OnDestroy()
    {
        _snowballPool.Cleanup();
    }

    void SetupSnowball(Snowball snowball)
    {
        // Snowballs are parented to the spawner's parent. Each one ignores collisions with every
        // collider in _collidersToIgnore.
        snowball.transform.SetParent(transform.parent);
        snowball.transform.localScale = Vector3.one * _snowballSize;
        snowball.GetComponent<Rigidbody>().mass = _snowballMass;

        foreach (Collider col in _collidersToIgnore)
        {
            Physics.IgnoreCollision(snowball.GetComponent<Collider>(), col, true);
        }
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
