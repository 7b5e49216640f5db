/*
 * Carries the fade container, target scene and reason for a fade.
 */
using UnityEngine;

public class FadedArgs
{
    public RectTransform _fadeContainer;
    public string _scene;
    public FadeReason _reason;
}
