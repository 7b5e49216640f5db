/*
 * Slides an object across a seesaw as it tilts. The seesaw's forward vector, flattened to the
 * horizontal and turned by this object's starting rotation, is scaled by _slideIntensity. The
 * result is capped at _slideExtents and added to the starting local position. Nothing moves while
 * the seesaw is paused.
 */
using UnityEngine;

public class SlideWithSeesaw : MonoBehaviour
{
    public Seesaw _seesaw;
    public float _slideIntensity;
    public float _slideExtents;

    Vector3 _initLocalPos;
    Quaternion _initRot;

    void Awake()
    {
        _initLocalPos = transform.localPosition;
        _initRot = transform.rotation;
    }

    void FixedUpdate()
    {
        if (_seesaw._paused)
            return;

        Vector3 dirToTilt = _seesaw.transform.rotation * Vector3.forward;
        Vector3 tiltSlideOffset = _initRot * new Vector3(dirToTilt.x, 0f, dirToTilt.z) * _slideIntensity;

        // The offset is capped by length, not per axis, so the object stays within a circle of
        // radius _slideExtents.
        if (tiltSlideOffset.magnitude > _slideExtents)
        {
            tiltSlideOffset = tiltSlideOffset.normalized * _slideExtents;
        }

        transform.localPosition = _initLocalPos + tiltSlideOffset;
    }
}
