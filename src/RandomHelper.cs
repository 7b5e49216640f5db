using System;
using UnityEngine;

public class RandomHelper
{
	/// <summary>
	/// A fixed seed repeats the same sequence on every run.
	/// </summary>
	public RandomHelper(int seed)
	{
		this._random = new System.Random(seed);
	}

	public float GetValue()
	{
		return (float)this._random.NextDouble();
	}

	public float Range(float min, float max)
	{
		return min + this.GetValue() * (max - min);
	}

	/// <summary>
	/// Uniform point on the unit sphere: uniform z in -1..1 and uniform angle around it. Example:
	/// z=0 lies on the equator.
	/// </summary>
	public Vector3 GetDirectionVector()
	{
		float f = this.Range(0f, 6.28318548f);
		float num = this.Range(-1f, 1f);
		float num2 = Mathf.Sqrt(1f - Mathf.Pow(num, 2f));
		float num3 = num2 * Mathf.Cos(f);
		float y = num2 * Mathf.Sin(f);
		return new Vector3(num3, y, num);
	}

	/// <summary>
	/// A random up vector almost never lines up with the look direction.
	/// </summary>
	public Quaternion GetRotation()
	{
		Vector3 directionVector = this.GetDirectionVector();
		Vector3 upwards = this.GetDirectionVector();
		return Quaternion.LookRotation(directionVector, upwards);
	}

	private System.Random _random;
}
