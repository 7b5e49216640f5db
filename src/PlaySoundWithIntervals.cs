/*
 * Once the player's stage has started and an initial delay has passed, plays the audio source
 * every _waitDuration seconds of stage-mechanic time. Pause and resume are forwarded to the
 * coroutine, so the schedule stops with the stage.
 */
using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

public class PlaySoundWithIntervals : StageMechanic
{
    public float _initDelay;
    public float _waitDuration;

    AudioSource _audioSource;

    SafeCoroutine _coroutine;

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        _coroutine = StartSafeCoroutine(MainRoutine());
    }

	IEnumerator MainRoutine()
	{
        InstantiatedStage instantiatedStage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(instantiatedStage._playerIndex);
        yield return new WaitForSecondsStageMechanic(this, _initDelay);

        while (true)
        {
            // Play restarts the clip, so a clip longer than the interval is cut off by the next
            // play.
            _audioSource.Play();

            yield return new WaitForSecondsStageMechanic(this, _waitDuration);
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
