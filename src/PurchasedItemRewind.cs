/*
 * Adds one rewind to the inventory. WipeoutCountdownLength is tuning data that applying the item
 * does not change.
 */
using UnityEngine;

public class PurchasedItemRewind : PurchasedItemConsumable
{
	public float WipeoutCountdownLength = 0;

	public PurchasedItemRewind()
	{

	}

	public override void ApplyItemEffect( bool saveRightAway = true)
	{

		Logger.Log("PurchasedItemRewind : ApplyItemEffect()");
		InventoryManager.Instance.AdjustRewind(1, saveRightAway);
	}
}
