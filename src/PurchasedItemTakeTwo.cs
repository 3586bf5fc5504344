/*
 * Adds one take-two and may spend it at once.
 */
using UnityEngine;

public class PurchasedItemTakeTwo : PurchasedItemConsumable
{
	public int TimeGivenBack = 0;
	public float CountdownLength = 0;

	public PurchasedItemTakeTwo()
	{

	}

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemTakeTwo : ApplyItemEffect()");

		InventoryManager.Instance.AdjustTakeTwo(1, saveRightAway);

		//check if we can use it right away
		GameManager gm = GameManager.Instance;
		if(gm != null)
		{
			// It is spent at once only when the consumable UI exists, neither the current nor the
			// previous screen is the store, and the UI reports the player out of time.
			if(( gm.ConsumableUI != null ) && ( gm.PreviousScreen != GameManager.ScreenName.Store && gm.CurrentScreen != GameManager.ScreenName.Store) && ( gm.ConsumableUI.OutOfTime ))
			{
				gm.ConsumableUI.OnTakeTwo();
			}
		}
	}
}
