/*
 * Stands in for the Unity engine's PlayerPrefs: typed key/value settings kept in PlayerPrefs.json under
 * Application.persistentDataPath, written on every Set and Save, read again whenever that
 * folder changes (each test has its own).
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private sealed class Entry { public string Type { get; set; } public string Value { get; set; } }

		private static Dictionary<string, Entry> _prefs;
		private static string _path;

		private static Dictionary<string, Entry> Prefs
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_prefs != null && path == _path) return _prefs;
				_path = path;
				_prefs = new Dictionary<string, Entry>();
				if (File.Exists(path))
				{
					try { _prefs = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? _prefs; }
					catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
				}
				return _prefs;
			}
		}

		private static string Get(string key, string type) { return Prefs.TryGetValue(key, out Entry e) && e.Type == type ? e.Value : null; }
		private static void Set(string key, string type, string value) { Prefs[key] = new Entry { Type = type, Value = value }; Save(); }

		/// <summary>The int stored under the key, else <paramref name="defaultValue"/>.</summary>
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		/// <summary>The float stored under the key, else <paramref name="defaultValue"/>.</summary>
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		/// <summary>The string stored under the key, else <paramref name="defaultValue"/>.</summary>
		public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

		/// <summary>Writes the settings to the file.</summary>
		public static void Save()
		{
			Dictionary<string, Entry> prefs = Prefs;
			string tmp = _path + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(tmp, _path, true);
		}

		internal static void ResetState() { _prefs = null; _path = null; }
	}
}
