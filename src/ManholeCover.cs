/*
 * Spins this body two full turns while a sphere arcs over it from one side to the other, then
 * repeats the motion in the other direction. Start saves the base rotation, parks the sphere at
 * its starting side, and runs MainRoutine as a SafeCoroutine that the pause and resume overrides
 * control. After the stage-start wait, MainRoutine plays the sphere's audio and drives one swing
 * over `_spinDuration`, stepping once per fixed update. It then flips `dir` and starts the next
 * swing.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class ManholeCover : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public Rigidbody _sphere;
    public float     _sphereRadius = 1f;
    public float     _sphereDistance = 2f;
    public float     _spinDuration = 1.5f;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private Quaternion       _baseRot;
    private Rigidbody        _rigidbody;    
    private AudioSource      _sphereAudioSource;
    private SafeCoroutine    _coroutine;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    void Start()
    {
        _baseRot = transform.rotation;
        _rigidbody = GetComponent<Rigidbody>();

        _coroutine = this.StartSafeCoroutine(MainRoutine());

        // This matches the loop's start pose for `dir` = 1: 0.25 of clearance above the sphere's
        // radius, and `_sphereDistance` to the right.
        _sphere.MovePosition(transform.position + Vector3.up * (_sphereRadius + 0.25f) + Vector3.right * _sphereDistance);
        _sphereAudioSource = _sphere.GetComponent<AudioSource>();
	}

    private IEnumerator MainRoutine()
    {
        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(instantiatedStage._playerIndex);

        int dir = 1; 

        while (true)
        {
            _sphereAudioSource.Play();

            float timer = 0f;
            while (timer < _spinDuration)
            {
                // Clamping the final step makes `value` end at exactly 1, so every swing finishes
                // at its exact end pose.
                timer = Mathf.Min(timer + Time.fixedDeltaTime, _spinDuration);
                float value = timer / _spinDuration;
                // A 720-degree turn ends back at `_baseRot`, so each swing starts from the same
                // rotation, and `dir` flips which way it spins.
                _rigidbody.MoveRotation(_baseRot * Quaternion.Euler(0, 720f * MathHelper.SmoothLerpEnd(value) * dir, 0));
                // The PingPong argument runs 0→1→0, so the hop peaks at mid-swing. Horizontally,
                // for `dir` = 1 the sphere sits at `+_sphereDistance` when value is 0, at the
                // centre when value is 0.5, and at `-_sphereDistance` when value is 1.
                _sphere.MovePosition(transform.position + Vector3.up * (_sphereRadius + 0.25f) + Vector3.up * MathHelper.SmoothLerpEnd(Mathf.PingPong(value * 2f, 1f)) * 5f + Vector3.right * dir * _sphereDistance + Vector3.left * value * dir * _sphereDistance * 2f);
                yield return new WaitForFixedUpdate();
            }

            // Flipping `dir` makes the next swing start from the side where this one ended.
            dir *= -1;
        }
    }

	#endregion

	#region Stage Mechanic -----------------------------------------------------

	protected override void PauseImplementation()
	{
		_coroutine.Pause();
	}

	protected override void ResumeImplementation()
	{
		_coroutine.Resume();
	}

	#endregion
}
