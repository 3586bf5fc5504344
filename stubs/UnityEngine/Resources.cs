/*
 * Stands in for the Unity engine's Resources: Load(path) reads Resources/<path>.json (see JsonAsset for the format)
 * or Resources/<path>.txt (a TextAsset) from the folder beside the program; the same path gives the same object
 * again. A game object asked for with no file is a blank placeholder prefab named after the path's last part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, List<Object>> _cache = new Dictionary<string, List<Object>>();
		private static readonly Dictionary<Type, ScriptableObject> _data = new Dictionary<Type, ScriptableObject>();

		/// <summary>The asset at <paramref name="path"/> (any type the file describes), or null.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>The asset at <paramref name="path"/> as a T, or null.</summary>
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The asset at <paramref name="path"/> as <paramref name="systemTypeInstance"/>, or null (a blank prefab
		/// when a GameObject has no file).</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			if (_cache.TryGetValue(path, out List<Object> loaded))
				foreach (Object o in loaded) if (Object.IsAlive(o) && type.IsInstanceOfType(o)) return o;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string shortName = path.Split('/').Last();
			Object result = null;
			try
			{
				if (File.Exists(file + ".json") && type != typeof(TextAsset))
				{
					string json = File.ReadAllText(file + ".json");
					Type actual = type;
					if (type == typeof(Object) || type.IsAbstract)
					{
						actual = JsonAsset.Describe(json, shortName);
						if (actual == null || !type.IsAssignableFrom(actual))
						{
							Debug.LogError("Resources.Load: " + path + ".json names no asset type (add \"$type\")");
							return null;
						}
					}
					result = JsonAsset.Read(json, actual, shortName) as Object;
				}
				else if (type.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(file + ".txt") || File.Exists(file + ".json")))
					result = new TextAsset { name = shortName, _text = File.ReadAllText(File.Exists(file + ".txt") ? file + ".txt" : file + ".json") };
				else if (type == typeof(GameObject))
					result = Placeholder(shortName);
			}
			catch (Exception e) when (e is FormatException || e is System.Text.Json.JsonException || e is InvalidOperationException || e is ArgumentException)
			{
				Debug.LogError("Resources.Load(" + path + "): " + e.Message);
				return null;
			}
			if (result != null)
			{
				if (!_cache.ContainsKey(path)) _cache[path] = new List<Object>();
				_cache[path].Add(result);
			}
			return result;
		}

		/// <summary>A blank prefab (a game object in no scene) with that name.</summary>
		internal static GameObject Placeholder(string name) { return new GameObject(name, true); }

		/// <summary>The ScriptableObject that Data/<TypeName>.json describes (one instance per type), or null without a file.</summary>
		internal static ScriptableObject DataAsset(Type type)
		{
			if (_data.TryGetValue(type, out ScriptableObject so) && Object.IsAlive(so)) return so;
			string file = Path.Combine(AppContext.BaseDirectory, "Data", type.Name + ".json");
			if (!File.Exists(file)) return null;
			try { so = (ScriptableObject)JsonAsset.Read(File.ReadAllText(file), type, type.Name); }
			catch (Exception e) when (e is FormatException || e is System.Text.Json.JsonException || e is InvalidOperationException || e is ArgumentException)
			{
				Debug.LogError("Data/" + type.Name + ".json: " + e.Message);
				return null;
			}
			return _data[type] = so;
		}

		internal static void ClearCache() { _cache.Clear(); _data.Clear(); }
	}
}
