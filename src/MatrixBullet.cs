/*
 * Fires this body backward from its start pose, slows it down along with its particle effect, lets
 * it drop, then resets it and repeats. StartRoutine runs as a SafeCoroutine and waits for the
 * stage start. In each cycle it resets the pose, waits `_fireDelay` with the particles hidden, and
 * sets full backward speed. After `_slowdownDelay` it eases speed and particle simulation speed
 * down to `_slowMultiplier` over `_slowdownDuration`, holds for `_fallDelay`, then runs
 * FallRoutine for `_respawnDelay`. FixedUpdate applies `_translation` unless the body is paused or
 * falling. The `_falling` flag set by FallRoutine keeps the two from moving the body in the same
 * step.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class MatrixBullet : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public float _fireDelay;
    public float _slowdownDelay = 1f;
    public float _slowdownDuration = 1f;
    public float _speed = 10f;
    public float _slowMultiplier = 0.125f;
    public float _fallDelay = 5f;
    public float _respawnDelay = 3f;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Vector3       _translation;

    private Vector3       _startPosition;
    private Quaternion    _startRotation;

    private Rigidbody     _rigidbody;
	private SafeCoroutine _coroutine;

    private bool          _falling;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    void Start()
    {
        _startPosition = transform.position;
        _startRotation = transform.rotation;

        _rigidbody = GetComponent<Rigidbody>();

        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine()
    {
        // Keeps FixedUpdate idle until the stage-start wait completes.
        _paused = true;

        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
        ps.gameObject.SetActive(false);

        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(instantiatedStage._playerIndex);

        _paused = false;

        while (true)
        {
            // Setting the transform directly teleports the body back from wherever the fall left
            // it.
            transform.position = _startPosition;
            transform.rotation = _startRotation;
            _translation = Vector3.zero;

            // Off again through each fire delay, as in the first cycle.
            ps.gameObject.SetActive(false);
            ps.Play();
            yield return new WaitForSecondsStageMechanic(this, _fireDelay);
            ps.gameObject.SetActive(true);
            // Vector3.back is world -Z, and FixedUpdate multiplies this by the fixed step, so
            // `_speed` is in units per second.
            _translation = Vector3.back * _speed;

		    yield return new WaitForSecondsStageMechanic(this, _slowdownDelay);

            // MainModule is a struct, but writes to it go straight through to the particle system.
            ParticleSystem.MainModule main = ps.main;

            float timer = 0f;
            while (timer < _slowdownDuration)
            {
                timer = Mathf.Min(timer + Time.deltaTime, _slowdownDuration);
                float value = timer / _slowdownDuration; 
                // With `_speed` 10 and `_slowMultiplier` 0.125, speed eases from 10 to 1.25; at
                // the halfway point it is 5.625.
                _translation = Vector3.back * Mathf.Lerp(_speed, _speed * _slowMultiplier, value);
                main.simulationSpeed = Mathf.Lerp(1f, _slowMultiplier, value);

                yield return null;
            }

            yield return new WaitForSecondsStageMechanic(this, _fallDelay);
            // Restores normal particle speed so the next cycle's effect starts at full rate.
            main.simulationSpeed = 1f;
            ps.Stop();

            // Yielding on the nested coroutine holds this loop until the fall has finished, and
            // only then does the next reset run.
            yield return this.StartSafeCoroutine(FallRoutine(_respawnDelay));
        }
    }

    private IEnumerator FallRoutine(float duration)
    {
        _falling = true;
        
        // Gravity is integrated by hand per fixed step. Over the default 3 s the body falls about
        // 44 units and reaches roughly -29 units/s.
        float gravity = 9.81f;
        float ySpeed  = 0f;

        float timer   = 0f;
        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);

            ySpeed -= gravity * Time.fixedDeltaTime;
            // The move starts from the body's own position, so every step accumulates from
            // wherever physics last placed it.
            _rigidbody.MovePosition(_rigidbody.position + ySpeed * Vector3.up * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        _falling = false;
    }

    void FixedUpdate()
    {
        if (_falling || _paused) return;
        // A zero `_translation`, as during the fire delay, leaves the body still.
        _rigidbody.MovePosition(transform.position + _translation * Time.fixedDeltaTime);
	}

	#endregion

	#region Stage Mechanic -----------------------------------------------------

	protected override void PauseImplementation()
	{
		// The state checks mean a pause only reaches a running coroutine and a resume only reaches
		// a paused one.
		if (_coroutine != null && _coroutine.IsRunning)
		{
			_coroutine.Pause();
		}
	}

	protected override void ResumeImplementation()
	{
		if (_coroutine != null && _coroutine.IsPaused)
		{
			_coroutine.Resume();
		}
	}

	#endregion
}
