/*
 * Not part of the Unity engine's API: Object.Instantiate's work. A game object (or a component's game object) is
 * copied with its whole tree: names, active flags, tags, layers, transforms, components with their enabled flags
 * and serialized fields; references to objects inside the tree point at the copies. Awake/OnEnable of the copies
 * run once the whole tree is built. Other engine objects are copied field by field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);

			var map = new Dictionary<Object, Object>();
			Host.BeginDefer();
			try
			{
				GameObject root = CloneTree(source, null, map);
				root.name = source.name + "(Clone)";
				root.transform.position = position ?? source.transform.position;
				root.transform.rotation = rotation ?? source.transform.rotation;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component c && !(c is Transform)) Serialization.CopyFields(c, pair.Value, map);
			}
			finally { Host.EndDefer(); }
			return map[original];
		}

		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			go._activeSelf = src._activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var copy = Host.Construct(c.GetType(), go);
				if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
				go._components.Add(copy);
				Host.ComponentAdded(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform._children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		private static Object CloneAsset(Object original)
		{
			Object copy;
			if (original is ScriptableObject)
			{
				copy = (Object)Serialization.New(original.GetType());
				Serialization.CopyFields(original, copy, null);
			}
			else copy = (Object)_memberwiseClone.Invoke(original, null);
			copy._instanceId = ++Object._nextId;
			copy._destroyed = false;
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
