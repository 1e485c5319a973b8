// Stand-in for Unity's script attributes and SendMessageOptions (engine not available here), and the uGUI namespaces
// (UnityEngine.UI, UnityEngine.EventSystems) that some files import without using any of their types.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	// No usage limits on these: the game puts [HideInInspector] on properties and [ExecuteInEditMode] on methods too.
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public sealed class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}
}

namespace UnityEngine.UI
{
	// uGUI is not part of this stand-in; the type only gives the namespace a member so that `using UnityEngine.UI;` compiles.
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.EventSystems
{
	// As above, for `using UnityEngine.EventSystems;`.
	internal static class NamespacePlaceholder
	{
	}
}
