/*
 * Adds one teleport to the inventory. TimesWipedOutBeforeShowingButton is tuning data that
 * applying the item does not change.
 */
using UnityEngine;

public class PurchasedItemTeleport : PurchasedItemConsumable
{
	public int TimesWipedOutBeforeShowingButton = 0;

	public PurchasedItemTeleport()
	{
	}

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemTeleport : ApplyItemEffect()");
		InventoryManager.Instance.AdjustTeleport(1, saveRightAway);

	}
}
