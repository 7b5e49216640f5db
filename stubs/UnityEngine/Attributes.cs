// Stand-in for the engine's inspector and serialization attributes: markers with no behaviour, except RequireComponent, which AddComponent honours.
using System;

namespace UnityEngine {
	public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The header and tooltip texts are dropped in this stub, unlike Unity, which keeps them in
	/// public header and tooltip fields.
	/// </summary>
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class TextAreaAttribute : PropertyAttribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Serialization {
	public class FormerlySerializedAsAttribute : System.Attribute {
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}
