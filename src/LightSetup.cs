/*
 * Sets this Light's shadows from the settings once, on Awake: soft or none.
 */
using UnityEngine;

public class LightSetup : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<Light>().shadows = GameController._controller.GameSettings._audioVisualSettings._shadows ? LightShadows.Soft : LightShadows.None;
    }
}
