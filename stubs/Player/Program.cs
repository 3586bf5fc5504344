/*
 * The console player: does the host's part for the game. It registers the scene builders, loads the first scene,
 * then reads one command per line from standard input (a script can be piped in) and runs the frames each needs:
 *   frames N            run N frames of 1/30 s
 *   screen              print the active objects under each root (label texts, sprite names; "(off)" after a
 *                       widget switched off, which is not drawn) and the contexts
 *   click PATH          a tap on a button: its "OnClick" message (NGUI's UIButton and UIButtonMessage answer it);
 *                       "blocked: PATH" when no UI camera takes events from the button's layer (a tutorial's input lock)
 *   press PATH METHOD   SendMessage(METHOD, button) on the object at PATH (a button wired in a missing prefab)
 *   back                the Android back key (Escape) down for one frame, then up
 *   key NAME [down|up]  a KeyCode tapped (down one frame, up the next), or held down / released
 *   axis NAME VALUE     an input axis set until changed
 *   trigger PATH OTHER  OnTriggerEnter(OTHER's collider) on PATH's components
 *   offline / online    network reachability
 *   background          the app goes to the background: OnApplicationPause(true), then OnApplicationFocus(false)
 *   foreground          the app comes back: OnApplicationFocus(true), then OnApplicationPause(false)
 *   quit                OnApplicationQuit on every object, then exit
 * PATH is a path of active objects from a root, e.g. "UI Root/Camera/Splash". Lines starting with # are ignored.
 * Errors are printed as "error: ..." lines; the engine's log goes to standard error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>Reports the current context of each context group for "screen" (set by the game-flow side); null: none.</summary>
	public static Func<string> ContextReport;

	/// <summary>Performs a click on a button object; null: the object gets the "OnClick" message.</summary>
	public static Action<GameObject> ClickHandler;

	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		string first = Scenes.First ?? Host.SceneNames.FirstOrDefault();
		if (first == null) { Console.WriteLine("error: no scene registered"); return 1; }
		try { Host.LoadScene(first); }
		catch (Exception e) { Console.WriteLine("error: loading " + first + ": " + e.Message); return 1; }
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + line + ": " + e.GetType().Name + ": " + e.Message); }
		}
		Quit();
		return 0;
	}

	private static void Run(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string cmd = w[0].ToLowerInvariant();
		string rest = line.Substring(w[0].Length).Trim();
		switch (cmd)
		{
			case "frames": Host.Frames(int.Parse(Arg(w, 1))); break;
			case "screen": Console.Write(Screen()); break;
			case "click":
				{
					GameObject go = Resolve(rest);
					if (!TakesEvents(go)) Console.WriteLine("blocked: " + rest);
					else if (ClickHandler != null) ClickHandler(go); else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					Host.Frame();
					break;
				}
			case "press":
				{
					int cut = rest.LastIndexOf(' ');
					if (cut < 0) throw new ArgumentException("usage: press PATH METHOD");
					GameObject go = Resolve(rest.Substring(0, cut).Trim());
					go.SendMessage(rest.Substring(cut + 1), go);
					Host.Frame();
					break;
				}
			case "back": Tap(KeyCode.Escape); break;
			case "key":
				{
					var key = (KeyCode)Enum.Parse(typeof(KeyCode), Arg(w, 1), true);
					string mode = w.Length > 2 ? w[2].ToLowerInvariant() : "";
					if (mode == "down") { Host.SetKey(key, true); Host.Frame(); }
					else if (mode == "up") { Host.SetKey(key, false); Host.Frame(); }
					else Tap(key);
					break;
				}
			case "axis":
				{
					if (w.Length < 3) throw new ArgumentException("usage: axis NAME VALUE");
					Host.SetAxis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				}
			case "trigger": Trigger(rest); break;
			case "offline": Host.Reachable = false; break;
			case "online": Host.Reachable = true; break;
			case "background": Broadcast("OnApplicationPause", true); Broadcast("OnApplicationFocus", false); break;
			case "foreground": Broadcast("OnApplicationFocus", true); Broadcast("OnApplicationPause", false); break;
			case "quit": Host.QuitRequested = true; break;
			default: Console.WriteLine("error: unknown command '" + w[0] + "'"); break;
		}
	}

	private static string Arg(string[] w, int i)
	{
		if (w.Length <= i) throw new ArgumentException("missing argument");
		return w[i];
	}

	private static void Tap(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frame();
	}

	/// <summary>Whether NGUI would hand a tap to the object: some active UICamera both draws its layer (Camera culling
	/// mask) and takes events from it (eventReceiverMask). A scene with no active UICamera takes every tap. A button
	/// whose collider is disabled takes none.</summary>
	private static bool TakesEvents(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		if (collider != null && !collider.enabled) return false;
		UICamera[] cameras = UnityEngine.Object.FindObjectsOfType<UICamera>();
		if (cameras.Length == 0) return true;
		foreach (UICamera c in cameras)
		{
			Camera cam = c.GetComponent<Camera>();
			if (c.enabled && ((cam != null ? cam.cullingMask : -1) & c.eventReceiverMask.value & (1 << go.layer)) != 0) return true;
		}
		return false;
	}

	/// <summary>OnTriggerEnter(collider of the second object) on the first object's components. The two paths are
	/// split at the first space after which the rest names an active object.</summary>
	private static void Trigger(string rest)
	{
		string[] parts = rest.Split(' ');
		for (int i = 1; i < parts.Length; i++)
		{
			GameObject a = Find(string.Join(" ", parts, 0, i)), b = Find(string.Join(" ", parts, i, parts.Length - i));
			if (a == null || b == null) continue;
			Collider c = b.GetComponent<Collider>() ?? b.GetComponentInChildren<Collider>();
			if (c == null) throw new ArgumentException(b.name + " has no collider");
			a.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
			Host.Frame();
			return;
		}
		throw new ArgumentException("usage: trigger PATH OTHERPATH (both active objects)");
	}

	/// <summary>The active object at PATH (from a root), else an error.</summary>
	private static GameObject Resolve(string path)
	{
		GameObject go = Find(path);
		if (go == null) throw new ArgumentException("no active object at '" + path + "'");
		return go;
	}

	private static GameObject Find(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		string[] parts = path.Trim('/').Split('/');
		foreach (GameObject root in Host.Roots)
		{
			if (root.name != parts[0] || !root.activeInHierarchy) continue;
			Transform t = root.transform;
			for (int i = 1; i < parts.Length && t != null; i++)
			{
				Transform next = null;
				foreach (Transform c in t) if (c.name == parts[i] && c.gameObject.activeInHierarchy) { next = c; break; }
				t = next;
			}
			if (t != null) return t.gameObject;
		}
		return null;
	}

	private static string Screen()
	{
		var sb = new StringBuilder();
		foreach (GameObject root in Host.Roots)
			if (root.activeInHierarchy) Print(root.transform, 0, sb);
		string contexts = ContextReport?.Invoke();
		if (!string.IsNullOrEmpty(contexts)) sb.AppendLine("contexts: " + contexts);
		return sb.ToString();
	}

	private static void Print(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is Transform || c.GetType().Assembly == typeof(GameObject).Assembly) continue;
			string text = Read(c, "text"), sprite = Read(c, "spriteName");
			if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
			if (sprite != null) sb.Append(" <").Append(sprite).Append('>');
			if ((text != null || sprite != null) && c is Behaviour b && !b.enabled) sb.Append(" (off)");
		}
		sb.AppendLine();
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) Print(c, depth + 1, sb);
	}

	private static string Read(Component c, string property)
	{
		PropertyInfo p = c.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public);
		if (p == null || p.PropertyType != typeof(string) || p.GetIndexParameters().Length > 0) return null;
		try { return p.GetValue(c) as string; } catch (TargetInvocationException) { return null; }
	}

	private static void Quit()
	{
		Broadcast("OnApplicationQuit", null);
		Console.WriteLine("quit");
	}

	/// <summary>An application message, as the engine sends it, to every behaviour of every active object.</summary>
	private static void Broadcast(string message, object value)
	{
		foreach (GameObject root in Host.Roots)
			root.BroadcastMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}
}
