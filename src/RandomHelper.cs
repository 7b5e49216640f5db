/*
 * Seeded random source giving floats, ranges, directions on the unit sphere and rotations. The
 * same seed always yields the same sequence.
 */
using System;
using UnityEngine;

public class RandomHelper
{
	public RandomHelper(int seed)
	{
		this._random = new System.Random(seed);
	}

	public float GetValue()
	{
		// NextDouble returns a value in [0, 1), so Range never returns max exactly.
		return (float)this._random.NextDouble();
	}

	public float Range(float min, float max)
	{
		return min + this.GetValue() * (max - min);
	}

	public Vector3 GetDirectionVector()
	{
		// A uniform z in [-1, 1] together with a uniform angle gives a point uniformly spread over
		// the unit sphere. For example, z = 0.6 gives a circle radius of 0.8.
		float angle = this.Range(0f, 6.28318548f);
		float z = this.Range(-1f, 1f);
		float radius = Mathf.Sqrt(1f - Mathf.Pow(z, 2f));
		float x = radius * Mathf.Cos(angle);
		float y = radius * Mathf.Sin(angle);
		return new Vector3(x, y, z);
	}

	public Quaternion GetRotation()
	{
		Vector3 directionVector = this.GetDirectionVector();
		// Draws a second random direction as the up hint for LookRotation.
		Vector3 upwards = this.GetDirectionVector();
		return Quaternion.LookRotation(directionVector, upwards);
	}

	private System.Random _random;
}
