/*
 * Raises the selected avatar's level by LevelsCount and always saves its skills. If that avatar
 * has no skill attributes, nothing changes.
 */
using UnityEngine;

public class PurchasedItemCharacterUpgrade : PurchasedItem
{
	public int LevelsCount = 1;

	public override void ApplyItemEffect( bool saveRightAway = true )
	{
		string className = GameManager.Instance.SelectedAvatar.ReferenceName;
		
		SkillSetManager.SkillAttributes skillAttr = SkillSetManager.Instance.GetSkillsAttributes(className);
		if( skillAttr != null )
		{
			skillAttr.AvatarLevel += LevelsCount;
			SkillSetManager.Instance.SaveSkillsFor(className);
		}
	}
}
