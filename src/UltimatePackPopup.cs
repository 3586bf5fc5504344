/*
 * Popup that describes the ultimate pack. On Start it finds the first real money item of type
 * UltimatePack and reads the currency and consumable counts from the first pack item that carries
 * a PurchasedItemUltimatePack. It uses these to fill the description and price labels. While the
 * popup is open the store's scrolling list is hidden. ClosePopup shows the list again and hides
 * the popup, and Buy starts the real money purchase before closing.
 */
using UnityEngine;
using System.Text;

public class UltimatePackPopup : MonoBehaviour
{
	// The labels that will be updated with the appropriate information
	public UILabel DescriptionLabel;
	public UILabel PriceLabel;
	// A reference to the GameObject whose children will need to update their depth to fix the popup update
	public GameObject ScrollingList;
	
	// The underlying Ultimate Pack item
	private StoreItem _ultimatePackItem;
	
	void Start()
	{		
		// Get the Ultimate Pack storeItem
		StoreItem[] realMoneyItems = CatalogManager.Instance.GetRealMoneyCatalogData();
		// Only the first matching item is used. If none exists, both labels keep their editor
		// text.
		for (int i = 0; i < realMoneyItems.Length; i++)
		{
			if (realMoneyItems[i].Type == StoreItem.ItemType.UltimatePack)
			{
				_ultimatePackItem = realMoneyItems[i];
				break;
			}
		}
		
		if (_ultimatePackItem != null)
		{		
			// Get the PurchaseItemUltimatePack that contains the "info" about what this UltimatePack consists of
			PurchasedItemUltimatePack ultimatePackInfo = null;
			foreach (PackItem packItem in _ultimatePackItem.PackItems)
			{
				ultimatePackInfo = packItem.Item.GetComponent<PurchasedItemUltimatePack>();
				if (ultimatePackInfo != null)
				{
					break;
				}
			}
			
			if (ultimatePackInfo != null)
			{
				// The N0 format adds digit grouping and drops decimals, so 25000 becomes "25,000"
				// under an English culture.
				string softCurrencyAmount = string.Format("{0:N0}", ultimatePackInfo.SoftCurrencyQuantity);
				string hardCurrencyAmount = string.Format("{0:N0}", ultimatePackInfo.HardCurrencyQuantity);
				string consumablesAmount = string.Format("{0:N0}", ultimatePackInfo.ConsumablesQuantity);

				// Create the string that will be the text of the "description" label
				StringBuilder builder = new StringBuilder();
				builder.Append(string.Format(Localization.Get("UI_UltimatePack_UnlockCharacters"), softCurrencyAmount, hardCurrencyAmount, consumablesAmount));
				DescriptionLabel.text = builder.ToString();
			}

			PriceLabel.text = _ultimatePackItem.FormattedPrice;
		}

	}
	
	private void OnEnable()
	{
		// Disable the scrolling list, so the items' depth do not conflict with ultimate pack popup
		if (ScrollingList != null)
		{
			ScrollingList.SetActive(false);
		}
	}
	
	public void ClosePopup()
	{
		// Re-enable the scrolling list
		if (ScrollingList != null)
		{
			ScrollingList.SetActive(true);
		}
		
		gameObject.SetActive(false);
	}
	
	public void Buy()
	{
		// The last argument is true here, while the store entry clicks pass false.
		CatalogManager.Instance.PurchaseItem(_ultimatePackItem, StoreItem.CurrencyType.RealMoney, "buy_UltimatePack", true);
		ClosePopup();
	}
}
