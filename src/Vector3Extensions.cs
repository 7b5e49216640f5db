using UnityEngine;

public static class Vector3Extensions
{
    public static Vector3 Round(this Vector3 vec3, float step = 1f)
    {
        // Rounds to multiples of step: step 0.5 gives per 2, so 1.3 becomes 1.5; step 0 divides by
        // zero.
        var per = 1 / step;
        return new Vector3(Mathf.Round(vec3.x * per) / per, Mathf.Round(vec3.y * per) / per,
            Mathf.Round(vec3.z * per) / per);
    }

    public static Vector3 RotatePointAroundPivot(this Vector3 point, Vector3 pivot, Vector3 angles)
    {
        var dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        return dir + pivot; // calculate rotated point
    }
}
