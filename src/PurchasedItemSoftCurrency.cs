/*
 * Grants soft currency as a bundle purchase with an empty item id, forwarding saveRightAway.
 */
using UnityEngine;

public class PurchasedItemSoftCurrency : PurchasedItem
{
	public int SoftCurrencyAmount = 0;
	private int _saleSoftCurrencyAmount = 0;
	private bool _isOnSale = false;

	public PurchasedItemSoftCurrency()
	{}

	public int SaleSoftCurrencyAmount { set {_saleSoftCurrencyAmount = value;} }
	public bool IsOnSale { set {_isOnSale = value;} }

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemSoftCurrency : ApplyItemEffect() " + SoftCurrencyAmount);
		int finalAmount = SoftCurrencyAmount;
		// The sale amount replaces the base amount. For example, with 500 base, 800 on sale and
		// IsOnSale true, 800 is granted.
		if (_isOnSale)
		{
			finalAmount = _saleSoftCurrencyAmount;
		}
		string itemId = string.Empty;
		// The flag before saveRightAway is passed false here, as in the ultimate pack, while the
		// starter pack passes true.
		InventoryManager.Instance.AdjustSoftCurrency(finalAmount, itemId, CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), false,  saveRightAway);
	}
}
