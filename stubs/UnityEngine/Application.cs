/*
 * Stands in for the Unity engine's Application: scene loading (done by the host between frames), quitting (ends
 * the player), the data folders, the frame-rate setting and network reachability (set by the host).
 */
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string _loadedLevelName = "";
		internal static int _loadedLevel = -1;

		/// <summary>Loads the scene by name at the end of this frame (every root not kept by DontDestroyOnLoad is destroyed);
		/// an unknown name logs an error.</summary>
		public static void LoadLevel(string name) { Host.QueueLoad(name, false); }
		/// <summary>Loads the scene with that index (registration order).</summary>
		public static void LoadLevel(int index) { Host.QueueLoad(Host.SceneName(index) ?? "#" + index, false); }
		/// <summary>Adds the scene's objects to the current scene at the end of this frame.</summary>
		public static void LoadLevelAdditive(string name) { Host.QueueLoad(name, true); }
		/// <summary>Starts loading the scene; the operation is done the next frame.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return Host.QueueLoad(name, false); }
		/// <summary>Starts adding the scene's objects; the operation is done the next frame.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.QueueLoad(name, true); }

		/// <summary>True while a scene load is pending or running.</summary>
		public static bool isLoadingLevel { get { return Host.IsLoading; } }
		/// <summary>The name of the last scene loaded (not additively).</summary>
		public static string loadedLevelName { get { return _loadedLevelName; } }
		/// <summary>The index of the last scene loaded (not additively).</summary>
		public static int loadedLevel { get { return _loadedLevel; } }
		/// <summary>The number of registered scenes.</summary>
		public static int levelCount { get { return Host.SceneCount; } }

		/// <summary>Asks the player to end (Host.QuitRequested).</summary>
		public static void Quit() { Host.QuitRequested = true; }

		/// <summary>The frame rate asked for; kept (the host runs 30 frames per game second).</summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Kept, not used.</summary>
		public static bool runInBackground { get; set; }

		/// <summary>The save folder: the PERSISTENT_DATA_PATH environment variable, else "save" in the current folder (created).</summary>
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				p = Path.GetFullPath(string.IsNullOrEmpty(p) ? "save" : p);
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>A cache folder under persistentDataPath (created).</summary>
		public static string temporaryCachePath { get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; } }
		/// <summary>The folder of the running program (where Resources/ and Data/ are copied).</summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		/// <summary>The folder of streamed assets beside the program.</summary>
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		/// <summary>Reachable through a local network unless the host says offline.</summary>
		public static NetworkReachability internetReachability
		{
			get { return Host.Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		/// <summary>The game is an Android game.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		/// <summary>The program's version.</summary>
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.6.0f3"; } }

		/// <summary>Opens nothing: logs the address.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void ResetState() { _loadedLevelName = ""; _loadedLevel = -1; targetFrameRate = -1; }
	}

	/// <summary>Stands in for the engine's NetworkReachability.</summary>
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	/// <summary>Stands in for the engine's RuntimePlatform (the values the stand-in can report).</summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
