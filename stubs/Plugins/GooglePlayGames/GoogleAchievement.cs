/*
 * Stands in for the Google Play Games binding's GoogleAchievement: one achievement of the signed-in player as the
 * games service reports it. The stand-in's achievements are standard (type 0) ones, locked or unlocked, with no
 * name or description beyond their id.
 */
public class GoogleAchievement
{
	private readonly string _id;
	/// <summary>When it was unlocked (milliseconds since 1970, UTC), or -1 while locked.</summary>
	private readonly long _unlockedMillis;

	public GoogleAchievement(string id, long unlockedMillis)
	{
		_id = id;
		_unlockedMillis = unlockedMillis;
	}

	public string GetAchievementId() { return _id; }
	/// <summary>The achievement's name; the service's listing is not here, so it is the id.</summary>
	public string GetName() { return _id; }
	public string GetDescription() { return ""; }
	/// <summary>0 = standard, 1 = incremental.</summary>
	public int GetAchievementType() { return 0; }
	public int GetCurrentSteps() { return IsUnlocked() ? 1 : 0; }
	public int GetTotalSteps() { return 1; }
	public bool IsUnlocked() { return _unlockedMillis >= 0; }
	public bool IsHidden() { return false; }
	/// <summary>When it was unlocked, in milliseconds since 1970 (UTC); -1 while locked.</summary>
	public long GetLastUpdatedTimestamp() { return _unlockedMillis; }
}
