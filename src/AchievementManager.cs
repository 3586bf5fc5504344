/*
 * Singleton that mirrors the platform's achievements locally. Init fills the group container from
 * the platform data, and AdvanceAchievementGroup records progress and marks state dirty.
 * SaveAchievements flushes PlayerPrefs and forwards achievements to the platform only when
 * something changed. Unlocks reported by the platform come back through
 * OnAchievementUnlockedLocally.
 */
using System.Collections.Generic;


public class AchievementManager
{
    private static AchievementManager _instance;
    private AchievementGroupContainer _achievementGroupContainer;

    public bool NeedToSave { get; private set; }

    /// <summary>
    /// Subscribes to the platform's local-unlock event once, when the single instance is created on
    /// first access to Instance.
    /// </summary>
    private AchievementManager()
    {
        _achievementGroupContainer = new AchievementGroupContainer();
        GamePlatformServicesManager.Instance.OnAchievementUnlockedLocally += OnAchievementUnlockedLocally;
    }

    /// <summary>
    /// Resets NeedToSave after filling, which discards any dirty mark set before Init.
    /// </summary>
    public void Init()
    {
        PopulateAchievementList();
        NeedToSave = false;
    }

    public static AchievementManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AchievementManager();
            }

            return _instance;
        }
    }

    private void PopulateAchievementList()
    {
        if (GamePlatformServicesManager.Instance != null)
        {
            List<GamePlatformServicesData.AchievementData> aAchievementsData = GamePlatformServicesManager.Instance.GetAchievementsData();
            foreach (GamePlatformServicesData.AchievementData aAchievementData in aAchievementsData)
            {
                _achievementGroupContainer.CreateAndAddAchievement(aAchievementData);
            }
        }
    }

    private void OnAchievementUnlockedLocally(GamePlatformAchievement serverAchievement)
    {
        if (serverAchievement != null)
        {
			GamePlatformServicesData.AchievementData aAchievmentDataObject = null;
			Achievement aAchievementObject = null;
			Logger.Log("Unlocked achievement " + serverAchievement.Identifier + ": " + serverAchievement.AchievedDescription);
			// Maps the platform identifier to local data, then the local ID to the local
			// achievement. If either lookup gives null, the unlock is only logged.
			aAchievmentDataObject = GamePlatformServicesManager.Instance.GetAchievementDataByServerId(serverAchievement.Identifier);

			if (aAchievmentDataObject != null)
			{
				aAchievementObject = _achievementGroupContainer.GetAchievement(aAchievmentDataObject.LocalID);

				if (aAchievementObject != null)
				{
					aAchievementObject.Acquire();
					AnalyticManager.Instance.SendAchievementEvent(aAchievementObject);
				}
			}
        }
    }

    public void AdvanceAchievementGroup(AchievementGroupId groupId, int value)
    {
        NeedToSave = true;
        _achievementGroupContainer.AdvanceAchievementGroup(groupId, value);
    }

    public void SendAchievements()
    {
        GamePlatformServicesManager.Instance.SendAchievements();
        Logger.Log("THORRR : Achievement should be sent!");
    }

    private void ReportAllAchievements()
    {
        List<AchievementGroup> achievementGroups = _achievementGroupContainer.GetAchivementGroupsContainer();
        // Asks every group to report its achievements, reading the count once before the loop.
        for (int i = 0, maxCount = achievementGroups.Count; i < maxCount; i++)
        {
            achievementGroups[i].ReportAllAchievements();
        }
    }

    public void SaveAchievements()
    {
        if (NeedToSave)
        {
            // The flag is cleared first, and GameManager's IncreaseFrameToWaitUntilSaveAgain is
            // called before PlayerPrefs are flushed. Achievements are sent only after the flush.
            NeedToSave = false;
            GameManager.Instance.IncreaseFrameToWaitUntilSaveAgain();
            UnityEngine.PlayerPrefs.Save();

            SendAchievements();
        }



    }
}
