/*
 * Adds exactly one energy drink, forwarding saveRightAway. The three float fields are tuning data
 * that applying the item does not change.
 */
using UnityEngine;

public class PurchasedItemEnergyDrink : PurchasedItemConsumable
{
	public float SpeedMultiplier = 0;
	public float EffectDuration = 0;
	public float ButtonVisibleTime = 0;	

	public PurchasedItemEnergyDrink()
	{

	}

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemEnergyDrink : ApplyItemEffect()");

		InventoryManager.Instance.AdjustEnergyDrink(1, saveRightAway);
	}
}
