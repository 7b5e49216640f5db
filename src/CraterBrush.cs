/*
 * Terrain tool, also run in edit mode, that stamps crater shapes into the heightmap of the Terrain
 * on the same GameObject. craterBrush places one crater at brushPosition, and
 * distributeRandomCraters scatters many. Both read the whole heightmap, pass it to
 * makeCraterOnHeightField, and write it back with SetHeights. That method copies a window around
 * the centre sample, lets doPerfectCrater add a supersampled radial profile, blends the result
 * with the original by opacity, and stores only in-bounds samples. elevateTerrain lifts every
 * sample uniformly, and OnDrawGizmos marks the brush while turnBrushOnVar is set.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Terrain/Terrain Crater Brush")]
public class CraterBrush : MonoBehaviour
{
	/// <summary>
	/// Brush width in world units along x and z; craterBrush converts it to heightmap samples.
	/// </summary>
	public float brushSize = 50f;

	/// <summary>
	/// Blend weight, from 0 (no change) to 1 (full crater depth).
	/// </summary>
	public float brushOpacity = 1f;

	public float brushSampleDensity = 4f;

	public bool brushOn = false;

	/// <summary>
	/// Gates gizmo drawing; toggleBrushOn flips it.
	/// </summary>
	public bool turnBrushOnVar = false;

	public int toolModeInt = 0;

	/// <summary>
	/// Number of attempts in distributeRandomCraters; attempts that are too large are skipped but
	/// still counted.
	/// </summary>
	public int num_craters = 50;

	/// <summary>
	/// Scales both crater profiles, whose results are added to the terrain's normalized 0-1
	/// heights.
	/// </summary>
	public float depth_multiplier = 0.55f;

	/// <summary>
	/// Percent of terrain height added by elevateTerrain; 50 adds 0.5 to every normalized sample.
	/// </summary>
	public float elevate_by = 50f;

	/// <summary>
	/// Upper bound, in heightmap samples, on a random crater's computed size.
	/// </summary>
	public float max_crater_size = 600f;

	public bool isBrushHidden = false;

	public Vector3 brushPosition;

	public void OnDrawGizmos()
	{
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
		// The axis cross spans brushSize/2 in total, the flat square spans brushSize, and the
		// sphere has diameter brushSize.
		float armLength = this.brushSize / 4f;
		Gizmos.DrawLine(this.brushPosition + new Vector3(-armLength, 0f, 0f), this.brushPosition + new Vector3(armLength, 0f, 0f));
		Gizmos.DrawLine(this.brushPosition + new Vector3(0f, -armLength, 0f), this.brushPosition + new Vector3(0f, armLength, 0f));
		Gizmos.DrawLine(this.brushPosition + new Vector3(0f, 0f, -armLength), this.brushPosition + new Vector3(0f, 0f, armLength));
		Gizmos.DrawWireCube(this.brushPosition, new Vector3(this.brushSize, 0f, this.brushSize));
		Gizmos.DrawWireSphere(this.brushPosition, this.brushSize / 2f);
	}

	public int[] terrainCoordsToBitmap(TerrainData terData, Vector3 v)
	{
		float heightmapWidth = terData.heightmapResolution;
		float heightmapHeight = terData.heightmapResolution;
		Vector3 size = terData.size;
		// With resolution 513 over 1000 units, a local x of 100 gives floor(51.3) = 51.
		int indexX = (int)Mathf.Floor(heightmapWidth / size.x * v.x);
		int indexZ = (int)Mathf.Floor(heightmapHeight / size.z * v.z);
		// Returned as {z, x}, because GetHeights arrays are indexed row (z) first.
		return new int[]
		{
			indexZ,
			indexX
		};
	}

	public float[] bitmapCoordsToTerrain(TerrainData terData, int x, int y)
	{
		int heightmapHeight = terData.heightmapResolution;
		int heightmapWidth = terData.heightmapResolution;
		Vector3 size = terData.size;
		// This inverse of terrainCoordsToBitmap also returns {z, x}; sample 51 at 1000/513 units
		// per sample gives about 99.4.
		float terrainX = x * (size.x / heightmapWidth);
		float terrainZ = y * (size.z / heightmapHeight);
		return new float[]
		{
			terrainZ,
			terrainX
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
		int heightmapWidth = terrainData.heightmapResolution;
		int heightmapHeight = terrainData.heightmapResolution;
		float[,] heights = terrainData.GetHeights(0, 0, heightmapWidth, heightmapHeight);
		for (int i = 0; i < heightmapWidth; i++)
		{
			for (int j = 0; j < heightmapHeight; j++)
			{
				// Adds elevate_by/100 to every sample; e.g. 50 adds 0.5.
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
		int heightmapWidth = terrainData.heightmapResolution;
		int heightmapHeight = terrainData.heightmapResolution;
		float[,] heights = terrainData.GetHeights(0, 0, heightmapWidth, heightmapHeight);
		int k = 0;
		while (k < num_craters)
		{
			int[] pv = new int[]
			{
				(int)(UnityEngine.Random.value * heightmapWidth),
				(int)(UnityEngine.Random.value * heightmapWidth)
			};
			float opacity = UnityEngine.Random.value;
			double sizeFalloff = 10.0;
			// Cubic falloff makes small craters common. A random value of 0 gives 0.15 / (0.001 *
			// 1000) = 0.15, so with width 513 the size is 3 + 76.95, or 79 samples; a value of 1
			// gives about 0.0001, or 3 samples.
			double relativeSize = 0.15 / (Math.Pow(UnityEngine.Random.value + 1.0 / sizeFalloff, 3.0) * Math.Pow(sizeFalloff, 3.0));
			int craterSize = (int)(3.0 + relativeSize * heightmapWidth);
			if (craterSize < this.max_crater_size)
			{
				// The window is twice craterSize, so craterSize acts as the crater's radius in
				// samples.
				this.makeCraterOnHeightField(heights, pv, craterSize * 2, craterSize * 2, opacity, heightmapWidth, terrainData);
				terrainData.SetHeights(0, 0, heights);
			}
			k++;
			// Progress is reported for every attempt, including skipped ones, so the fraction ends
			// at exactly 1.
			progFunc("Distributing craters", string.Concat(new object[]
			{
				"Creating ",
				k,
				" of ",
				num_craters
			}), (float)k / num_craters);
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
			int heightmapWidth = terrainData.heightmapResolution;
			int heightmapHeight = terrainData.heightmapResolution;
			Vector3 size = terrainData.size;
			Vector3 localScale = base.transform.localScale;
			// Scale is reset to one around InverseTransformPoint, so the result is the unscaled
			// local offset that terrainCoordsToBitmap expects.
			base.transform.localScale = new Vector3(1f, 1f, 1f);
			Vector3 v = base.transform.InverseTransformPoint(this.brushPosition);
			base.transform.localScale = localScale;
			// With resolution 513, terrain width 1000 and brushSize 50, this gives floor(25.65) =
			// 25 samples.
			int brushSamplesX = (int)Mathf.Floor(heightmapWidth / size.x * this.brushSize);
			int brushSamplesZ = (int)Mathf.Floor(heightmapHeight / size.z * this.brushSize);
			int[] pv = this.terrainCoordsToBitmap(terrainData, v);
			float[,] heights = terrainData.GetHeights(0, 0, heightmapWidth, heightmapHeight);
			this.makeCraterOnHeightField(heights, pv, brushSamplesX, brushSamplesZ, this.brushOpacity, heightmapWidth, terrainData);
			terrainData.SetHeights(0, 0, heights);
		}
		catch (Exception ex)
		{
			Debug.LogError("A brush error occurred: " + ex);
		}
	}

	private void makeCraterOnHeightField(float[,] heightMapAll, int[] pv, int Sx, int Sz, float opacity, int meshsize, TerrainData ter)
	{
		// pv[0] is the row (z) index and pv[1] the column; the window starts half its size before
		// the centre.
		int startX = pv[0] - Sx / 2;
		int startZ = pv[1] - Sz / 2;
		float[,] window = new float[Sx, Sz];
		for (int i = 0; i < Sx; i++)
		{
			for (int j = 0; j < Sz; j++)
			{
				// Samples outside the map are read as 0 into the window and are never written
				// back.
				if (startX + i >= 0 && startZ + j >= 0 && startX + i < meshsize && startZ + j < meshsize)
				{
					window[i, j] = heightMapAll[startX + i, startZ + j];
				}
				else
				{
					window[i, j] = 0f;
				}
			}
		}
		// Only Sx sets the crater extent, covering Sx/2 samples either side of the centre; the
		// window's Sz clips it along the second index.
		this.doPerfectCrater(window, heightMapAll, Sx, Sz, meshsize, pv[0], pv[1]);
		for (int k = 0; k < Sx; k++)
		{
			for (int l = 0; l < Sz; l++)
			{
				float craterHeight = window[k, l];
				float originalHeight;
				if (startX + k >= 0 && startZ + l >= 0 && startX + k < meshsize && startZ + l < meshsize)
				{
					originalHeight = heightMapAll[startX + k, startZ + l];
				}
				else
				{
					originalHeight = 0f;
				}
				// The window already holds the original height plus the crater offset, so this
				// equals original + offset * opacity; e.g. 0.2 with offset -0.04 at opacity 0.5
				// gives 0.18.
				float blendedHeight = craterHeight * opacity + originalHeight * (1f - opacity);
				window[k, l] = blendedHeight;
			}
		}
		for (int m = 0; m < Sx; m++)
		{
			for (int n = 0; n < Sz; n++)
			{
				if (startX + m >= 0 && startZ + n >= 0 && startX + m < meshsize && startZ + n < meshsize)
				{
					heightMapAll[startX + m, startZ + n] = window[m, n];
				}
			}
		}
	}

	private void doPerfectCrater(float[,] heightMap, float[,] heightMapAll, int Sx, int Sz, int meshsize, int Px, int Py)
	{
		// The crater covers i and j in [-radius, radius) around the centre sample.
		int radius = Sx / 2;
		int halfZ = Sz / 2;
		for (int i = -radius; i < radius; i++)
		{
			for (int j = -radius; j < radius; j++)
			{
				double heightOffset = 0.0;
				// Each sample averages four sub-points offset by ±0.5; sub-points outside the unit
				// circle add nothing.
				for (double dx = -0.5; dx < 1.0; dx += 1.0)
				{
					double dy = -0.5;
					while (dy < 1.0)
					{
						double x = i + dx;
						double y = j + dy;
						double adjRad = (x * x + y * y) / radius / radius;
						if (adjRad <= 1.0)
						{
							// With craterWeight at 1, squareShape gets weight 0, so only
							// craterShape contributes.
							double craterWeight = 1.0;
							double squareWeight = 1.0 - craterWeight;
							// Depth grows with size; a radius of 20 scales the profile by 0.6.
							heightOffset += radius * 0.03 * (this.craterShape(adjRad) * craterWeight + this.squareShape(adjRad) * squareWeight);
						}
						dy += 1.0;
					}
				}
				heightOffset /= 4.0;
				int mapX = Px + i;
				int mapY = Py + j;
				if (mapX >= 0 && mapX < meshsize && mapY >= 0 && mapY < meshsize && j + halfZ >= 0 && j + halfZ < Sz)
				{
					heightMap[i + radius, j + halfZ] = (float)heightOffset + heightMap[i + radius, j + halfZ];
				}
			}
		}
	}

	/// <summary>
	/// adjRad is the squared normalized radius. Inside sin(rimAngle) it is a spherical bowl, and
	/// outside it is a Gaussian rim falloff. At r = sin(rimAngle), sqrt(1 - adjRad) equals
	/// cos(rimAngle), so both branches meet at rimHeight and the profile stays continuous.
	/// </summary>
	private double craterShape(double adjRad)
	{
		double rimAngle = 0.6152285613280012;
		double centerHeight = 0.85;
		double rimRadius = Math.Sin(rimAngle);
		double rimHeight = centerHeight - Math.Cos(rimAngle);
		double rimFalloff = 50.0;
		double radius = Math.Sqrt(Math.Abs(adjRad));
		double shape;
		if (radius > rimRadius)
		{
			shape = rimHeight * Math.Exp(-rimFalloff * (radius - rimRadius) * (radius - rimRadius));
		}
		else
		{
			// At the centre adjRad is 0, which gives 0.85 - 1 = -0.15 before depth_multiplier, the
			// bowl's lowest point.
			shape = centerHeight - Math.Sqrt(1.0 - adjRad);
		}
		return this.depth_multiplier * shape;
	}

	private double squareShape(double adjRad)
	{
		double rimAngle = 0.6152285613280012;
		double floorDepth = 0.85;
		double rimRadius = Math.Sin(rimAngle);
		double slope = 0.16666666666666666;
		double offset = -slope;
		double radius = Math.Sqrt(Math.Abs(adjRad));
		double shape;
		if (radius > rimRadius)
		{
			// The ramp reaches 0 at radius 1, where slope * 1 + offset cancels.
			shape = slope * radius + offset;
		}
		else
		{
			shape = -floorDepth;
		}
		return this.depth_multiplier * shape;
	}

	/// <summary>
	/// Called after each crater attempt with a title, a status message and completion from 0 to 1.
	/// </summary>
	public delegate void GeneratorProgressDelegate(string titleString, string displayString, float percentComplete);
}
