/*
 * Stands in for the Unity engine's Input. There is no device: the host (the player's key/axis/back commands, the
 * tests) holds keys down, releases them and sets axes. A key pressed or released is "down"/"up" for one frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _pendingDown = new HashSet<KeyCode>(), _pendingUp = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

		/// <summary>Whether the key went down this frame.</summary>
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		/// <summary>Whether the key went up this frame.</summary>
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		/// <summary>The axis value the host set (0 when never set).</summary>
		public static float GetAxis(string axisName) { return _axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>No mouse: never pressed.</summary>
		public static bool GetMouseButton(int button) { return false; }
		/// <summary>No mouse: the origin.</summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down) { if (_held.Add(key)) _pendingDown.Add(key); }
			else if (_held.Remove(key)) _pendingUp.Add(key);
		}

		internal static void SetAxis(string name, float value) { _axes[name] = value; }

		internal static void BeginFrame()
		{
			_down.Clear(); _up.Clear();
			_down.UnionWith(_pendingDown); _up.UnionWith(_pendingUp);
			_pendingDown.Clear(); _pendingUp.Clear();
		}

		internal static void EndFrame() { _down.Clear(); _up.Clear(); }

		internal static void ResetState()
		{
			_held.Clear(); _down.Clear(); _up.Clear(); _pendingDown.Clear(); _pendingUp.Clear(); _axes.Clear();
		}
	}

	/// <summary>Stands in for the engine's KeyCode (the keys the game reads, with the engine's numbers).</summary>
	public enum KeyCode
	{
		Escape = 27, Space = 32, DownArrow = 274, PageUp = 280, PageDown = 281, RightControl = 305,
		JoystickButton0 = 330, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335
	}
}
