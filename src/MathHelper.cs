using UnityEngine;

public static class MathHelper
{
    public static Vector2 RadiansToVector2(float rad)
    {
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }

    public static Vector3 RadiansToVector3(float rad)
    {
        return new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad));
    }

    public static float Vector2ToRadians(Vector2 vec2)
    {
        return Mathf.Atan2(vec2.y, vec2.x);
    }

    public static float Vector2ToRadians(float x, float y)
    {
        return Vector2ToRadians(new Vector2(x, y));
    }

    public static Vector2 DegreesToVector2(float deg)
    {
        return RadiansToVector2(deg * Mathf.Deg2Rad);
    }

    public static Vector3 DegreesToVector3(float deg)
    {
        return RadiansToVector3(deg * Mathf.Deg2Rad);
    }

    public static float Vector2ToDegrees(Vector2 vec2)
    {
        return Vector2ToRadians(vec2) * Mathf.Rad2Deg;
    }

    public static float Vector2ToDegrees(float x, float y)
    {
        return Vector2ToDegrees(new Vector2(x, y));
    }

	/// <summary>
	/// Returns sign of the input, but if the input is 0 then 0 will be returned instead.
	/// </summary>
	public static float Sign0(float f)
	{
		if (f == 0)
		{
			return 0;
		}
		return Mathf.Sign(f);
	}

    /// <summary>
    /// Cotangent, the counterpart to <see cref="Mathf.Tan(float)"/>
    /// </summary>
    public static float Cot(float f)
    {
        // At multiples of pi Tan is zero or tiny, so the result is infinite or huge.
        return 1 / Mathf.Tan(f);
    }

    public static int Mod(int x, int m)
    {
        // C# % keeps the sign of x, so Mod(-1, 4) is 3 where -1 % 4 is -1.
        int r = x % m;
        return r < 0 ? r + m : r;
    }

    /// <summary>
    /// Ensures an equal relation between input and output, and that velocity stays constant.
    /// </summary>
    public static float SmoothLerpAmount(float lerpAmount)
    {
        // At 0, 0.5 and 1 the sine term is zero, so those points map to themselves; at 0.25 the
        // result is 0.25 - 1/(2pi) ≈ 0.09, giving slow ends and a fast middle.
        const float TWO_PI = 2 * Mathf.PI;
        return Mathf.Clamp01(lerpAmount - Mathf.Sin(lerpAmount * TWO_PI) / TWO_PI);
    }

    public static float SmoothLerpStart(float lerpAmount)
    {
        // Half a sine period, so only the start eases: at 0.5 the result is 0.5 - 1/pi ≈ 0.18.
        return Mathf.Clamp01(lerpAmount - Mathf.Sin(lerpAmount * Mathf.PI) / Mathf.PI);
    }

    public static float SmoothLerpEnd(float lerpAmount)
    {
        // The sine is shifted by pi and turns negative, so the value runs ahead and only the end
        // eases: 0.5 maps to about 0.82.
        return Mathf.Clamp01(lerpAmount - Mathf.Sin(Mathf.PI + lerpAmount * Mathf.PI) / Mathf.PI);
    }

    /// <summary>
    /// Math helper's other function, but the inverse to inverse the function curve.
    /// </summary>
    public static float InverseSmoothLerpAmount(float lerpAmount)
    {
        const float TWO_PI = 2 * Mathf.PI;
        // Adds the sine term rather than subtracting it, so 0.25 maps to about 0.41: fast ends and
        // a slow middle.
        return Mathf.Clamp01(lerpAmount + Mathf.Sin(lerpAmount * TWO_PI) / TWO_PI);
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        return angle * (point - pivot) + pivot;
    }
}
