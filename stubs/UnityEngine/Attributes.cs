// Stand-in for the Unity engine's script attributes (editor hints the stand-in mostly ignores).
using System;

namespace UnityEngine
{
	public abstract class PropertyAttribute : Attribute { }

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	// a public field with this is left blank by the scene builder, as no scene could have set it
	public sealed class HideInInspector : Attribute { }

	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class HelpURLAttribute : Attribute
	{
		public HelpURLAttribute(string url) { }
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// AddComponent adds the listed components first when the object lacks them
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
