/*
 * Spins the object each frame and rotates it back one interval's worth each time _resetInterval
 * passes.
 */
using UnityEngine;

public class RotateAndReset : MonoBehaviour
{
    public Vector3 _angles;

    public float _resetInterval;

    private float _resetTimer;

    void Update()
    {
        transform.Rotate(_angles * Time.deltaTime);
        _resetTimer += Time.deltaTime;
        if (_resetTimer > _resetInterval)
        {
            transform.Rotate(-_angles * _resetInterval);
            // Subtracting keeps the overshoot for the next cycle.
            _resetTimer -= _resetInterval;
        }
    }
} 
