/*
 * Tilts a platform toward a point reported through SetHotSpot. SetHotSpot sets a target rotation,
 * and each physics step FixedUpdate eases the current rotation toward it and applies it on top of
 * the rotation held at Awake. The platform counts as stood on only while less than 0.1 s has
 * passed since the last SetHotSpot call, so callers must keep reporting to hold the tilt. The
 * volume of an optional AudioSource follows how much rotation is still left to go.
 */
using UnityEngine;

public class Seesaw : StageMechanic
{
    public bool _lockX;
    public bool _lockZ;
    public bool _resetOnLeave;

    public float _tiltIntensity = 3.5f;
    public float _rotLerpSpeed = 0.25f;

    Quaternion _baseRot;
    Quaternion _curRot;
    Quaternion _destRot;

    Vector3 _hotSpot;

    bool _isStoodOn;

    float _resetTimer;

    float _curRotLerpSpeed;

    AudioSource _audioSource;

    void Awake()
    {
        _baseRot = transform.rotation;
        _curRot = Quaternion.identity;
        _destRot = _curRot;

        _audioSource = GetComponent<AudioSource>();

        if (_audioSource != null)
        {
            _audioSource.volume = 0f;
        }
    }

    void FixedUpdate()
    {
        if (_paused)
            return;

        _resetTimer += Time.fixedDeltaTime;
        // Any frame without a SetHotSpot call for 0.1 s ends the stood-on state.
        _isStoodOn = _resetTimer < 0.1f;

        // Off the platform, the easing speed decays by 1 per second. At the default speed of 0.25
        // it reaches zero in 0.25 s, freezing the tilt unless _resetOnLeave keeps the target
        // moving.
        if (_isStoodOn)
            _curRotLerpSpeed = _rotLerpSpeed;
        else
            _curRotLerpSpeed = Mathf.Max(0f, _curRotLerpSpeed - Time.fixedDeltaTime);

        // With _resetOnLeave, the target drifts back to level, and the hot spot is reported as the
        // platform's own position.
        if (_resetOnLeave && !_isStoodOn)
        {
            _destRot = Quaternion.Lerp(_destRot, Quaternion.identity, _rotLerpSpeed * Time.fixedDeltaTime);
            _hotSpot = transform.position;
        }

        _curRot = Quaternion.Lerp(_curRot, _destRot, _curRotLerpSpeed * Time.fixedDeltaTime);

        transform.rotation = _curRot * _baseRot;

        if (_audioSource != null)
        {
            // The remaining angle is scaled so that 20° gives full volume, then weighted by the
            // current speed relative to full speed. For example, 10° left at full speed gives a
            // volume of 0.5.
            _audioSource.volume = Mathf.Clamp01(Quaternion.Angle(_curRot, _destRot) / 20f * (_curRotLerpSpeed / _rotLerpSpeed));
        }
    }

    public void SetHotSpot(Vector3 hotSpot)
    {
        _resetTimer = 0f;

        _hotSpot = hotSpot;
        Vector3 dirToTilt = transform.position - hotSpot;

        // The offset from the hot spot to the centre becomes Euler degrees: -z drives the x
        // rotation and x drives the z rotation, each times _tiltIntensity. A hot spot 1 unit
        // toward +x gives a z rotation of -3.5° with the default intensity.
        _destRot = Quaternion.Euler(new Vector3((_lockZ ? 0f : -dirToTilt.z), 0f, (_lockX ? 0f : dirToTilt.x)) * _tiltIntensity);
    }

    public Vector3 GetHotSpot()
    {
        return _hotSpot;
    }

    protected override void PauseImplementation()
    {
    }

    protected override void ResumeImplementation()
    {
    }
}
