// Stand-in for UnityEngine.Object: names, "destroyed equals null", Destroy at the end of the frame, and Instantiate as a copy of a whole object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool _destroyed;
		[NonSerialized] private string _name;

		public string name {
			get { return this is Component c && c.gameObject is not null ? c.gameObject._name : _name; }
			set {
				if (this is Component c && c.gameObject is not null) c.gameObject._name = value;
				else _name = value;
			}
		}

		/// <summary>
		/// Prints the type's short name, so a GameObject reads "Cube (GameObject)"; Unity prints
		/// the full type name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		private static bool IsNull(Object o) { return o is null || o._destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) {
			if (!IsNull(obj)) Host.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (!IsNull(obj)) Host.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// For an object under a parent, this marks the root instead, so the whole tree is
			// kept; Unity accepts only root objects and logs a warning for any other.
			if (go is not null) go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (GameObject go in Host.AllLiveObjects()) {
				if (!go.activeInHierarchy) continue;
				if (go is T t) found.Add(t);
				foreach (Component c in go._components) {
					if (c is T tc && !c._destroyed) found.Add(tc);
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

		/// <summary>Copies a GameObject tree (or the tree of a component's object) with the references inside the tree pointing at the copies; other objects such as ScriptableObjects and materials are copied field by field.</summary>
		private static Object Clone(Object original, Transform parent) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot is null) {
				Object copy = (Object)CopyPlain(original, new Dictionary<object, object>());
				copy._name = original._name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject rootCopy = CopyTree(sourceRoot, map);
			rootCopy._name = sourceRoot._name + "(Clone)";
			Transform t = rootCopy.transform;
			if (parent is not null) {
				t.SetParent(parent, false);
			}
			else {
				t.localPosition = sourceRoot.transform.position;
				t.localRotation = sourceRoot.transform.rotation;
			}
			foreach (var pair in map) {
				if (pair.Key is Component source) CopyFields(source, pair.Value, map);
			}
			rootCopy.Activate();
			return (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
			var copy = new GameObject(source._name, source.transform is RectTransform);
			copy._activeSelf = source._activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source._components) {
				if (c is Transform || c._destroyed) continue;
				Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(componentCopy);
				map[c] = componentCopy;
			}
			foreach (Transform child in source.transform._children) {
				if (child.gameObject._destroyed) continue;
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		private static readonly Assembly StubAssembly = typeof(Object).Assembly;

		/// <summary>Game scripts copy what the engine serializes (public or [SerializeField], not [NonSerialized]); the stand-in's own components copy all their state.</summary>
		private static bool IsCopied(FieldInfo f) {
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || IsNotSerialized(f)) return false;
			if (f.DeclaringType.Assembly == StubAssembly) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		private static bool IsNotSerialized(FieldInfo f) { return f.IsDefined(typeof(NonSerializedAttribute), false); }

		private static IEnumerable<FieldInfo> Fields(Type type) {
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					yield return f;
				}
			}
		}

		private static void CopyFields(object source, object target, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(source.GetType())) {
				if (IsCopied(f)) f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
			}
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth) {
			if (value is null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || depth > 8) return value;
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.Assembly != typeof(object).Assembly) {
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				foreach (FieldInfo f in Fields(type)) {
					if (!f.IsStatic && !IsNotSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				}
				return copy;
			}
			// Any other reference type, such as a Dictionary or a class without [Serializable], is
			// shared with the copy by reference; Unity does not serialize these, so its copy keeps
			// the field's initial value.
			return value;
		}

		private static object CopyPlain(object source, Dictionary<object, object> map) {
			object copy = RuntimeHelpers.GetUninitializedObject(source.GetType());
			foreach (FieldInfo f in Fields(source.GetType())) {
				if (!f.IsStatic) f.SetValue(copy, IsNotSerialized(f) ? f.GetValue(source) : CopyValue(f.GetValue(source), map, 1));
			}
			return copy;
		}
	}
}
