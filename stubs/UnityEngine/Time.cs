/*
 * Stands in for the Unity engine's Time. The host advances it once per frame: deltaTime is the frame's delta
 * scaled by timeScale; realtimeSinceStartup and unscaledDeltaTime advance by the unscaled delta.
 */
namespace UnityEngine
{
	public static class Time
	{
		private static float _deltaTime, _unscaledDeltaTime, _time, _realtime;
		internal static float _timeSinceLevelLoad;
		private static int _frameCount;

		/// <summary>Seconds of game time the current frame covers (frame delta × timeScale).</summary>
		public static float deltaTime { get { return _deltaTime; } }
		/// <summary>Seconds the current frame covers, whatever the timeScale.</summary>
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		/// <summary>Game time since start (scaled).</summary>
		public static float time { get { return _time; } }
		/// <summary>Real seconds since start (advances by the unscaled frame delta).</summary>
		public static float realtimeSinceStartup { get { return _realtime; } }
		/// <summary>Game time since the last scene load (scaled).</summary>
		public static float timeSinceLevelLoad { get { return _timeSinceLevelLoad; } }
		/// <summary>Frames run so far.</summary>
		public static int frameCount { get { return _frameCount; } }
		/// <summary>How fast game time runs (1 = real time, 0 = paused).</summary>
		public static float timeScale { get; set; } = 1f;
		/// <summary>The physics step; kept (FixedUpdate runs once per frame here).</summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			_frameCount++;
			_unscaledDeltaTime = dt;
			_deltaTime = dt * timeScale;
			_time += _deltaTime;
			_realtime += dt;
			_timeSinceLevelLoad += _deltaTime;
		}

		internal static void ResetState()
		{
			_deltaTime = _unscaledDeltaTime = _time = _realtime = _timeSinceLevelLoad = 0f;
			_frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
