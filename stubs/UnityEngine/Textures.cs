// Stand-in for UnityEngine's textures and sprites (Texture, Texture2D, RenderTexture, Sprite): sizes and settings are held; no pixels are kept.
namespace UnityEngine {
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		internal int _width, _height;

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height) {
			_width = width;
			_height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }

		public void Apply() { }
		public void LoadRawTextureData(byte[] data) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture {
		internal int _depth;

		public RenderTexture(int width, int height, int depth) {
			_width = width;
			_height = height;
			_depth = depth;
		}

		/// <summary>Same size and depth as the other texture (a blank 256 by 256 one if it is null).</summary>
		public RenderTexture(RenderTexture textureToCopy) : this(textureToCopy?._width ?? 256, textureToCopy?._height ?? 256, textureToCopy?._depth ?? 24) {
			if (textureToCopy is not null) filterMode = textureToCopy.filterMode;
		}

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }

		public static void ReleaseTemporary(RenderTexture temp) { }

		internal static void Reset() { active = null; }
	}

	public sealed class Sprite : Object {
		/// <summary>Host side: a blank sprite of the given rectangle in its texture.</summary>
		public Sprite(Rect rect) { this.rect = rect; }

		/// <summary>Host side: a blank 100 by 100 sprite.</summary>
		public Sprite() : this(new Rect(0f, 0f, 100f, 100f)) { }

		public Rect rect { get; }
	}
}
