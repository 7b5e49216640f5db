using System;
using UnityEngine;

/// <summary>
/// Runs in edit mode so the gizmo and the terrain edits work in the Scene view without entering
/// Play mode.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Terrain/Terrain Crater Brush")]
public class CraterBrush : MonoBehaviour
{
	public float brushSize = 50f;

	public float brushOpacity = 1f;

	public float brushSampleDensity = 4f;

	public bool brushOn = false;

	public bool turnBrushOnVar = false;

	public int toolModeInt = 0;

	public int num_craters = 50;

	public float depth_multiplier = 0.55f;

	public float elevate_by = 50f;

	public float max_crater_size = 600f;

	public bool isBrushHidden = false;

	public Vector3 brushPosition;

	public void OnDrawGizmos()
	{
		// The gizmo is drawn only while the brush is toggled on.
		if (!this.turnBrushOnVar)
		{
			return;
		}
		Terrain terrain = (Terrain)base.GetComponent(typeof(Terrain));
		if (terrain == null)
		{
			return;
		}
		Gizmos.color = Color.blue;
		float num = this.brushSize / 4f;
		Gizmos.DrawLine(this.brushPosition + new Vector3(-num, 0f, 0f), this.brushPosition + new Vector3(num, 0f, 0f));
		Gizmos.DrawLine(this.brushPosition + new Vector3(0f, -num, 0f), this.brushPosition + new Vector3(0f, num, 0f));
		Gizmos.DrawLine(this.brushPosition + new Vector3(0f, 0f, -num), this.brushPosition + new Vector3(0f, 0f, num));
		// The square has zero height, so it shows the brush footprint flat at the brush height.
		// The sphere's radius is half the brush width.
		Gizmos.DrawWireCube(this.brushPosition, new Vector3(this.brushSize, 0f, this.brushSize));
		Gizmos.DrawWireSphere(this.brushPosition, this.brushSize / 2f);
	}

	/// <summary>
	/// Maps a terrain-local position to heightmap indices and returns them as [z, x], the
	/// row-then-column order GetHeights uses. Example: resolution 513, size.x 1000, v.x 500 gives
	/// floor(0.513 * 500) = 256.
	/// </summary>
	public int[] terrainCordsToBitmap(TerrainData terData, Vector3 v)
	{
		float num = (float)terData.heightmapResolution;
		float num2 = (float)terData.heightmapResolution;
		Vector3 size = terData.size;
		int num3 = (int)Mathf.Floor(num / size.x * v.x);
		int num4 = (int)Mathf.Floor(num2 / size.z * v.z);
		return new int[]
		{
			num4,
			num3
		};
	}

	/// <summary>
	/// Inverse mapping from heightmap indices to terrain units, also returned with the z-derived
	/// value first.
	/// </summary>
	public float[] bitmapCordsToTerrain(TerrainData terData, int x, int y)
	{
		int heightmapResolution = terData.heightmapResolution;
		int heightmapResolution2 = terData.heightmapResolution;
		Vector3 size = terData.size;
		float num = (float)x * (size.x / (float)heightmapResolution2);
		float num2 = (float)y * (size.z / (float)heightmapResolution);
		return new float[]
		{
			num2,
			num
		};
	}

	public void toggleBrushOn()
	{
		if (this.turnBrushOnVar)
		{
			this.turnBrushOnVar = false;
		}
		else
		{
			this.turnBrushOnVar = true;
		}
	}
	
	public void elevateTerrain()
	{
		Terrain terrain = (Terrain)base.GetComponent(typeof(Terrain));
		if (terrain == null)
		{
			return;
		}
		TerrainData terrainData = terrain.terrainData;
		int heightmapResolution = terrainData.heightmapResolution;
		int heightmapResolution2 = terrainData.heightmapResolution;
		float[,] heights = terrainData.GetHeights(0, 0, heightmapResolution, heightmapResolution2);
		for (int i = 0; i < heightmapResolution; i++)
		{
			for (int j = 0; j < heightmapResolution2; j++)
			{
				// Heights are normalized to terrain height, so elevate_by 50 adds 0.5 of the full
				// terrain height to every sample.
				heights[i, j] += this.elevate_by / 100f;
			}
		}
		terrainData.SetHeights(0, 0, heights);
	}

	public void distributeRandomCraters(CraterBrush.GeneratorProgressDelegate progFunc)
	{
		int num_craters = this.num_craters;
		Terrain terrain = (Terrain)base.GetComponent(typeof(Terrain));
		if (terrain == null)
		{
			return;
		}
		TerrainData terrainData = terrain.terrainData;
		int heightmapResolution = terrainData.heightmapResolution;
		int heightmapResolution2 = terrainData.heightmapResolution;
		int num_x = heightmapResolution;
		float[,] heights = terrainData.GetHeights(0, 0, heightmapResolution, heightmapResolution2);
		int k = 0;
		while (k < num_craters)
		{
			int[] pv = new int[]
			{
				(int)(UnityEngine.Random.value * (float)num_x),
				(int)(UnityEngine.Random.value * (float)num_x)
			};
			float opacity = UnityEngine.Random.value;
			double num2 = 10.0;
			// r in [0,1) gives 0.15 / ((r + 0.1)^3 * 1000). r = 0 gives 0.15 and r near 1 gives
			// about 0.00011, so small craters are far more common. With resolution 513 and r = 0,
			// the size is 3 + 77 = 80 samples.
			double num3 = 0.15 / (Math.Pow((double)UnityEngine.Random.value + 1.0 / num2, 3.0) * Math.Pow(num2, 3.0));
			int num4 = (int)(3.0 + num3 * (double)num_x);
			// Craters at or above max_crater_size are skipped, but they still count toward
			// num_craters and the progress.
			if ((float)num4 < this.max_crater_size)
			{
				this.makeCraterOnHeightField(heights, pv, num4 * 2, num4 * 2, opacity, num_x, terrainData);
				terrainData.SetHeights(0, 0, heights);
			}
			k++;
			// Called on every iteration, including skipped ones, so progFunc must not be null.
			progFunc("Distributing craters", string.Concat(new object[]
			{
				"Creating ",
				k,
				" of ",
				num_craters
			}), (float)k / (float)num_craters);
		}
	}

	public void craterBrush()
	{
		Terrain terrain = (Terrain)base.GetComponent(typeof(Terrain));
		if (terrain == null)
		{
			return;
		}
		try
		{
			TerrainData terrainData = terrain.terrainData;
			int heightmapResolution = terrainData.heightmapResolution;
			int heightmapResolution2 = terrainData.heightmapResolution;
			int num_x = heightmapResolution;
			Vector3 size = terrainData.size;
			Vector3 localScale = base.transform.localScale;
			// Scale is reset for the transform so the brush point comes back in unscaled local
			// units that match terrainData.size. The original scale is restored right after.
			base.transform.localScale = new Vector3(1f, 1f, 1f);
			Vector3 v = base.transform.InverseTransformPoint(this.brushPosition);
			base.transform.localScale = localScale;
			// Brush width converted from terrain units to heightmap samples. Example: resolution
			// 513, size 1000 and brush 50 gives 25 samples.
			int a = (int)Mathf.Floor((float)heightmapResolution / size.x * this.brushSize);
			int a2 = (int)Mathf.Floor((float)heightmapResolution2 / size.z * this.brushSize);
			int[] pv = this.terrainCordsToBitmap(terrainData, v);
			float[,] heights = terrainData.GetHeights(0, 0, heightmapResolution, heightmapResolution2);
			this.makeCraterOnHeightField(heights, pv, a, a2, this.brushOpacity, num_x, terrainData);
			terrainData.SetHeights(0, 0, heights);
		}
		catch (Exception message)
		{
			// The error is logged and not rethrown. Heights are written only if the whole crater
			// step succeeded.
			Debug.LogError("A brush error occurred: " + message);
		}
	}

	/// <summary>
	/// Copies an Sx by Sz window centred on pv and adds the crater profile. It then blends the
	/// result with the original by opacity and writes back only samples inside the heightmap.
	/// Out-of-range cells read as 0.
	/// </summary>
	private void makeCraterOnHeightField(float[,] heightMapAll, int[] pv, int Sx, int Sz, float opacity, int meshsize, TerrainData ter)
	{
		int num = pv[0] - Sx / 2;
		int num2 = pv[1] - Sz / 2;
		float[,] array = new float[Sx, Sz];
		for (int i = 0; i < Sx; i++)
		{
			for (int j = 0; j < Sz; j++)
			{
				if (num + i >= 0 && num2 + j >= 0 && num + i < meshsize && num2 + j < meshsize)
				{
					array[i, j] = heightMapAll[num + i, num2 + j];
				}
				else
				{
					array[i, j] = 0f;
				}
			}
		}
		// Only Sx sets the crater extent, covering Sx/2 samples either side of the centre; the
		// window's Sz clips it along the second index.
		this.doPerfectCrater(array, heightMapAll, Sx, Sz, meshsize, pv[0], pv[1]);
		for (int k = 0; k < Sx; k++)
		{
			for (int l = 0; l < Sz; l++)
			{
				float num3 = array[k, l];
				float num4;
				if (num + k >= 0 && num2 + l >= 0 && num + k < meshsize && num2 + l < meshsize)
				{
					num4 = heightMapAll[num + k, num2 + l];
				}
				else
				{
					num4 = 0f;
				}
				float num5 = opacity;
				// Opacity 1 keeps the full crater, and opacity 0 leaves the original height.
				float num6 = num3 * num5 + num4 * (1f - num5);
				array[k, l] = num6;
			}
		}
		for (int m = 0; m < Sx; m++)
		{
			for (int n = 0; n < Sz; n++)
			{
				if (num + m >= 0 && num2 + n >= 0 && num + m < meshsize && num2 + n < meshsize)
				{
					heightMapAll[num + m, num2 + n] = array[m, n];
				}
			}
		}
	}

	private void doPerfectCrater(float[,] heightMap, float[,] heightMapAll, int Sx, int Sz, int meshsize, int Px, int Py)
	{
		int num = Sx / 2;
		int numZ = Sz / 2;
		for (int i = -num; i < num; i++)
		{
			for (int j = -num; j < num; j++)
			{
				double num2 = 0.0;
				// Takes four sub-samples at ±0.5 offsets around each cell, averaged by the
				// division by 4 below, to smooth the rim.
				for (double num3 = -0.5; num3 < 1.0; num3 += 1.0)
				{
					double num4 = -0.5;
					while (num4 < 1.0)
					{
						double num5 = (double)i + num3;
						double num6 = (double)j + num4;
						// Squared distance divided by squared radius, so values up to 1 lie inside
						// the crater circle.
						double num7 = (num5 * num5 + num6 * num6) / (double)num / (double)num;
						if (num7 <= 1.0)
						{
							double num8 = 1.0;
							double num9 = 1.0 - num8;
							// Depth scales with the radius in samples, so larger craters are
							// deeper.
							num2 += (double)num * 0.03 * (this.craterShape(num7) * num8 + this.squareShape(num7) * num9);
						}
						num4 += 1.0;
					}
				}
				num2 /= 4.0;
				int num10 = Px + i;
				int num11 = Py + j;
				if (num10 >= 0 && num10 < meshsize && num11 >= 0 && num11 < meshsize && j + numZ >= 0 && j + numZ < Sz)
				{
					heightMap[i + num, j + numZ] = (float)num2 + heightMap[i + num, j + numZ];
				}
			}
		}
	}

	/// <summary>
	/// adjRad is the squared normalized radius. Inside sin(num) it is a spherical bowl, and outside
	/// it is a Gaussian rim falloff. At r = sin(num), sqrt(1 - adjRad) equals cos(num), so both
	/// branches meet at num4 and the profile stays continuous.
	/// </summary>
	private double craterShape(double adjRad)
	{
		double num = 0.6152285613280012;
		double num2 = 0.85;
		double num3 = Math.Sin(num);
		double num4 = num2 - Math.Cos(num);
		double num5 = 50.0;
		double num6 = Math.Sqrt(Math.Abs(adjRad));
		double num7;
		if (num6 > num3)
		{
			num7 = num4 * Math.Exp(-num5 * (num6 - num3) * (num6 - num3));
		}
		else
		{
			num7 = num2 - Math.Sqrt(1.0 - adjRad);
		}
		return (double)this.depth_multiplier * num7;
	}

	private double squareShape(double adjRad)
	{
		double num = 0.6152285613280012;
		double num2 = 0.85;
		double num3 = Math.Sin(num);
		double num4 = 0.16666666666666666;
		double num5 = -num4;
		double num6 = Math.Sqrt(Math.Abs(adjRad));
		double num7;
		if (num6 > num3)
		{
			num7 = num4 * num6 + num5;
		}
		else
		{
			num7 = -num2;
		}
		return (double)this.depth_multiplier * num7;
	}

	/// <summary>
	/// percentComplete runs from 0 to 1 as k / num_craters.
	/// </summary>
	public delegate void GeneratorProgressDelegate(string titleString, string displayString, float percentComplete);
}
