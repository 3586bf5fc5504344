/*
 * Stands in for the Unity engine's Object: the base of everything the engine owns (game objects, components,
 * assets). Keeps a name and an instance id, clones object trees (Instantiate), destroys them at the end of the
 * frame (Destroy) and, like the engine, makes a destroyed object compare equal to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal static int _nextId;
		internal int _instanceId = ++_nextId;
		internal bool _destroyed;
		private string _name = "";

		/// <summary>The object's name (a component shares its game object's name).</summary>
		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !IsAlive(a), bNull = !IsAlive(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>True when the object exists and has not been destroyed.</summary>
		public static implicit operator bool(Object o) { return IsAlive(o); }
		public override bool Equals(object other)
		{
			if (other == null) return !IsAlive(this);
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return _instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Clones the object: a game object (or a component's game object) with its whole tree, serialized fields
		/// copied and references inside the tree pointing at the clones; the clone is named "name(Clone)".</summary>
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

		/// <summary>Clones the object and places the clone's root at a world position and rotation.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		/// <summary>Destroys the object at the end of the frame (after <paramref name="t"/> seconds when given).</summary>
		public static void Destroy(Object obj, float t = 0f) { Host.ScheduleDestroy(obj, t); }

		/// <summary>Destroys the object at once.</summary>
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		/// <summary>Keeps the object's whole root when another scene is loaded.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		/// <summary>The first active scene object of this type (component type or GameObject), else null.</summary>
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>Every active scene object of this type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c) && IsAlive(c)) list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	/// <summary>Stands in for the engine's SendMessageOptions.</summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
