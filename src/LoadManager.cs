/*
 * Loads the scene that the loading screen hands over once its saving stages are done.
 */
using UnityEngine;

public class LoadManager
{
	private static LoadManager _instance = new LoadManager();

	public static LoadManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Replaces the loading screen with the given scene; Application.isLoadingLevel stays true
	/// until it is built.
	/// </summary>
	public void Load(string level)
	{
		Application.LoadLevel(level);
	}
}
