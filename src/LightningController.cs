using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Controller to generate lightning & thunder shortly after one another.
/// </summary>
public class LightningController : MonoBehaviour {
    #region Variables

    // Singleton.
    private static LightningController _controller;

    // Parameters.
    [Header("Settings")]
    public float _baseLightIntensity;
    /// <summary>
    /// Light intensity during a flash; it decays back to _baseLightIntensity at
    /// _lightningFalloffSpeed per second.
    /// </summary>
    public float _lightningIntensity;
    public float _lightningFlashDelay;
    public float _lightningFalloffSpeed;

    /// <summary>
    /// Seconds between lightning bursts, picked at random in this range.
    /// </summary>
    public float _minLightningInterval;
    public float _maxLightningInterval;
    /// <summary>
    /// Thunder lags each burst by a random time in this range.
    /// </summary>
    public float _minThunderDelay;
    public float _maxThunderDelay;

    [Header("Resources")]
    public AudioClip[] _sfxThunders;

    // Component references..
    private AudioSource _audioSource;

    // Data.
    private Light[] _directionalLights;

    #endregion

    #region MonoBehaviour Implementation

    private void Awake() {
        // Set singleton instance.
        _controller = this;

        // Spawn audio source.
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.playOnAwake = false;

        // Set references.
        _directionalLights = FindObjectsOfType<Light>().Where(o => o.type == LightType.Directional).ToArray();

        // Start lightning controller.
        StartCoroutine(MainRoutine());
    }

    private void Update() {
        // Force destroy dupe controllers.
        if (_controller != this)
            Destroy(this);
    }

    private void OnDestroy() {
        // Ensure lightning controller sets intensity back to default on destroy.
        foreach (var l in _directionalLights) {
            if (l != default)
                l.intensity = _baseLightIntensity;
        }
    }

    #endregion

    #region Main Implementation

    private IEnumerator MainRoutine() {
        while (true) {
            // Determine next interval and pause it.
            var waitTime = Random.Range(_minLightningInterval, _maxLightningInterval);
            yield return new WaitForSeconds(waitTime);

            // Start thunder rotuine (!!! Allow delay via another routine to make it more realistic.)
            StartCoroutine(ThunderRoutine());

            // Perform a few lightning flashes shortly shortly after another.
            Coroutine lightningRoutine = default;
            // The bound is re-rolled each iteration with an exclusive upper end, so a burst has
            // one or two flashes.
            for(int i = 0; i < Random.Range(1, 3); ++i) {
                // A flash restarts from full intensity; stopping the old decay keeps two routines
                // from fighting over the lights.
                if (lightningRoutine != default)
                    StopCoroutine(lightningRoutine);

                // Perform a lightning flash.
                lightningRoutine = StartCoroutine(LightningRoutine());
                yield return new WaitForSeconds(_lightningFlashDelay);
            }
            lightningRoutine = default;
        }
    }

    private IEnumerator LightningRoutine() {
        // Set light intensity to lightning level.
        float intensity = _lightningIntensity;

        // Drop current intensity at a set rate until we reach the desired one.
        // (!!! Could possibly be baked into an animation curve.)
        while (intensity > _baseLightIntensity) {
            // Clamping guarantees the loop ends at exactly the base intensity.
            intensity = Mathf.Max(intensity - Time.deltaTime * _lightningFalloffSpeed, _baseLightIntensity);

            // Set intensity for all directional lights.
            foreach (var l in _directionalLights)
                l.intensity = intensity;

            yield return null;
        }
    }

    private IEnumerator ThunderRoutine() {
        // Delay for random delay.
        var delay = Random.Range(_minThunderDelay, _maxThunderDelay);
        yield return new WaitForSeconds(delay);

        // Play random thunder.
        var index = Random.Range(0, _sfxThunders.Length);
        // One shared source means a new thunder cuts off one still playing.
        _audioSource.clip = _sfxThunders[index];
        _audioSource.Play();
    }

    #endregion
}
