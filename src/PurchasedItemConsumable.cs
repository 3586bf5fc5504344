/*
 * Base for consumable items; its own ApplyItemEffect only writes a log line.
 */
using UnityEngine;

public class PurchasedItemConsumable : PurchasedItem
{

	public PurchasedItemConsumable()
	{}

	public override void ApplyItemEffect(bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemConsumable : ApplyItemEffect() TODO");
	}
}
