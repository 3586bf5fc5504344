/*
 * Adds one crate doubler to the inventory, forwarding saveRightAway unchanged.
 */
using UnityEngine;

public class PurchasedItemCrateDoubler : PurchasedItem
{
	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemCrateDoubler : ApplyItemEffect()");

		InventoryManager.Instance.AddCrateDoubler(saveRightAway);

	}
}
