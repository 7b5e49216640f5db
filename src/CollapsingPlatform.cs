using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

/// <summary>
/// Falls away once the ball has stood on it. Player calls Collapse every physics step while the
/// ball is on it; only the first call starts the fall.
/// </summary>
public class CollapsingPlatform : StageMechanic
{
    public float _collapseDelay = 0.5f;
    public float _fallDuration = 1f;
    public float _fallDistance = 20f;

    private SafeCoroutine _coroutine;

    public void Collapse()
    {
        if (_coroutine == null)
        {
            _coroutine = StartSafeCoroutine(CollapseRoutine());
        }
    }

    private IEnumerator CollapseRoutine()
    {
        yield return new WaitForSecondsStageMechanic(this, _collapseDelay);

        Vector3 startPosition = transform.position;
        float timer = 0;
        while (timer < _fallDuration)
        {
            timer = Mathf.Min(timer + Time.fixedDeltaTime, _fallDuration);
            float value = timer / _fallDuration;

            // The distance grows with the square of the time, so the fall speeds up as under
            // gravity.
            transform.position = startPosition + Vector3.down * _fallDistance * value * value;
            yield return new WaitForFixedUpdate();
        }

        gameObject.SetActive(false);
    }

    #region StageMechanic Implementation

    protected override void PauseImplementation()
    {
        if (_coroutine != null)
        {
            _coroutine.Pause();
        }
    }

    protected override void ResumeImplementation()
    {
        if (_coroutine != null)
        {
            _coroutine.Resume();
        }
    }

    #endregion
}
