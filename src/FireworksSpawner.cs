/*
 * Launches pooled firework particle systems at random points in front of the main camera, at
 * random realtime intervals. Start creates _poolSize audio sources and _poolSize inactive copies
 * of the prefab, then starts the endless spawn loop. Each tick reuses the first inactive copy,
 * gives it a position and a random hue, and plays a random sound panned to match its horizontal
 * angle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FireworksSpawner : MonoBehaviour
{
    #region Variables

    // Parameters.
    public ParticleSystem _fireworks;
    public float _minDelay;
    public float _maxDelay;
    public float _minRadius;
    public float _maxRadius;
    public int _poolSize;

    public AudioClip[] _sfxFireworks;

    // Data.
    private Camera _mainCamera;
    private AudioSource[] _audioSources;

    // Active Fireworks.
    private List<ParticleSystem> _fireworksList = new List<ParticleSystem>();

    #endregion

    #region MonoBehaviour Implementation

    private void Start() {
        _mainCamera = Camera.main;


        // Spawn sources.
        _audioSources = new AudioSource[_poolSize];
        for (int i = 0; i < _audioSources.Length; ++i) {
            _audioSources[i] = gameObject.AddComponent<AudioSource>();
            _audioSources[i].playOnAwake = false;
        }

        for (int i = 0; i < _poolSize; ++i) {
            var fw = Instantiate(_fireworks, transform);
            fw.gameObject.SetActive(false);
            _fireworksList.Add(fw);
        }

        // Start spawning.
        StartCoroutine(SpawnFireworks());
    }

    #endregion

    #region Main implementation

    private IEnumerator SpawnFireworks() {
        while (true) {
            // When every copy is active, this tick places nothing but still waits out the delay.
            var fw = _fireworksList.FirstOrDefault(o => !o.gameObject.activeSelf);
            if (fw != default) {
                fw.gameObject.SetActive(true);

                // Determine position.
                var pos = _mainCamera.transform.forward;

                // Generate yaw + transform pos.
                var yawFactor = Random.Range(-1f, 1f);
                // Turns the camera's forward direction by a whole-number pitch from -45 to 44
                // degrees and a yaw of yawFactor times 45 degrees, e.g. a yawFactor of 0.5 turns
                // it 22.5 degrees to the right, giving a unit direction.
                pos = Quaternion.LookRotation(pos) *
                    Quaternion.Euler(Random.Range(-45, 45), yawFactor * 45f, 0f) *
                    Vector3.forward;
                var radius = Random.Range(_minRadius, _maxRadius);
                // The unit direction is scaled from the world origin, not from the camera's
                // position.
                fw.transform.position = pos * radius;

                // Get random color.
                var color = Random.ColorHSV(0f, 1f, 1f, 1f, 1f, 1f);
                var main = fw.main;
                main.startColor = color;

                // Set trail color.
                var trails = fw.trails;
                trails.colorOverLifetime = color;

                // Play sfx.
                var audioSource = _audioSources.FirstOrDefault(o => !o.isPlaying);
                audioSource.clip = _sfxFireworks[Random.Range(0, _sfxFireworks.Length)];
                // yawFactor's -1 to 1 range maps straight onto stereo pan, so sounds on the left
                // play left.
                audioSource.panStereo = yawFactor;
                audioSource.pitch = Random.Range(0.75f, 1.25f);
                audioSource.Play();
            }

            // Realtime wait, so launches keep their pace whatever Time.timeScale is.
            yield return new WaitForSecondsRealtime(Random.Range(_minDelay, _maxDelay));
        }
    }

    #endregion
}
