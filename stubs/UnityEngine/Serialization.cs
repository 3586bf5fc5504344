/*
 * Not part of the Unity engine's API: the engine's serialization rules that Instantiate, the scene-fill stand-in
 * and the JSON asset reader share. A field is serialized when it is an instance field, public or marked
 * [SerializeField], not [NonSerialized], not readonly, of a serializable type: a primitive, string, enum, an engine
 * value type, a UnityEngine.Object, a [Serializable] class or struct, or an array or List of those.
 */
#pragma warning disable SYSLIB0050 // the engine reads [NonSerialized]/[Serializable]
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The serialized fields of a type, base classes first, engine base classes excluded.</summary>
		public static FieldInfo[] Fields(Type type)
		{
			lock (_fields)
			{
				if (_fields.TryGetValue(type, out FieldInfo[] found)) return found;
				var chain = new List<Type>();
				for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
				FieldInfo[] list = chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
					.ToArray();
				return _fields[type] = list;
			}
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		public static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		public static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && IsSerializable(e); }
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType || t.IsPointer) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract;
		}

		/// <summary>A serializable class or struct that is not an engine object (its fields are serialized in place).</summary>
		public static bool IsNested(Type t)
		{
			return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t)
				&& t.Assembly != typeof(Object).Assembly && IsSerializable(t);
		}

		/// <summary>A new instance, through a non-public parameterless constructor too, else without constructor.</summary>
		public static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>Copies the serialized fields of <paramref name="src"/> into <paramref name="dst"/>; engine objects found in
		/// <paramref name="map"/> are replaced by their clones, nested serializable values are copied.</summary>
		public static void CopyFields(object src, object dst, IDictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
		}

		private static object CopyValue(object v, Type type, IDictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map != null && map.TryGetValue(o, out Object clone) ? clone : o;
			if (v is string || type.IsPrimitive || type.IsEnum) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				Type et = type.GetElementType() ?? a.GetType().GetElementType();
				Array copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
				return copy;
			}
			if (IsList(v.GetType()))
			{
				Type et = v.GetType().GetGenericArguments()[0];
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) copy.Add(CopyValue(e, et, map, depth + 1));
				return copy;
			}
			if (IsNested(v.GetType()))
			{
				object copy = New(v.GetType());
				foreach (FieldInfo f in Fields(v.GetType())) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}
