// Stand-in for UnityEngine.Terrain and TerrainData: a height field held in memory; nothing is drawn or collided with.
using System;

namespace UnityEngine {
	public sealed class Terrain : Behaviour {
		/// <summary>Set by the host (the terrain asset).</summary>
		public TerrainData terrainData { get; set; }
	}

	/// <summary>Heights are indexed [y, x], 0 to 1, as the engine gives them.</summary>
	public sealed class TerrainData : Object {
		private int _heightmapResolution = 33;
		private float[,] _heights = new float[33, 33];

		public int heightmapResolution {
			get { return _heightmapResolution; }
			set {
				_heightmapResolution = Math.Max(1, value);
				_heights = new float[_heightmapResolution, _heightmapResolution];
			}
		}

		public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);

		public float[,] GetHeights(int xBase, int yBase, int width, int height) {
			var result = new float[height, width];
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) result[y, x] = _heights[yBase + y, xBase + x];
			}
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights) {
			for (int y = 0; y < heights.GetLength(0); y++) {
				for (int x = 0; x < heights.GetLength(1); x++) _heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
			}
		}
	}
}
