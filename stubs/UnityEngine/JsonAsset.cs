/*
 * Not part of the Unity engine's API: reads the JSON files that stand in for the game's assets (Resources/ and
 * Data/ beside the program). A JSON object's keys are the serialized field names of the type asked for; nested
 * [Serializable] classes, arrays and List<T> are JSON objects and arrays; enums are names or numbers; engine value
 * types are objects of their fields ({"x":1,"y":2,"z":3}, {"r":1,"g":0,"b":0,"a":1} with a = 1 when left out).
 * "$type": "TypeName" picks a derived type (and the type of a Resources file loaded without a type, which is
 * otherwise the type named like the file or the one ScriptableObject type having every key as a field). A game
 * object (or a component on one) is {"prefab": "Name", "components": {"TypeName": {"Field": value}}}: a blank
 * prefab named Name (not in any scene) carrying those components with those fields, and its "children" (an array of
 * such objects) under it. A string where an engine
 * asset is expected is the Resources path of that asset; other engine objects (textures, meshes, ...) are blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class JsonAsset
	{
		private static readonly JsonDocumentOptions _options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		/// <summary>Reads the text as an asset of <paramref name="type"/> (or of its "$type").</summary>
		public static object Read(string json, Type type, string name)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, _options))
			{
				object result = Value(doc.RootElement, type, name);
				if (result is Object o && o.name == "") o.name = name;
				return result;
			}
		}

		/// <summary>The type a top-level file describes when loaded without a type: its "$type", a prefab, the type named
		/// like the file, else the one ScriptableObject type whose serialized fields hold every key of the file.</summary>
		public static Type Describe(string json, string fileName)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, _options))
			{
				JsonElement e = doc.RootElement;
				if (e.ValueKind == JsonValueKind.Object)
				{
					if (e.TryGetProperty("$type", out JsonElement t)) return Host.FindType(t.GetString());
					if (e.TryGetProperty("prefab", out _) || e.TryGetProperty("components", out _)) return typeof(GameObject);
				}
				Type byName = Host.FindType(fileName);
				if (byName != null && typeof(Object).IsAssignableFrom(byName)) return byName;
				if (e.ValueKind != JsonValueKind.Object) return null;
				var keys = e.EnumerateObject().Select(p => p.Name).ToList();
				Type[] fits = AppDomain.CurrentDomain.GetAssemblies()
					.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(t => t != null).ToArray(); } })
					.Where(t => typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract && keys.All(k => Serialization.Fields(t).Any(f => f.Name == k)))
					.ToArray();
				return fits.Length == 1 ? fits[0] : null;
			}
		}

		private static object Value(JsonElement e, Type type, string name)
		{
			if (e.ValueKind == JsonValueKind.Null) return null;
			Type nullable = Nullable.GetUnderlyingType(type);
			if (nullable != null) type = nullable;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
			if (type == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
			if (type.IsPrimitive)
				return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), type, CultureInfo.InvariantCulture);
			if (type == typeof(decimal)) return e.GetDecimal();
			if (type == typeof(DateTime)) return DateTime.Parse(e.GetString(), CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				JsonElement[] items = e.EnumerateArray().ToArray();
				Array a = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Value(items[i], et, name), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var d = (IDictionary)Activator.CreateInstance(type);
				Type[] kv = type.GetGenericArguments();
				foreach (JsonProperty p in e.EnumerateObject())
					d[Convert.ChangeType(p.Name, kv[0], CultureInfo.InvariantCulture)] = Value(p.Value, kv[1], name);
				return d;
			}
			if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
			{
				var list = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item, et, name));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type)) return EngineObject(e, type, name);
			if (type == typeof(object)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (e.ValueKind != JsonValueKind.Object) throw new FormatException("expected a JSON object for " + type.Name + " in " + name);
			object obj = Serialization.New(Actual(e, type));
			Populate(obj, e, name);
			return obj;
		}

		private static Type Actual(JsonElement e, Type type)
		{
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out JsonElement t))
			{
				Type found = Host.FindType(t.GetString());
				if (found == null || !type.IsAssignableFrom(found)) throw new FormatException("unknown $type " + t.GetString() + " for " + type.Name);
				return found;
			}
			return type;
		}

		/// <summary>Sets the fields (or settable properties) named by the object's keys.</summary>
		public static void Populate(object target, JsonElement e, string name)
		{
			Type type = target.GetType();
			bool isColor = type.Name == "Color" && type.Assembly == typeof(Object).Assembly;
			if (isColor && !e.TryGetProperty("a", out _)) SetMember(target, "a", 1f);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (p.Name == "$type") continue;
				MemberInfo m = Member(type, p.Name);
				if (m == null) { Debug.LogWarning("JSON asset " + name + ": " + type.Name + " has no field '" + p.Name + "'"); continue; }
				Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
				object v = Value(p.Value, mt, name);
				if (m is FieldInfo fi) fi.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
			}
		}

		private static void SetMember(object target, string member, object value)
		{
			MemberInfo m = Member(target.GetType(), member);
			if (m is FieldInfo f) f.SetValue(target, value); else (m as PropertyInfo)?.SetValue(target, value);
		}

		private static MemberInfo Member(Type type, string key)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (int pass = 0; pass < 2; pass++)
			{
				StringComparison cmp = pass == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo f = t.GetFields(flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => string.Equals(x.Name, key, cmp) && !x.IsInitOnly);
					if (f != null) return f;
					PropertyInfo p = t.GetProperties(flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => string.Equals(x.Name, key, cmp) && x.CanWrite && x.GetIndexParameters().Length == 0);
					if (p != null) return p;
				}
			}
			return null;
		}

		private static object EngineObject(JsonElement e, Type type, string name)
		{
			if (e.ValueKind == JsonValueKind.String)
			{
				Object loaded = Resources.Load(e.GetString(), type);
				if (loaded != null) return loaded;
				if (type.IsAbstract) return null;
				return Blank(type, e.GetString());
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Prefab(e, name);
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform)) return go.transform;
				return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
			}
			Type actual = Actual(e, type);
			if (typeof(ScriptableObject).IsAssignableFrom(actual))
			{
				var so = (ScriptableObject)Serialization.New(actual);
				Populate(so, e, name);
				if (so.name == "") so.name = name;
				return so;
			}
			Object blank = (Object)Serialization.New(actual);
			Populate(blank, e, name);
			return blank;
		}

		private static Object Blank(Type type, string name)
		{
			if (type == typeof(GameObject)) return Resources.Placeholder(name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Resources.Placeholder(name);
				return type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
			}
			var o = (Object)Serialization.New(type);
			o.name = name;
			return o;
		}

		/// <summary>A blank prefab from {"prefab": "Name", "components": {"TypeName": {...}}, "children": [...]}.</summary>
		public static GameObject Prefab(JsonElement e, string name)
		{
			string prefabName = e.TryGetProperty("prefab", out JsonElement n) ? n.GetString() : name;
			GameObject go = Resources.Placeholder(prefabName);
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonProperty p in comps.EnumerateObject())
				{
					Type t = Host.FindType(p.Name);
					if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new FormatException("unknown component type " + p.Name + " in " + name);
					Component c = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
					if (p.Value.ValueKind == JsonValueKind.Object) Populate(c, p.Value, name);
				}
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement child in children.EnumerateArray()) Prefab(child, name).transform.SetParent(go.transform, false);
			return go;
		}
	}
}
