/*
 * Store entry for a character, counted as owned once that character is unlocked.
 */
using UnityEngine;

public class Character : OneTimePurchase
{
	protected override bool IsOwned()
	{
		return UnlockablesManager.Instance.IsCharacterUnlocked(StoreItem.ItemId);
	}
}
