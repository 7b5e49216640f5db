using System.Collections;
using Edelweiss.Coroutine;
using UnityEngine;

/// <summary>
/// Base for stage objects that can be frozen; the flag is set before the subclass hook runs, so the
/// hook sees the new state.
/// </summary>
public abstract class StageMechanic : MonoBehaviour
{
    [HideInInspector]
    /// <summary>
    /// Whether or not the mechanic is paused or not.
    /// </summary>
    public bool _paused;

    protected abstract void PauseImplementation();

    protected abstract void ResumeImplementation();

    /// <summary>
    /// Request to pause the object.
    /// </summary>
    public void Pause()
    {
        _paused = true;
        PauseImplementation();
    }

    /// <summary>
    /// Request to resume the object.
    /// </summary>
    public void Resume()
    {
        _paused = false;
        ResumeImplementation();
    }

    /// <summary>
    /// Lets mechanics start safe coroutines without writing this.
    /// </summary>
    protected SafeCoroutine StartSafeCoroutine(IEnumerator routine)
    {
        return SafeCoroutineExtensions.StartSafeCoroutine(this, routine);
    }
}
