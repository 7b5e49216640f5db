/*
 * Rolls this cube in the XY plane by tipping it 90 degrees about a pivot corner, one roll at a
 * time. After the stage-start wait, MainRoutine loops through eight RotateRoutine calls. It waits
 * for each roll to finish before starting the next, and measures each pivot from wherever the cube
 * has just landed. RotateRoutine returns at once for the first `_skipIterations` calls. Otherwise
 * it turns the cube -90 degrees about Z around the pivot, stepping once per fixed update over
 * `_duration`, then sets the exact end pose.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class MovingCube : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public float _speed;
    public float _radius = 1f;
    public float _duration = 0.5f;
    public int _skipIterations;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private SafeCoroutine _coroutine;

    private int _skippedIterations;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -----------------------------------------------------------

    private void Start()
    {
        _coroutine = this.StartSafeCoroutine(MainRoutine());
    }

    private IEnumerator MainRoutine()
    {
        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(instantiatedStage._playerIndex);

        while (true)
        {
            // The pivot lies `_radius` away on both X and Y, so each 90-degree roll moves the cube
            // 2 × `_radius` along a single axis.
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(_radius, _radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(_radius, -_radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(_radius, -_radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(-_radius, -_radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(-_radius, -_radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(-_radius, _radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(-_radius, _radius, 0f)));
            yield return this.StartSafeCoroutine(RotateRoutine(transform.position + new Vector3(_radius, _radius, 0f)));
        }
    }

	private IEnumerator RotateRoutine(Vector3 pivot)
	{
        // `_skippedIterations` is never reset, so only the first `_skipIterations` calls of the
        // very first pass are skipped. With 3, the first three pivots do nothing.
        if (_skippedIterations < _skipIterations)
        {
			_skippedIterations++;
            // Ending at once lets MainRoutine move straight on to the next pivot in the same
            // frame.
            yield break;
		}


		// The starting pose is kept so the end pose can be set from it rather than from the
		// accumulated small steps.
		Vector3 originalPosition = transform.position;
		Quaternion originalRotation = transform.rotation;

		float timer = 0f;
		while (timer < _duration)
		{
			timer = Mathf.Min(timer + Time.fixedDeltaTime, _duration);
			// Degrees per fixed step for a 90-degree turn over _duration, as the timer advances by
			// the fixed step too.
			float rotationAmount = (90f * Time.fixedDeltaTime) / _duration;
			// RotateAround changes both position and rotation, so the cube tips over its edge
			// instead of spinning in place.
			transform.RotateAround(pivot, Vector3.forward, -rotationAmount);

			yield return new WaitForFixedUpdate();
		}

		// Sets the final pose as a single -90 degree turn of the saved pose about the pivot,
		// replacing whatever the stepped turns added up to.
		transform.position = Vector3Extensions.RotatePointAroundPivot(originalPosition, pivot, Vector3.forward * -90f);
		transform.rotation = originalRotation * Quaternion.Euler(0, 0, -90f);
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
