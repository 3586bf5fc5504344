/*
 * Stands in for the Unity engine's script attributes that the game uses: SerializeField and HideInInspector mark
 * fields that Instantiate copies and FillSerializedFields fills; RequireComponent makes AddComponent add the required
 * component first.
 */
using System;

namespace UnityEngine
{
	/// <summary>A private field the engine serializes.</summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>A serialized field not shown in the editor.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }

	/// <summary>AddComponent adds a component of this type first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.UI
{
	/// <summary>Marks the UnityEngine.UI namespace, which the game imports without using any of its types.</summary>
	public static class Namespace { }
}
