/*
 * Grants hard currency as a bundle purchase with an empty item id, forwarding saveRightAway.
 */
using UnityEngine;

public class PurchasedItemHardCurrency : PurchasedItem
{
	public int HardCurrencyAmount = 0;
	private int _saleHardCurrencyAmount = 0;
	private bool _isOnSale = false;

	public PurchasedItemHardCurrency()
	{}

	/// <summary>
	/// Write-only setters: whoever configures the sale pushes these values in, and only
	/// ApplyItemEffect reads them.
	/// </summary>
	public int SaleHardCurrencyAmount { set {_saleHardCurrencyAmount = value;} }
	public bool IsOnSale { set {_isOnSale = value;} }

	public override void ApplyItemEffect( bool saveRightAway = true)
	{
		Logger.Log("PurchasedItemHardCurrency : ApplyItemEffect() " + HardCurrencyAmount);

		int finalAmount = HardCurrencyAmount;
		// The sale amount replaces the base amount rather than adding to it. For example, with an
		// amount of 100, a sale amount of 150 and IsOnSale true, 150 is granted.
		if (_isOnSale)
		{
			finalAmount = _saleHardCurrencyAmount;
		}
		string itemId = string.Empty;
		InventoryManager.Instance.AdjustHardCurrency(finalAmount, itemId, CurrencySphereGainManager.EventType.Bundle_purchased.ToString(), saveRightAway);
	}
}
