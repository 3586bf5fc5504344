/*
 * Stands in for the Unity engine's Application: scene loading (done by the host between frames), quitting (ends
 * the player), the save folder, the frame-rate setting and network reachability (set by the host).
 */
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Loads the scene by name at the end of this frame (every root not kept by DontDestroyOnLoad is destroyed);
		/// an unknown name logs an error.</summary>
		public static void LoadLevel(string name) { Host.QueueLoad(name, false); }
		/// <summary>Starts adding the scene's objects; the operation is done the next frame.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.QueueLoad(name, true); }

		/// <summary>True while a scene load is pending or running.</summary>
		public static bool isLoadingLevel { get { return Host.IsLoading; } }

		/// <summary>Asks the player to end (Host.QuitRequested).</summary>
		public static void Quit() { Host.QuitRequested = true; }

		/// <summary>The frame rate asked for; kept (the host runs 30 frames per game second).</summary>
		public static int targetFrameRate { get; set; } = -1;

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

		/// <summary>Reachable through a local network unless the host says offline.</summary>
		public static NetworkReachability internetReachability
		{
			get { return Host.Reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		/// <summary>Opens nothing: logs the address.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void ResetState() { targetFrameRate = -1; }
	}

	/// <summary>Stands in for the engine's NetworkReachability.</summary>
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
}
