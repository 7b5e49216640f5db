/*
 * Plays a repeating sequence over `_panels` once the stage has started. Each panel in turn fades
 * its material from `_baseColor` to clear over 0.25 s, and the next panel starts only when the
 * previous fade ends. MainRoutine runs as a SafeCoroutine that the pause and resume overrides
 * control, and each fade is a nested SafeCoroutine that it waits on.
 */
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

public class Memorization : StageMechanic
{
    //===========================================================================
    //  Public fields
    //===========================================================================

    public LightPanel[] _panels;
    public Color _baseColor;

    //===========================================================================
    //  Private fields
    //===========================================================================

    private SafeCoroutine _coroutine;

    //===========================================================================
    //  Monobehaviour methods
    //===========================================================================

    #region Others -------------------------------------------------------------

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
            foreach (LightPanel panel in _panels)
            {
                // Yielding on the nested coroutine means only one panel is fading at any moment.
                yield return this.StartSafeCoroutine(LightUpPanelRoutine(panel));
            }

            // Waits one frame between passes; with an empty `_panels` array this also keeps the
            // loop from cycling endlessly within a single frame.
            yield return null;
        }        
    }

    private IEnumerator LightUpPanelRoutine (LightPanel panel)
    {
        // Renderer.material returns this panel's own material instance, so the fade does not
        // spread to other panels that share the asset.
        Material material = panel.GetComponent<MeshRenderer>().material;

        float timer    = 0f;
        float duration = 0.25f;

        while (timer < duration)
        {
            // Clamping makes the last step land exactly on `duration`, so every fade ends fully
            // clear.
            timer       = Mathf.Min(timer + Time.deltaTime, duration);
            float value = timer / duration;

            // At timer 0.125, value is 0.5 and the color is halfway between `_baseColor` and
            // transparent black.
            material.color = Color.Lerp(_baseColor, Color.clear, value);

            yield return null;
        }
    }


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

	#endregion
}
