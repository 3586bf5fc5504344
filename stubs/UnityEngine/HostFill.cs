/*
 * Not part of the Unity engine: the scene-deserialization stand-in. In a real scene every serialized reference of
 * a script points at an object of the scene or an asset; here the objects a scene builder makes get their
 * still-null serialized references filled before Awake runs (Host.LoadScene does it for every new root).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		/// <summary>Fields FillSerializedFields leaves alone, as "TypeName.fieldName" or "TypeName" (every field of
		/// that type): references the game sets at run time and whose null-ness it reads. Kept by Reset.</summary>
		public static readonly HashSet<string> NoFill = new HashSet<string>();

		private const int FillDepth = 3;

		/// <summary>Fills the still-null serialized references of the game's components under <paramref name="root"/>
		/// (fields public or [SerializeField], not [NonSerialized], not static, not readonly, not named in
		/// <paramref name="skipFieldNames"/> or <see cref="NoFill"/>): a component type → a blank child named after the
		/// field carrying that component (filled in turn, to depth 3); GameObject → a blank child; a field whose name
		/// contains "prefab" → a blank prefab (in no scene) instead of a child; an engine asset (texture, material, mesh,
		/// ...) → a blank one named after the field; a ScriptableObject type → the instance
		/// that Data/&lt;TypeName&gt;.json describes (else null); arrays and lists → empty; [Serializable] classes → new
		/// instances filled the same way. Components of the engine and of the outside code (NGUI, SDKs) are left alone.</summary>
		public static void FillSerializedFields(GameObject root, params string[] skipFieldNames)
		{
			var skip = new HashSet<string>(skipFieldNames ?? new string[0]);
			BeginDefer();
			try
			{
				foreach (GameObject go in root.Descendants(true).ToList())
					foreach (Component c in go._components.ToList())
						if (!c._destroyed && IsGameType(c.GetType())) FillObject(c, go, 0, skip);
			}
			finally { EndDefer(); }
		}

		private static bool IsGameType(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm != "UnityEngine" && asm != "Plugins";
		}

		private static void FillObject(object target, GameObject owner, int depth, HashSet<string> skip)
		{
			string typeName = target.GetType().Name;
			if (NoFill.Contains(typeName)) return;
			foreach (FieldInfo f in Serialization.Fields(target.GetType()))
			{
				if (skip.Contains(f.Name) || NoFill.Contains(f.DeclaringType.Name + "." + f.Name) || NoFill.Contains(typeName + "." + f.Name)) continue;
				object value = f.GetValue(target);
				if (value is Object o ? !ReferenceEquals(o, null) : value != null) continue;
				object filled = FillValue(f.FieldType, f.Name, owner, depth, skip);
				if (filled != null) f.SetValue(target, filled);
			}
		}

		private static object FillValue(Type type, string fieldName, GameObject owner, int depth, HashSet<string> skip)
		{
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (Serialization.IsList(type)) return Activator.CreateInstance(type);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.DataAsset(type);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (depth >= FillDepth) return null;
				Type concrete = type == typeof(GameObject) || !type.IsAbstract ? type : ConcreteType(type);
				if (concrete == null) return null;
				GameObject go = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0
					? Resources.Placeholder(fieldName) : new GameObject(fieldName);
				if (!go._isAsset) go.transform.SetParent(owner.transform, false);
				if (type == typeof(GameObject)) return go;
				if (concrete == typeof(Transform)) return go.transform;
				Component c = go.AddComponent(concrete);
				if (c != null && IsGameType(concrete)) FillObject(c, go, depth + 1, skip);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract
				&& type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var asset = (Object)Activator.CreateInstance(type, true);
				asset.name = fieldName;
				return asset;
			}
			if (Serialization.IsNested(type) && !type.IsValueType && depth < FillDepth)
			{
				object obj = Serialization.New(type);
				FillObject(obj, owner, depth + 1, skip);
				return obj;
			}
			return null;
		}

		/// <summary>A concrete component type for an abstract field type: the first by name among the loaded subclasses.</summary>
		private static Type ConcreteType(Type abstractType)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(t => abstractType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
				.OrderBy(t => t.Name).FirstOrDefault();
		}
	}
}
