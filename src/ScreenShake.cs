/*
 * Shake runs a coroutine that, each frame for the given duration, sets _shakeAmount to a random
 * offset inside a sphere whose radius scales with intensity and shrinks as eased progress rises.
 * Overlapping calls each write the same field.
 */
using System.Collections;
using UnityEngine;

public class ScreenShake : MonoBehaviour {
    public Vector3 _shakeAmount;
    
    public void Shake(float duration = 1.5f, float intensity = 0.25f) {
        StartCoroutine(ShakeRoutine(duration, intensity));
    }

    private IEnumerator ShakeRoutine(float duration, float intensity) {
        var timer = 0f;
        while (timer < duration) {
            // The clamp makes the final pass use progress exactly 1, after which the loop ends.
            timer = Mathf.Min(timer + Time.deltaTime, duration);
            var t = MathHelper.SmoothLerpAmount(timer / duration);
            _shakeAmount = Random.insideUnitSphere * (1.0f - t) * intensity;
            yield return null; 
        }
    }
}
