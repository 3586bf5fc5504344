/*
 * Adds one coin doubler to the inventory, forwarding saveRightAway unchanged.
 */
using UnityEngine;

public class PurchasedItemCoinDoubler : PurchasedItem
{
	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemCoinDoubler : ApplyItemEffect()");

		InventoryManager.Instance.AddCoinsDoubler(saveRightAway);
	}
}
