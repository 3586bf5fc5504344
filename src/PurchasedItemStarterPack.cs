/*
 * Grants the starter pack only once. If the inventory does not already mark it purchased, it
 * unlocks each listed character through PurchasedItemCharacter, adds both currencies and
 * BoostNumber of each of four consumables, then sets the purchased flag. A later application does
 * nothing.
 */
using UnityEngine;

public class PurchasedItemStarterPack : PurchasedItem
{
	public string[] CharacterKeyList;

	public int BoostNumber = 5;
	public int HardCurrencyNumber = 25;
	public int SoftCurrencyNumber = 500;

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		if( !InventoryManager.Instance.IsPurchasedStarterPack() )
		{
			Logger.Log("PurchasedItemStarterPack : ApplyItemEffect()");

			foreach(string characterKey in CharacterKeyList)
			{
				PurchasedItemCharacter.PurchaseCharacter(characterKey);
			}

			AddInGameMoney();
			AddConsumables();

			InventoryManager.Instance.SetPurchaseStarterPack();
		}
	}

	private void AddInGameMoney()
	{
		InventoryManager inventory = InventoryManager.Instance;

		// A currency is added only when its amount is above zero, whereas consumables are added
		// even when BoostNumber is 0.
		if (HardCurrencyNumber > 0)
		{
			inventory.AdjustHardCurrency(HardCurrencyNumber, "com.wipeout2.starterpack", CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), true);
		}
		if(SoftCurrencyNumber > 0)
		{
			inventory.AdjustSoftCurrency(SoftCurrencyNumber, "com.wipeout2.starterpack", CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), true, true);
		}
	}

	private void AddConsumables()
	{
		InventoryManager inventory = InventoryManager.Instance;

		// Saving is requested on every grant, whatever saveRightAway says.
		inventory.AdjustEnergyDrink(BoostNumber, true);
		inventory.AdjustRewind(BoostNumber, true);
		inventory.AdjustTeleport(BoostNumber, true);
		inventory.AdjustTakeTwo(BoostNumber, true);
	}
}
