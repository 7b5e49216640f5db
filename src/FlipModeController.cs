/*
 * Switches control between players on a timer during a stage. Every two seconds the shared player
 * body and camera move to the next PlayerIndex, wrapping back to One, and the last 0.9 s carry
 * three flash-and-sound warnings. The cycle starts when a stage starts and stops on a clear or a
 * fall.
 */
using System.Collections;
using UnityEngine;

public class FlipModeController : DefaultModeController
{
    private int _flashCount = 3;
    private float _flashInterval = 0.3f;
    private float _flipInterval = 2.0f;

    private PlayerIndex _currentPlayerIndex = PlayerIndex.One;
    private Player _player;
    private CameraController _cameraController;
    private Coroutine _flipRoutine;
    private AudioSource _audioSource;

    protected override void Start()
    {
        base.Start();

        _player = Player.GetPlayer(PlayerIndex.Any);
        _cameraController = CameraController.GetCameraController(PlayerIndex.Any);

        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.clip = _player._sfxFlip;
        _audioSource.playOnAwake = false;
    }

    /// <summary>
    /// Resets emission on the player's materials, which the flashes change directly.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var material in _player._materials)
        {
            material.SetColor("_Emission", Color.black);
        }
    }

    public override void OnStageStarted()
    {
        base.OnStageStarted();

        _flipRoutine = StartCoroutine(FlipRoutine());
    }

    public override void OnStageCleared(bool skipped)
    {
        base.OnStageCleared(skipped);

        StopCoroutine(_flipRoutine);
    }

    public override void OnFallout()
    {
        base.OnFallout();

        StopCoroutine(_flipRoutine);
    }

    /// <summary>
    /// The index advances while its integer value is below the enum's value count minus one, and
    /// otherwise wraps to One; the first pass already advances from One. Star particles play on
    /// every switch except the first.
    /// </summary>
    private IEnumerator FlipRoutine()
    {
        var starting = true;
        while (true)
        {
            var length = System.Enum.GetValues(typeof(PlayerIndex)).Length - 1;
            if ((int)_currentPlayerIndex < length)
            {
                _currentPlayerIndex++;
            }
            else
            {
                _currentPlayerIndex = PlayerIndex.One;
            }

            _player.ApplyMaterial(_currentPlayerIndex);

            _player.SetControllingPlayer(_currentPlayerIndex);
            _cameraController.SetControllingPlayer(_currentPlayerIndex);

            if (!starting)
            {
                _player._starParticles.gameObject.SetActive(true);
                _player._starParticles.Play();
            }

            starting = false;

            // The wait is 2.0 − 0.3 × 3 = 1.1 s, so with the three 0.3 s flash waits a full cycle
            // lasts 2.0 s.
            yield return new WaitForSeconds(_flipInterval - _flashInterval * _flashCount);

            for (var i = 0; i < _flashCount; i++)
            {
                yield return new WaitForSeconds(_flashInterval);

                StartCoroutine(FlashRoutine());

                // The third flash plays at a higher pitch, marking the flip that follows.
                PlayFlipSound(i == _flashCount - 1);
            }
        }
    }

    private IEnumerator FlashRoutine()
    {
        // A flash lasts half the interval, 0.15 s, fading emission from half-white to black.
        var duration = _flashInterval / 2.0f;

        var timer = 0.0f;
        while (timer < duration)
        {
            timer = Mathf.Min(timer + Time.deltaTime, duration);

            var t = timer / duration;
            foreach (var material in _player._materials)
            {
                material.SetColor("_Emission", Color.Lerp(Color.white * 0.5f, Color.black, t));
            }

            yield return null;
        }
    }

    private void PlayFlipSound(bool shiftPitch)
    {
        _audioSource.Play();
        _audioSource.pitch = shiftPitch ? 1.125f : 1.0f;
    }
}
