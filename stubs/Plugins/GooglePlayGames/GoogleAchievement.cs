/*
 * Stands in for the Google Play Games binding's GoogleAchievement: one achievement of the signed-in player as the
 * games service reports it. The stand-in knows only the achievements unlocked on this machine, so each is a
 * standard (type 0) achievement, unlocked, with no name or description beyond its id.
 */
public class GoogleAchievement
{
	private readonly string _id;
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
	public int GetCurrentSteps() { return 1; }
	public int GetTotalSteps() { return 1; }
	public bool IsUnlocked() { return true; }
	public bool IsHidden() { return false; }
	/// <summary>When it was unlocked, in milliseconds since 1970 (UTC).</summary>
	public long GetLastUpdatedTimestamp() { return _unlockedMillis; }
}
