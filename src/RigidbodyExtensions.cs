using System.Collections.Generic;
using UnityEngine;

public static class RigidbodyExtensions
{
    /// <summary>
    /// Shared across all bodies and never cleared, so entries for destroyed bodies stay until
    /// overwritten.
    /// </summary>
    public static Dictionary<Rigidbody, RigidbodyData> _rigidbodyData = new Dictionary<Rigidbody, RigidbodyData>();

    public static void Pause(this Rigidbody rb)
    {
        // Velocities are saved before going kinematic, which stops the body from moving.
        _rigidbodyData[rb] = new RigidbodyData { Velocity = rb.velocity, AngularVelocity = rb.angularVelocity };
        rb.isKinematic = true;
    }

    public static void Resume(this Rigidbody rb)
    {
        // Throws if the body was never paused, since there is no saved entry. The body stops being
        // kinematic first, since a kinematic body ignores velocities.
        rb.isKinematic = false;
        rb.velocity = _rigidbodyData[rb].Velocity;
        rb.angularVelocity = _rigidbodyData[rb].AngularVelocity;
    }
}

public struct RigidbodyData
{
   public Vector3 Velocity { get; set; }
   public Vector3 AngularVelocity { get; set; }
}
