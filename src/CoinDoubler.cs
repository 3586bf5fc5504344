/*
 * Store entry for the coin doubler, counted as owned once the inventory reports it.
 */
using UnityEngine;

public class CoinDoubler : OneTimePurchase
{
	protected override bool IsOwned()
	{
		return InventoryManager.Instance.GetHasCoinsDoubler();
	}
}
