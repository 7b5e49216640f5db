/*
 * Swings this body about its Y axis out to `_swingAngle` and back, then holds at rest for as long
 * again, and repeats. After the stage-start wait, StartRoutine advances a timer from `_offset` on
 * each fixed update. Every 2 timer units make one cycle: the first half follows sin(πt) out and
 * back, and the second half is clamped to rest. A sound plays each time the timer enters a rest
 * half, except on the very first step.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class Pendulum : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public float _swingDuration;
    public float _offset;
    public float _swingAngle;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private bool          _initLoop = true;

    private Rigidbody     _rigidbody;
    private Quaternion    _initRot;
    private SafeCoroutine _coroutine;
    private AudioSource   _audioSource;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    private void Start()
    {
		_rigidbody   = GetComponent<Rigidbody>();
        _initRot     = transform.rotation;
        _coroutine   = this.StartSafeCoroutine(StartRoutine());
        _audioSource = GetComponentInChildren<AudioSource>();
	}

    private IEnumerator StartRoutine()
    {
        PlayerIndex playerIndex = GetComponentInParent<InstantiatedStage>()._playerIndex;
        yield return new WaitForStageStart(playerIndex);

        // `_offset` is in timer units; an offset of 0.5 starts the pendulum at its widest point.
        float timer = _offset;
        while (true)
        {
            float lastFrame = timer;
            // One timer unit takes `_swingDuration` seconds, so a full swing-and-rest cycle lasts
            // 2 × `_swingDuration`.
            timer += Time.deltaTime / _swingDuration;

            // Detects the step that crosses into a rest half: lastFrame 0.98 and timer 1.03 play
            // the sound. The `_initLoop` check keeps a starting offset just below the boundary
            // from triggering it on the first step.
            if (timer % 2f > 1f && lastFrame % 2f <= 1f && !_initLoop)
            {
                _audioSource.Play();
            }

            _initLoop = false;

            // The negative half of the sine is clamped, so at timer 1.5 the sine is -1 and the
            // value is 0.
            float value = Mathf.Max(0f, Mathf.Sin(timer * Mathf.PI));
            // A rotation of `value` × `_swingAngle` about Y, applied on top of the starting
            // rotation.
            _rigidbody.MoveRotation(_initRot * Quaternion.Euler(Vector3.up * value * _swingAngle));
            yield return new WaitForFixedUpdate();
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
