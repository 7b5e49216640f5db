/*
 * Lifts a platform toward `_blowHeight` while blowing and lets it sink back while resting, tilting
 * it up to 15 degrees about a turning axis. Start caches the platform pose and audio source, waits
 * for the stage start, then clears `_paused` and starts StartRoutine as a SafeCoroutine. After
 * `_startDelay`, that routine alternates between `_blowDuration` of blowing, with sound, and
 * `_waitDuration` of rest. It does this only by toggling `_blowing`. FixedUpdate eases `_y` toward
 * the current target and sets the platform pose from it.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class Saxophone : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public Rigidbody _platform;

    public float _blowHeight;
    public float _blowDuration;
    public float _waitDuration;
    public float _startDelay;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private bool _blowing;
    private float _y;
    private float _angles;

    private Vector3 _platformBasePos;
    private Quaternion _platformBaseRot;

    private AudioSource _audioSource;
    private SafeCoroutine _coroutine;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

    IEnumerator Start()
    {
        _paused = true;
        
        _platformBasePos = _platform.transform.position;
        _platformBaseRot = _platform.transform.rotation;
        _audioSource     = GetComponent<AudioSource>();

        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(instantiatedStage._playerIndex);

        _paused = false;
        // The coroutine is created only after the stage-start wait, so `_coroutine` stays null
        // until then.
        _coroutine = this.StartSafeCoroutine(StartRoutine());
    }

    private IEnumerator StartRoutine()
    {
        yield return new WaitForSecondsStageMechanic(this, _startDelay);

        while (true)
        {
            _blowing = true;
            _audioSource.Play();
            yield return new WaitForSecondsStageMechanic(this, _blowDuration);
			_blowing = false;
            yield return new WaitForSecondsStageMechanic(this, _waitDuration);
        }
    }

    private void FixedUpdate()
    {
        if (_paused) return;

        // `_angles` grows by 90 degrees per second, so the tilt axis turns a full circle every 4
        // s.
        _angles += Time.fixedDeltaTime * 90f;

        if (_blowing)
        {
            // With a 0.02 s step this closes 2.5% of the gap each step, so `_y` approaches the
            // target exponentially and never quite reaches it.
            _y = Mathf.Lerp(_y, _blowHeight, 1.25f * Time.fixedDeltaTime);
        }
        else
        {
            _y = Mathf.Lerp(_y, 0, 1.25f * Time.fixedDeltaTime);
        }

        _platform.MovePosition(_platformBasePos + Vector3.up * _y);
        // The tilt scales with the lift fraction, so `_y` at half of `_blowHeight` gives 7.5
        // degrees. The Vector2 axis converts to a Vector3 with z set to 0.
        _platform.MoveRotation(_platformBaseRot * Quaternion.AngleAxis(15f * (_y / _blowHeight), MathHelper.DegreesToVector2(_angles)));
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
