/*
 * One achievement family: its achievements and the count of its event, kept in PlayerPrefs under
 * "AchievementGroup.<id>" (saved with the other preferences by AchievementManager). Advancing the
 * count reports it to every achievement of the family.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementGroup
{
	public AchievementGroup(AchievementGroupId id)
	{
		Id = id;
		Achievements = new List<Achievement>();
	}

	public AchievementGroupId Id { get; private set; }

	public List<Achievement> Achievements { get; private set; }

	/// <summary>How many times the family's event has happened.</summary>
	public int Count
	{
		get { return PlayerPrefs.GetInt("AchievementGroup." + Id, 0); }
		private set { PlayerPrefs.SetInt("AchievementGroup." + Id, value); }
	}

	/// <summary>Adds value to the count and reports the new count.</summary>
	public void Advance(int value)
	{
		Count = Count + value;
		ReportAllAchievements();
	}

	/// <summary>Reports the current count to every achievement of the family.</summary>
	public void ReportAllAchievements()
	{
		int count = Count;
		Achievements.ForEach(x => x.Report(count));
	}
}
