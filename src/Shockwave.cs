/*
 * Plays a repeating shockwave once the stage starts. A sphere hops up and down over 1 s, then a
 * sound plays. Next the rings are pushed upward one by one, 0.15 s apart, each rising quickly and
 * settling back over 2 s. The loop then waits 1.5 s before repeating. Ring coroutines are tracked
 * in _shockRoutines for pause and resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Edelweiss.Coroutine;

public class Shockwave : StageMechanic
{
    public Rigidbody _sphere;
    public Rigidbody[] _rings;

    AudioSource _shockwaveAudioSource;

    SafeCoroutine _coroutine;

    Queue<SafeCoroutine> _shockRoutines = new Queue<SafeCoroutine>();

    void Start()
    {
        _shockwaveAudioSource = _sphere.GetComponent<AudioSource>();

        _coroutine = this.StartSafeCoroutine(MainRoutine());
    }

    IEnumerator MainRoutine()
    {
        var stage = GetComponentInParent<InstantiatedStage>();
        yield return new WaitForStageStart(stage._playerIndex);

        while (true)
        {
            // The main loop waits for the hop to finish before the rings fire.
            yield return this.StartSafeCoroutine(BounceSphereRoutine());

            _shockwaveAudioSource.Play();

            for (int i = 0; i < _rings.Length; i++)
            {
                Rigidbody ring = _rings[i];
                // Each later ring rises a little less. With 4 rings the heights are 2.0, 1.875,
                // 1.75 and 1.625 units.
                SafeCoroutine shockRoutine = this.StartSafeCoroutine(ShockRing(ring, Vector3.up * ((_rings.Length - (i * 0.25f)) * 0.5f)));
                shockRoutine.StateChangeNotifier.Subscribe(StateChangeCallback);
                _shockRoutines.Enqueue(shockRoutine);
                yield return new WaitForSecondsStageMechanic(this, 0.15f);
            }

            yield return new WaitForSecondsStageMechanic(this, 1.5f);
        }
    }

    IEnumerator BounceSphereRoutine()
    {
        Vector3 originalPos = _sphere.transform.position;

        float timer = 0f;
        float duration = 1f;

        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            float alpha = timer / duration;
            // 1 - (2a - 1)² is 0 at a = 0 and a = 1 and reaches 1 at a = 0.5. The sphere therefore
            // peaks 5 units up halfway through and lands back where it started.
            _sphere.MovePosition(originalPos + (Vector3.up * 5f * (1f - Mathf.Pow((alpha * 2f) - 1f, 2f))));
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator ShockRing(Rigidbody ring, Vector3 offset)
    {
        Vector3 originalPos = ring.position;
        float timer = 0f;
        float duration = 0.25f;

        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            float alpha = MathHelper.SmoothLerpAmount(timer / duration);
            ring.MovePosition(originalPos + (offset * alpha));
            yield return new WaitForFixedUpdate();
        }

        // The timer carries over from the rise. The descent covers timer values 0.25 to 2, and its
        // alpha starts at 1 - SmoothLerpAmount(0.125) rather than exactly 1.
        duration = 2f;

        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, duration);
            float alpha = 1f - MathHelper.SmoothLerpAmount(timer / duration);
            ring.MovePosition(originalPos + (offset * alpha));
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Removes the oldest tracked ring routine whenever any of them reports Killed. This relies on
    /// rings ending in the order they started.
    /// </summary>
    private void StateChangeCallback(SafeCoroutineState state)
    {
        if (state == SafeCoroutineState.Killed)
        {
            _shockRoutines.Dequeue();
        }
    }

    protected override void PauseImplementation()
    {
        _coroutine.Pause();

        foreach (SafeCoroutine routine in _shockRoutines)
        {
            if (routine != null && routine.IsRunning)
                routine.Pause();
        }
    }

    protected override void ResumeImplementation()
    {
        _coroutine.Resume();

        foreach (SafeCoroutine routine in _shockRoutines)
        {
            if (routine != null && routine.IsPaused)
                routine.Resume();
        }
    }
}
