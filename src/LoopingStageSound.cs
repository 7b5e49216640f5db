/*
 * Keeps a looping audio source paused while time is stopped or the stage mechanic is paused, and
 * unpauses it otherwise. Pause and resume only set a flag that Update acts on in the next frame.
 * In each physics step it maps the distance moved since the previous step onto the pitch range.
 */
using UnityEngine;

public class LoopingStageSound : StageMechanic
{
    public bool _changePitchBySpeed = true;
    public float _maxSpeedPerStep;
    public float _minPitch;
    public float _maxPitch;

    private AudioSource _audioSource;
    private Vector3 _prevPos;

    private bool _dontPlaySound;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (Time.timeScale == 0 || _dontPlaySound)
        {
            if (_audioSource.isPlaying)
            {
                _audioSource.Pause();
            }
        }
        else
        {
            if (!_audioSource.isPlaying)
            {
                // UnPause continues from the paused position instead of restarting the clip.
                _audioSource.UnPause();
            }
        }
    }

    void FixedUpdate()
    {
        if (_changePitchBySpeed)
        {
            // _prevPos starts as the zero vector, so the first step is measured from the world
            // origin. It is only updated while pitch tracking is on.
            Vector3 step = transform.position - _prevPos;
            float sqrSpeedPerStep = step.sqrMagnitude;
            // The squared step over the squared maximum, clamped, e.g. max 0.2 and step 0.1 gives
            // 0.01 / 0.04 = 0.25; a zero step gives the lowest pitch.
            float normalizedSpeed = Mathf.Clamp01(sqrSpeedPerStep / (_maxSpeedPerStep * _maxSpeedPerStep));
            _audioSource.pitch = Mathf.Lerp(_minPitch, _maxPitch, normalizedSpeed);
            _prevPos = transform.position;
        }
    }

    protected override void PauseImplementation()
    {
        _dontPlaySound = true;
    }

    protected override void ResumeImplementation()
    {
        _dontPlaySound = false;
    }
}
