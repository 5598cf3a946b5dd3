// Stand-in for part of the Unity engine: the attributes the game's scripts carry, HideFlags and a few small shared types.
using System;

namespace UnityEngine {
	public abstract class PropertyAttribute : Attribute { public int order { get; set; } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// Min and max are dropped here, while Unity's RangeAttribute keeps them in its min and max
	/// fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute {
		public RangeAttribute(float min, float max) { }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute {
		public HeaderAttribute(string header) { }
	}
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute {
		public TooltipAttribute(string tooltip) { }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute {
		public SpaceAttribute(float height) { }
	}
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute {
		public TextAreaAttribute() { }
		public TextAreaAttribute(int minLines, int maxLines) { }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52 }

	/// <summary>
	/// Only OnAfterDeserialize is declared here, while Unity's interface also requires
	/// OnBeforeSerialize.
	/// </summary>
	public interface ISerializationCallbackReceiver { void OnAfterDeserialize(); }

	public class UnityException : Exception { }
}
