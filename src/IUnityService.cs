/*
 * The hooks UnityServiceManager calls on every registered service: the pause flag, Start once
 * before the first Update, Update each frame while not paused, and application pause or quit.
 * UnityService<T> implements it.
 */
public interface IUnityService
{
	bool IsPaused { get; set; }

	void Start();

	void Update();

	/// <summary>True when the application pauses, false when it quits.</summary>
	void OnApplicationPauseOrQuit(bool pause);
}
