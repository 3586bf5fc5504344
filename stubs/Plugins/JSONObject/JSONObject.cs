/*
 * Stands in for the JSONObject helpers the game calls: JSON text decoded through System.Text.Json into the shapes
 * the game reads (objects as IDictionary with string keys, arrays as ArrayList, numbers as long or double, strings,
 * bools, null), and typed reads of one key of a decoded object with a default when the key is missing or its value
 * does not convert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public static class JSONObject
{
	/// <summary>Decodes <paramref name="json"/>; null when it is not valid JSON.</summary>
	public static object Decode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}
		catch (JsonException) { return null; }
	}

	/// <summary>The value at <paramref name="key"/> as <typeparamref name="T"/>, or <paramref name="defaultValue"/>
	/// when missing or not convertible. With <paramref name="ignoreCase"/> a key differing only in case also
	/// matches when there is no exact one.</summary>
	public static T GetValueFromDict<T>(IDictionary dict, string key, T defaultValue = default(T), bool ignoreCase = false)
	{
		object value;
		if (!TryGet(dict, key, ignoreCase, out value) || value == null) return defaultValue;
		if (value is T t) return t;
		try
		{
			Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
				return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		catch (FormatException) { }
		catch (InvalidCastException) { }
		catch (OverflowException) { }
		return defaultValue;
	}

	/// <summary>The value at <paramref name="key"/> as an int (numbers are rounded toward zero), or the default.</summary>
	public static int GetIntValueFromDict(IDictionary dict, string key, int defaultValue)
	{
		double d;
		return TryNumber(dict, key, out d) && d >= int.MinValue && d <= int.MaxValue ? (int)d : defaultValue;
	}

	/// <summary>The value at <paramref name="key"/> as a float, or the default.</summary>
	public static float GetFloatValueFromDict(IDictionary dict, string key, float defaultValue)
	{
		double d;
		return TryNumber(dict, key, out d) ? (float)d : defaultValue;
	}

	/// <summary>The value at <paramref name="key"/> as a long, or the default.</summary>
	public static long GetLongValueFromDict(IDictionary dict, string key, long defaultValue)
	{
		object value;
		if (TryGet(dict, key, false, out value) && value is long l) return l;
		double d;
		return TryNumber(dict, key, out d) && d >= long.MinValue && d <= long.MaxValue ? (long)d : defaultValue;
	}

	private static bool TryNumber(IDictionary dict, string key, out double number)
	{
		object value;
		number = 0;
		if (!TryGet(dict, key, false, out value) || value == null || value is bool) return false;
		if (value is string s) return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		if (!(value is IConvertible)) return false;
		number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
		return true;
	}

	private static bool TryGet(IDictionary dict, string key, bool ignoreCase, out object value)
	{
		value = null;
		if (dict == null || key == null) return false;
		if (dict.Contains(key)) { value = dict[key]; return true; }
		if (!ignoreCase) return false;
		foreach (DictionaryEntry e in dict)
			if (e.Key is string k && string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) { value = e.Value; return true; }
		return false;
	}

	private static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
				return dict;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
