using UnityEngine;

/// <summary>
/// Loops a sound, pauses it with time scale zero or a stage pause, and can set its pitch from
/// movement speed.
/// </summary>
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
        // A zero time scale counts as paused too, so menus that stop time silence the loop without
        // calling Pause.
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
                _audioSource.UnPause();
            }
        }
    }

    void FixedUpdate()
    {
        if (_changePitchBySpeed)
        {
            Vector3 step = transform.position - _prevPos;
            float sqrSpeedPerStep = step.sqrMagnitude;
            // With a zero step this divides by zero and clamps to 1. Faster steps give smaller
            // ratios, e.g. max 0.2 and step 0.4 gives 0.04 / 0.16 = 0.25.
            float normalizedSpeed = Mathf.Clamp01((_maxSpeedPerStep * _maxSpeedPerStep) / sqrSpeedPerStep);
            _audioSource.pitch = Mathf.Lerp(_minPitch, _maxPitch, normalizedSpeed);
            // Updates only when pitch tracks speed, so toggling it on later measures one step from
            // a stale position.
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
