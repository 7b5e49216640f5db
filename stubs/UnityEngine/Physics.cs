// Stand-in for UnityEngine's physics (Physics, Rigidbody, Collider and its kinds, Collision, RaycastHit, LayerMask, ForceMode): no simulation; rays hit only the boxes the host placed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	/// <summary>Layers: the engine's built-in ones and the project's, from 8 upward in the order of ProjectLayers.</summary>
	public struct LayerMask {
		private static readonly string[] BuiltInLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		/// <summary>Every layer name the game's code names (LayerHelper, RunController, Player, Searchlight, RetroGame), numbered from 8.</summary>
		private static readonly string[] ProjectLayers = { "Terrain", "Terrain2", "TrippingHazard", "Seesaw", "CollapsingPlatform", "Lightblock", "Button" };

		private int _mask;

		public int value { get { return _mask; } set { _mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask._mask; }
		/// <summary>Host side: sets a LayerMask field from a mask such as GetMask gives.</summary>
		public static implicit operator LayerMask(int intVal) { return new LayerMask { _mask = intVal }; }

		/// <summary>-1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName) {
			if (layerName is null) return -1;
			int index = Array.IndexOf(BuiltInLayers, layerName);
			if (index >= 0) return index;
			index = Array.IndexOf(ProjectLayers, layerName);
			return index >= 0 ? 8 + index : -1;
		}

		/// <summary>Unknown names are left out.</summary>
		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string name in layerNames ?? new string[0]) {
				int layer = NameToLayer(name);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Collider : Component {
		private bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class BoxCollider : Collider {
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider {
		public float radius { get; set; } = 0.5f;
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }
	}

	/// <summary>Sent with OnCollisionEnter/Stay/Exit; the host builds it for the object that was hit.</summary>
	public class Collision {
		/// <summary>Host side.</summary>
		public Collision(GameObject gameObject) { this.gameObject = gameObject; }

		public GameObject gameObject { get; }
	}

	public struct RaycastHit {
		private Collider _collider;
		private Vector3 _point;
		private Vector3 _normal;
		private float _distance;

		/// <summary>Host side: a hit on the collider at point, the surface facing normal, distance along the ray.</summary>
		public RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance) {
			_collider = collider;
			_point = point;
			_normal = normal;
			_distance = distance;
		}

		public Collider collider { get { return _collider; } }
		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
		public float distance { get { return _distance; } }
		public Transform transform { get { return _collider is null ? null : _collider.transform; } }
	}

	/// <summary>No simulation. Raycasts test only the BoxColliders the host added with HostAddBox (enabled, on an active object, in the layer mask); IgnoreCollision records pairs.</summary>
	public static class Physics {
		/// <summary>Every layer except Ignore Raycast, as in the engine.</summary>
		private const int DefaultRaycastLayers = ~(1 << 2);

		private static readonly List<BoxCollider> _boxes = new List<BoxCollider>();
		private static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();

		/// <summary>Host side: rays can hit this box from now on. The box is the collider's size scaled by the object's world scale, centred on its world position and turned with its world rotation.</summary>
		public static void HostAddBox(BoxCollider box) {
			if (!_boxes.Contains(box)) _boxes.Add(box);
		}

		/// <summary>Host side: forgets the placed boxes and the ignored pairs.</summary>
		public static void HostReset() {
			_boxes.Clear();
			_ignored.Clear();
		}

		/// <summary>Host side (an engine member the game does not call): whether IgnoreCollision was last told to ignore the pair.</summary>
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) {
			return _ignored.Contains((collider1, collider2)) || _ignored.Contains((collider2, collider1));
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) {
			if (ignore) {
				if (!GetIgnoreCollision(collider1, collider2)) _ignored.Add((collider1, collider2));
			}
			else {
				_ignored.Remove((collider1, collider2));
				_ignored.Remove((collider2, collider1));
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			return Cast(new Ray(origin, direction), float.PositiveInfinity, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return Cast(new Ray(origin, direction), maxDistance, layerMask, out RaycastHit _);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Cast(new Ray(origin, direction), maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Cast(new Ray(origin, direction), maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Cast(ray, maxDistance, DefaultRaycastLayers, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Cast(ray, maxDistance, layerMask, out hitInfo);
		}

		/// <summary>The nearest placed box the ray enters within maxDistance; a ray starting inside a box does not hit it, as in the engine.</summary>
		private static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo) {
			hitInfo = default;
			bool found = false;
			float nearest = maxDistance;
			if (ray.direction == Vector3.zero) return false;
			_boxes.RemoveAll(b => !b);
			foreach (BoxCollider box in _boxes) {
				if (!box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
				if (HitBox(box, ray, out float distance, out Vector3 normal) && distance <= nearest) {
					nearest = distance;
					hitInfo = new RaycastHit(box, ray.origin + ray.direction * distance, normal, distance);
					found = true;
				}
			}
			return found;
		}

		/// <summary>Slab test in the box's own axes (turned, not scaled, so distances stay in world units).</summary>
		private static bool HitBox(BoxCollider box, Ray ray, out float distance, out Vector3 normal) {
			distance = 0f;
			normal = Vector3.zero;
			Transform t = box.transform;
			Quaternion rotation = t.rotation;
			Quaternion inverse = Quaternion.Inverse(rotation);
			Vector3 scaled = Vector3.Scale(box.size, t.lossyScale);
			Vector3 half = new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)) * 0.5f;
			Vector3 origin = inverse * (ray.origin - t.position);
			Vector3 direction = inverse * ray.direction;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int enterAxis = -1;
			float enterSign = 0f;
			for (int axis = 0; axis < 3; axis++) {
				float o = Axis(origin, axis), d = Axis(direction, axis), h = Axis(half, axis);
				if (Math.Abs(d) < 1e-8f) {
					if (o < -h || o > h) return false;
					continue;
				}
				float t1 = (-h - o) / d, t2 = (h - o) / d;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if (near > enter) {
					enter = near;
					enterAxis = axis;
					enterSign = d > 0f ? -1f : 1f;
				}
				exit = Math.Min(exit, far);
				if (enter > exit) return false;
			}
			if (enterAxis < 0 || enter < 0f) return false;
			Vector3 localNormal = Vector3.zero;
			localNormal[enterAxis] = enterSign;
			normal = rotation * localNormal;
			distance = enter;
			return true;
		}

		private static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
	}

	/// <summary>No simulation: velocities change only through what is set and through AddForce/AddRelativeTorque; position and rotation are the transform's.</summary>
	public class Rigidbody : Component {
		[NonSerialized] private Vector3 _velocity;
		[NonSerialized] private Vector3 _angularVelocity;

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
		public float drag { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		/// <summary>AddRelativeTorque keeps the angular speed under this (the engine's solver does so each step).</summary>
		public float maxAngularVelocity { get; set; } = 7f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		/// <summary>Changes velocity at once by the engine's formulas; a kinematic body ignores forces.</summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			_velocity += Change(force, mode);
		}

		/// <summary>The torque is in the body's own axes; the same formulas as AddForce, mass standing for the inertia.</summary>
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) {
			if (isKinematic) return;
			_angularVelocity += transform.rotation * Change(torque, mode);
			if (_angularVelocity.magnitude > maxAngularVelocity) _angularVelocity = _angularVelocity.normalized * maxAngularVelocity;
		}

		private Vector3 Change(Vector3 amount, ForceMode mode) {
			switch (mode) {
				case ForceMode.Force: return amount / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
				case ForceMode.Impulse: return amount / mass;
				default: return amount;
			}
		}
	}
}
