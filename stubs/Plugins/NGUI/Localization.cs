/*
 * Stands in for NGUI's Localization: the game's texts by key. They are read once from Resources/Localization.txt
 * (Resources.Load as a TextAsset, or else the file of that name beside the assembly): one "key = value" per line,
 * blank lines and lines starting with // skipped, "\n" in a value meaning a line break. A missing key returns the
 * key itself, as NGUI does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
	private static Dictionary<string, string> _values;

	/// <summary>The text for <paramref name="key"/>, or the key when there is none.</summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		if (_values == null) _values = Load();
		string value;
		return _values.TryGetValue(key, out value) ? value : key;
	}

	private static Dictionary<string, string> Load()
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		string text = null;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null) text = asset.text;
		if (text == null)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt");
			if (File.Exists(path)) text = File.ReadAllText(path);
		}
		if (text == null) return values;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("//") || eq <= 0) continue;
			values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return values;
	}
}
