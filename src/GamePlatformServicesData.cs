/*
 * ScriptableObject asset listing the game's achievements and leaderboards, with separate test and
 * release IDs for several platforms. Lookups resolve an achievement by its game-side LocalID or by
 * a server ID. Every ID getter returns only the GPGS test or release field, so the GC and AGC
 * fields are stored but never read here. Callers choose test or release IDs through the bool they
 * pass.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Contains serverside platform gaming service data, such as leaderboards and achievements.
///
/// <example>
/// // Load the data object using the built-in constructor.
/// GamePlatformServicesData data = (GamePlatformServicesData)ScriptableObject.CreateInstance<GamePlatformServicesData>();
/// </example>
///
/// <example>
/// // Load the data stored in the app Resources folder.
/// GamePlatformServicesData data = Resources.Load("GamePlatformServicesData");
/// </example>
/// </summary>
public class GamePlatformServicesData : ScriptableObject {

	/// <summary>
	/// Contains information on a leaderboard
	/// </summary>
	[Serializable]
	public class Leaderboard {
		// Internal use only. If set to true, displays all the items in the Inspector.
		public bool IsFoldout;
		public string Type = string.Empty;

		// IDs for leaderboards, per platform
		public string GCTestID          = string.Empty;
		public string GCReleaseID       = string.Empty;
		public string GPGSTestID        = string.Empty;
		public string GPGSReleaseID     = string.Empty;
		public string AGCTestID         = string.Empty;
		public string AGCReleaseID      = string.Empty;

		/// <summary>
		/// Gets the correct Identifier for the platform.
		/// </summary>
		/// <returns>Identifier depending on the app version and the platform</returns>
		public string GetId(bool releaseId) {
			// True selects GPGSReleaseID and false selects GPGSTestID, whatever platform the game
			// runs on.
			return releaseId ? GPGSReleaseID : GPGSTestID;
		}
	}

	/// <summary>
	/// Contains information on an achievement
	/// </summary>
	[Serializable]
	public class AchievementData {
		// Internal use only. If set to true, displays all the items in the Inspector.
		public bool IsFoldout;

		public string LocalID           = string.Empty;
		public AchievementGroupId GroupID;

		// IDs for achievements, per platform
		public string GCTestID          = string.Empty;
		public string GCReleaseID       = string.Empty;
		public string GPGSTestID        = string.Empty;
		public string GPGSReleaseID     = string.Empty;
		public string AGCTestID         = string.Empty;
		public string AGCReleaseID      = string.Empty;

		public string Description       = string.Empty;

		public int Points;
		public int ProgressCounters;
		public int HardCurrencyReward;

		/// <summary>
		/// Gets the correct Identifier for the platform.
		/// </summary>
		/// <returns>Identifier depending on the app version and the platform</returns>
		public string GetServerId(bool releaseId) {
			// Same selection as Leaderboard.GetId.
			return releaseId ? GPGSReleaseID : GPGSTestID;
		}
	}

	/// <summary>
	/// List of all the game achievements in the Resources/GamePlatformServicesData file
	/// </summary>
	public List<AchievementData> Achievements = new List<AchievementData>();
	/// <summary>
	/// List of all the game leaderboards in the Resources/GamePlatformServicesData file
	/// </summary>
	public List<Leaderboard> Leaderboards = new List<Leaderboard>();

	/// <summary>
	/// Gets an achievement by its local ID
	/// </summary>
	/// <param name="id">Local ID</param>
	/// <returns>Achievement</returns>
	public AchievementData GetAchievementByLocalId(string id) {
		// Linear scan in list order: with duplicate LocalIDs the first one wins, and null comes
		// back when none matches.
		foreach (AchievementData achievement in Achievements) {
			if (achievement.LocalID == id) {
				return achievement;
			}
		}
		return null;
	}

	/// <summary>
	/// Find a achievement by its identifier used to query Googleplay.
	/// </summary>
	/// <param name="key"> The Achievement Google ID.</param>
	public AchievementData GetAchievementByServerId(string key, bool releaseId) {
		// Compares against only the test or only the release GPGS ID, depending on releaseId, so a
		// release ID is not found when releaseId is false.
		foreach (AchievementData achievement in Achievements) {
			if (achievement.GetServerId(releaseId) == key) {
				return achievement;
			}
		}
		return null;
	}
}
