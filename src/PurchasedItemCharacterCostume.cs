/*
 * Unlocks the costume named by CostumeKey, passing true; saveRightAway is ignored.
 */
using UnityEngine;

public class PurchasedItemCharacterCostume : PurchasedItem
{
	public string CostumeKey;

	public override void ApplyItemEffect( bool saveRightAway = true )
	{
		Logger.Log("PurchasedItemCharacterCostume : ApplyItemEffect()");
		
		UnlockablesManager.Instance.UnlockCostume(CostumeKey, true);
	}
}
