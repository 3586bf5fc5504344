/*
 * Store entry for the daily special that also shows the regular real money price beside the
 * current one.
 */
using UnityEngine;

public class TodaysSpecial : UIStoreItem {
	
	public UILabel RealCurrencyRegularPriceText;

	public override void SetData()
	{
		base.SetData();
		
		if (RealCurrencyRegularPriceText != null)
		{
			RealCurrencyRegularPriceText.text = StoreItem.FormattedRegularPrice;
		}
	}
}
