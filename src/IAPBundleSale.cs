/*
 * Store sale that also records how much soft and hard currency the bundle awards.
 */
using UnityEngine;

public class IAPBundleSale : StoreItemSale
{
	public int SoftCurrencyAwarded = 0;
	public int HardCurrencyAwarded = 0;
	
	public IAPBundleSale()
		: base()
	{
	}
	
	/// <summary>
	/// Copies the base sale fields through the base constructor, then both currency amounts.
	/// </summary>
	public IAPBundleSale(IAPBundleSale sale)
		: base(sale)
	{
		SoftCurrencyAwarded = sale.SoftCurrencyAwarded;
		HardCurrencyAwarded = sale.HardCurrencyAwarded;
	}
}
