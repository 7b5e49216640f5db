/*
 * Turns fog off while this camera renders and restores the earlier setting right after.
 */
using UnityEngine;

public class FogDisabler : MonoBehaviour
{
    private bool _previousFogState;

    private void OnPreRender()
    {
        _previousFogState = RenderSettings.fog;

        RenderSettings.fog = false;
    }

    private void OnPostRender()
    {
        RenderSettings.fog = _previousFogState;
    }
}
