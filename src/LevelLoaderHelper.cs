/*
 * Loads a scene through the loading screen: LoadLevel remembers the target and loads the
 * LoadingScreen scene, whose last stage hands NextLevelToLoad to LoadManager.
 */
using UnityEngine;

public static class LevelLoaderHelper
{
	/// <summary>
	/// The scene the loading screen goes on to; kept after the load.
	/// </summary>
	public static string NextLevelToLoad;

	/// <summary>
	/// Stores the target and loads the loading screen scene, which saves the game state and
	/// loads the decor before the target itself.
	/// </summary>
	public static void LoadLevel(string level)
	{
		NextLevelToLoad = level;
		Application.LoadLevel(LevelNames.LoadingScreen);
	}
}
