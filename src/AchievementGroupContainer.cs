/*
 * The local achievements sorted into their families, built from the platform data at start-up.
 */
using System.Collections.Generic;

public class AchievementGroupContainer
{
	private readonly List<AchievementGroup> _groups = new List<AchievementGroup>();

	/// <summary>Adds an achievement for the data to its family, creating the family on first use.</summary>
	public void CreateAndAddAchievement(GamePlatformServicesData.AchievementData data)
	{
		AchievementGroup group = _groups.Find(x => x.Id == data.GroupID);
		if (group == null)
		{
			group = new AchievementGroup(data.GroupID);
			_groups.Add(group);
		}
		group.Achievements.Add(new Achievement(data));
	}

	/// <summary>The achievement with this local id, or null.</summary>
	public Achievement GetAchievement(string localId)
	{
		foreach (AchievementGroup group in _groups)
		{
			Achievement achievement = group.Achievements.Find(x => x.LocalId == localId);
			if (achievement != null)
			{
				return achievement;
			}
		}
		return null;
	}

	/// <summary>Advances the family's count; a family without achievements is ignored.</summary>
	public void AdvanceAchievementGroup(AchievementGroupId groupId, int value)
	{
		AchievementGroup group = _groups.Find(x => x.Id == groupId);
		if (group != null)
		{
			group.Advance(value);
		}
	}

	public List<AchievementGroup> GetAchivementGroupsContainer()
	{
		return _groups;
	}
}
