/*
 * Holds one platform achievement's details and completion state. It also keeps two per-device
 * flags, unlocked and claimed, in PlayerPrefs keyed by the identifier. The local flags are
 * independent of IsUnlocked and the other fields, which are plain data.
 */
using System;

/// <summary>
/// Represents GameCenter achievements with their completion stats
/// <note>
///	UnachievedDescription and AchievedDescription are only available for iOS at the moment
/// </note>
/// </summary>
public class GamePlatformAchievement {
	/// <summary>
	/// ID of the achievment
	/// </summary>
	public string	Identifier;

	/// <summary>
	/// Title of the achievment
	/// </summary>
	public string	Title;

	/// <summary>
	/// Gets the description if the achievment is unfinished
	/// </summary>
	public string	UnachievedDescription;

	/// <summary>
	/// Gets the description if the achievment is finished
	/// </summary>
	public string	AchievedDescription;

	/// <summary>
	/// Achievment completion ratio ([0..100])
	/// </summary>
	public float	CompletionRatio;
	/// <summary>
	/// Number of achievement(s) made
	/// </summary>
	public int		CompletionSteps;
	/// <summary>
	/// Number of achievement(s) to be made
	/// </summary>
	public int		CompletionStepsTotal;

	/// <summary>
	/// Set by whoever builds the object; IsUnlockedLocally does not read it.
	/// </summary>
	public bool		IsUnlocked;
	public bool		IsHidden;

	public DateTime	LastReportedDate;	// Latest date when the achievement has been attempted.
	public DateTime	UnlockedDate;		// Date when the achievement has been unlocked.

	public int		PointValue;			// Achievement score point value.

	/// <summary>
	/// Default Constructor
	/// </summary>
	public GamePlatformAchievement () {
	}

	/// <summary>
	/// Return the content of the achievement
	/// </summary>
	public override string ToString() {
		// Title, descriptions, unlock state and points are left out of the text.
		return string.Format("<Achievement> identifier: {0}, percentComplete: {1}, hidden: {2}, lastReported: {3}, CompletionSteps: {4}, CompletionStepsTotal: {5}",
			Identifier, CompletionRatio, IsHidden, LastReportedDate, CompletionSteps, CompletionStepsTotal);
	}

	public bool IsUnlockedLocally() {
		return UnityEngine.PlayerPrefs.GetInt(GetPlayerPrefsKey() + ".unlocked", 0) != 0;
	}

	public void UnlockLocally() {
		UnityEngine.PlayerPrefs.SetInt(GetPlayerPrefsKey() + ".unlocked", 1);
	}

	public bool IsClaimedLocally() {
		return UnityEngine.PlayerPrefs.GetInt(GetPlayerPrefsKey() + ".claimed", 0) != 0;
	}

	public void ClaimLocally() {
		UnityEngine.PlayerPrefs.SetInt(GetPlayerPrefsKey() + ".claimed", 1);
	}

	/// <summary>
	/// Example: identifier ach1 gives the keys GamePlatformAchievement.ach1.unlocked and
	/// GamePlatformAchievement.ach1.claimed. Objects with the same identifier share flags, and
	/// nothing here clears a flag once it is set.
	/// </summary>
	private string GetPlayerPrefsKey() {
		return "GamePlatformAchievement." + Identifier;
	}
}
