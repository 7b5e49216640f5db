// Stand-in for UnityEngine's rendering types (Camera, Light, Renderer and its kinds, Material, Shader, Mesh, RenderSettings, QualitySettings, Graphics, Gizmos): they hold what is set; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Camera : Behaviour {
		public DepthTextureMode depthTextureMode { get; set; }
		public float fieldOfView { get; set; } = 60f;
		public RenderTexture targetTexture { get; set; }
		/// <summary>The viewport on the screen, 0 to 1 (CameraController splits the screen with it).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The first enabled camera on an active object tagged "MainCamera", in creation order; null if none.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Host.AllLiveObjects()) {
					if (!go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
					foreach (Camera camera in go.GetComponents<Camera>()) {
						if (camera.enabled) return camera;
					}
				}
				return null;
			}
		}
	}

	public class Light : Behaviour {
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
	}

	/// <summary>Reading material or materials gives the renderer its own copy of each shared material on first read, as the engine does.</summary>
	public class Renderer : Component {
		private bool _enabled = true;
		private Material[] _sharedMaterials = new Material[0];
		/// <summary>The copies this renderer made for itself; they are not copied again.</summary>
		[NonSerialized] private readonly List<Material> _instances = new List<Material>();

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>Centred on the object, of zero size: meshes are blank.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial {
			get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
			set {
				if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
				_sharedMaterials[0] = value;
			}
		}

		/// <summary>A copy of the array: changing its entries changes nothing until it is assigned back.</summary>
		public Material[] sharedMaterials {
			get { return (Material[])_sharedMaterials.Clone(); }
			set { _sharedMaterials = value is null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material {
			get {
				if (_sharedMaterials.Length == 0) return null;
				Instance(0);
				return _sharedMaterials[0];
			}
			set {
				sharedMaterial = value;
				if (value is not null) _instances.Add(value);
			}
		}

		public Material[] materials {
			get {
				for (int i = 0; i < _sharedMaterials.Length; i++) Instance(i);
				return (Material[])_sharedMaterials.Clone();
			}
			set {
				sharedMaterials = value;
				foreach (Material m in _sharedMaterials) {
					if (m is not null) _instances.Add(m);
				}
			}
		}

		private void Instance(int index) {
			Material shared = _sharedMaterials[index];
			if (shared is null || _instances.Contains(shared)) return;
			var copy = new Material(shared);
			copy.name = shared.name + " (Instance)";
			_instances.Add(copy);
			_sharedMaterials[index] = copy;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		/// <summary>The skinned mesh is blank, so the baked mesh is left as it is.</summary>
		public void BakeMesh(Mesh mesh) { }
	}

	public sealed class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];

		public void Clear() { vertices = new Vector3[0]; }
	}

	public class Shader : Object {
		private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		private static readonly List<string> _names = new List<string>();

		/// <summary>The same id for the same name for the whole run (not cleared by Host.Reset, as static fields of the game keep ids).</summary>
		public static int PropertyToID(string name) {
			lock (_ids) {
				if (!_ids.TryGetValue(name, out int id)) {
					id = _names.Count + 1;
					_ids[name] = id;
					_names.Add(name);
				}
				return id;
			}
		}

		internal static string PropertyName(int id) {
			lock (_ids) {
				return id >= 1 && id <= _names.Count ? _names[id - 1] : null;
			}
		}
	}

	/// <summary>Holds colours, floats, textures, texture offsets and vectors by property name; an unset property reads as its default.</summary>
	public class Material : Object {
		private enum Kind { Color, Float, Texture, Offset, Vector }

		private struct Property {
			public string Name;
			public Kind Kind;
			public object Value;
		}

		/// <summary>A list, so that Instantiate copies it.</summary>
		private List<Property> _properties = new List<Property>();

		/// <summary>Host side: a blank material.</summary>
		public Material() { }

		public Material(Material source) {
			name = source.name;
			_properties = new List<Property>(source._properties);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex", Kind.Offset, Vector2.zero); } set { Set("_MainTex", Kind.Offset, value); } }

		public Color GetColor(string name) { return Get(name, Kind.Color, default(Color)); }
		public float GetFloat(string name) { return Get(name, Kind.Float, 0f); }
		public Texture GetTexture(string name) { return Get<Texture>(name, Kind.Texture, null); }
		public void SetColor(string name, Color value) { Set(name, Kind.Color, value); }
		public void SetFloat(string name, float value) { Set(name, Kind.Float, value); }
		public void SetFloat(int nameID, float value) { Set(Shader.PropertyName(nameID) ?? nameID.ToString(), Kind.Float, value); }
		public void SetTexture(string name, Texture value) { Set(name, Kind.Texture, value); }
		public void SetTextureOffset(string name, Vector2 value) { Set(name, Kind.Offset, value); }
		public void SetVector(string name, Vector4 value) { Set(name, Kind.Vector, value); }

		/// <summary>Host side: the vector last set under the name, or zero.</summary>
		public Vector4 GetVector(string name) { return Get(name, Kind.Vector, default(Vector4)); }
		/// <summary>Host side: the texture offset last set under the name, or zero.</summary>
		public Vector2 GetTextureOffset(string name) { return Get(name, Kind.Offset, Vector2.zero); }

		private T Get<T>(string name, Kind kind, T fallback) {
			foreach (Property p in _properties) {
				if (p.Kind == kind && p.Name == name) return (T)p.Value;
			}
			return fallback;
		}

		private void Set(string name, Kind kind, object value) {
			_properties.RemoveAll(p => p.Kind == kind && p.Name == name);
			_properties.Add(new Property { Name = name, Kind = kind, Value = value });
		}
	}

	public sealed class RenderSettings : Object {
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static Material skybox { get; set; }

		internal static void Reset() {
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			skybox = null;
		}
	}

	public sealed class QualitySettings : Object {
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;

		internal static void Reset() {
			antiAliasing = 0;
			vSyncCount = 1;
		}
	}

	public class Graphics {
		/// <summary>Nothing is drawn.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	/// <summary>Editor drawing: nothing is drawn; color holds what is set.</summary>
	public class Gizmos {
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }

		internal static void Reset() { color = Color.white; }
	}
}
