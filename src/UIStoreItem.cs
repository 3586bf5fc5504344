/*
 * Base store entry. SetData renders a StoreItem into labels, sprites and price buttons, and the
 * ItemClicked methods start purchases through CatalogManager. Exactly one of the three price
 * buttons is shown, chosen in order: hard currency, then soft currency, then real money.
 * Subclasses override SetData, call the base first and then adjust the quantity or owned state.
 * Each purchase success or failure saves the inventory and hides the loading overlay that is shown
 * for real money buys.
 */
using UnityEngine;

public class UIStoreItem : MonoBehaviour {
	
	public UILabel ButtonText;
	/// <summary>
	/// The parent of this label is the sale badge. SetData hides it, and the price helpers show it
	/// again when a discount applies.
	/// </summary>
	public UILabel ButtonTextSale;
	public UILabel LblQuantity;
	public UILabel HardCurrencyText;
	public UILabel SoftCurrencyText;
	public UILabel RealCurrencyText;
	public UISprite BackgroundSprite;
	public UISprite ItemSprite;
	public GameObject HardCurrencySaleRegularPrice;
	public GameObject SoftCurrencySaleRegularPrice;
	public GameObject RealCurrencySaleRegularPrice;
	/// <summary>
	/// Shown when the item needs server data that has not loaded, or when the device is offline. It
	/// also hides the real money button and stops the ultimate pack popup from opening.
	/// </summary>
	public GameObject DataNotAvailableErrorGO;
	public GameObject LoadingStoreOverlay;
	public Color RegularBackgroundColor = new Color(229f, 126f, 0);
	public Color SaleBackgroundColor = new Color(244f, 222f, 0);
	
	/// <summary>
	/// Must be assigned before SetData, which does nothing while it is null.
	/// </summary>
	public StoreItem StoreItem;
	
	void Start()
	{
		// The handlers do not check which item was bought, so every entry reacts to every purchase
		// result.
		InAppPurchasesManager.Instance.OnPurchaseSucceeded += OnPurchaseSucceededHandler;
		InAppPurchasesManager.Instance.OnPurchaseFailed += OnPurchaseFailedHandler;
	}
	
	public virtual void SetData()
	{
		if (StoreItem != null)
		{
			bool isOnSale = StoreItem.IsOnSale();
			
			if(BackgroundSprite != null)
			{
				if (isOnSale)
				{
					BackgroundSprite.color = SaleBackgroundColor;
				}
				else
				{
					BackgroundSprite.color = RegularBackgroundColor;
				}
			}
			
			if(DataNotAvailableErrorGO != null)
			{
				// A server item that has not loaded while online gives true, and any item while
				// offline also gives true.
				bool dataNotAvailable = ((StoreItem.IsServerItem && !StoreItem.LoadedFromServer ) || !GameManager.ConnectedToInternet);
				DataNotAvailableErrorGO.SetActive(dataNotAvailable);
			}
			
			if(ButtonText != null)
			{
				ButtonText.text = StoreItem.TitleLocalized;
			}
			
			if(ButtonTextSale != null)
			{
				// The sale badge starts hidden on every refresh, and only an active discount turns
				// it back on.
				ButtonTextSale.transform.parent.gameObject.SetActive(false);
			}
			
			if (ItemSprite != null && !string.IsNullOrEmpty(StoreItem.IconSpriteName))
			{
				ItemSprite.spriteName = StoreItem.IconSpriteName;
				ItemSprite.MakePixelPerfect();
			}

			if(LblQuantity != null)
			{
				// The quantity is shown only for a single pack item with an amount above 1. An
				// amount of 5 shows "5", while an amount of 1 hides the label.
				if (StoreItem.PackItems != null && StoreItem.PackItems.Count == 1)
				{
					PackItem pi = StoreItem.PackItems[0];

					NGUITools.SetActive(LblQuantity.gameObject, pi.Amount > 1);
					if(pi.Amount > 1)
					{
						LblQuantity.text = pi.Amount.ToString();
					}
				}
				else
				{
					NGUITools.SetActive(LblQuantity.gameObject, false);
				}
			}

			// The price type is picked by priority. A positive hard price wins even if a soft
			// price is also set, and an item with neither falls back to real money. All three
			// price labels must be assigned here.
			if(StoreItem.HardCurrencyPrice > 0)
			{
				ShowHardCurrencyPrice(isOnSale);
				
				HardCurrencyText.transform.parent.gameObject.SetActive(true);
				SoftCurrencyText.transform.parent.gameObject.SetActive(false);
				RealCurrencyText.transform.parent.gameObject.SetActive(false);
				
			}
            else if (StoreItem.SoftCurrencyPrice > 0)
            {
                ShowSoftCurrencyPrice(isOnSale);
				
				HardCurrencyText.transform.parent.gameObject.SetActive(false);
				SoftCurrencyText.transform.parent.gameObject.SetActive(true);
				RealCurrencyText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                ShowRealMoneyPrice(isOnSale);
				
				HardCurrencyText.transform.parent.gameObject.SetActive(false);
				SoftCurrencyText.transform.parent.gameObject.SetActive(false);
				// The real money button stays hidden while the data error is shown, so
				// DataNotAvailableErrorGO must be assigned for this branch.
				RealCurrencyText.transform.parent.gameObject.SetActive(!DataNotAvailableErrorGO.activeSelf);
            }
		}
	}
	
	/// <summary>
	/// During a sale the regular price goes in a separate area, the sale price goes on the button
	/// and the badge shows the discount. Otherwise only the regular price is shown.
	/// </summary>
	private void ShowHardCurrencyPrice(bool isOnSale)
	{
		if (isOnSale)
		{
			HardCurrencySaleRegularPrice.SetActive(true);
			UILabel regularPriceLabel = HardCurrencySaleRegularPrice.GetComponentInChildren<UILabel>();
			
			if (regularPriceLabel != null)
			{
				regularPriceLabel.text = StoreItem.HardCurrencyPrice.ToString();
			}
			
			HardCurrencyText.text = StoreItem.SaleHardCurrencyPrice.ToString();
				
			NGUITools.SetActive(ButtonTextSale.transform.parent.gameObject, true);
			
			// The percentage is one minus the ratio of sale price to regular price, times 100,
			// rounded to the nearest whole number.
			int percent = Mathf.RoundToInt((1.0f - (StoreItem.SaleHardCurrencyPrice / StoreItem.HardCurrencyPrice)) * 100.0f);
			ButtonTextSale.text = string.Format(Localization.Get("UI_Store_Sale_Text"), percent);
		}
		else
		{
			if(HardCurrencySaleRegularPrice != null)
			{
				HardCurrencySaleRegularPrice.SetActive(false);
			}
			
			HardCurrencyText.text = StoreItem.HardCurrencyPrice.ToString();
				
			NGUITools.SetActive(ButtonTextSale.transform.parent.gameObject, false);	
		}
	}
	
	/// <summary>
	/// Works like the hard currency case, except that the regular price area is optional here.
	/// </summary>
	private void ShowSoftCurrencyPrice(bool isOnSale)
	{
		if (isOnSale)
		{
			if(SoftCurrencySaleRegularPrice != null)
			{
				SoftCurrencySaleRegularPrice.SetActive(true);
				UILabel regularPriceLabel = SoftCurrencySaleRegularPrice.GetComponentInChildren<UILabel>();
				
				if (regularPriceLabel != null)
				{
					regularPriceLabel.text = StoreItem.SoftCurrencyPrice.ToString();
				}
			}
			
			SoftCurrencyText.text = StoreItem.SaleSoftCurrencyPrice.ToString();
				
			NGUITools.SetActive(ButtonTextSale.transform.parent.gameObject, true);
			
			// Uses the same discount formula as the hard currency case, applied to the soft
			// prices.
			int percent = Mathf.RoundToInt((1.0f - (StoreItem.SaleSoftCurrencyPrice / StoreItem.SoftCurrencyPrice)) * 100.0f);
			ButtonTextSale.text = string.Format(Localization.Get("UI_Store_Sale_Text"), percent);
		}
		else
		{		
			if(SoftCurrencySaleRegularPrice != null)
			{
				SoftCurrencySaleRegularPrice.SetActive(false);
			}
			
			SoftCurrencyText.text = StoreItem.SoftCurrencyPrice.ToString();
				
			NGUITools.SetActive(ButtonTextSale.transform.parent.gameObject, false);	
		}
	}
	
	private void ShowRealMoneyPrice(bool isOnSale)
	{
        // The price text is always set. The discount display below depends on IsTodaysSpecial
        // rather than the sale flag.
        if (StoreItem.Type != StoreItem.ItemType.UltimatePack)
        {
            // If the real money price is not set for some reason, show $0.00
            RealCurrencyText.text = StoreItem.FormattedPrice != null ? StoreItem.FormattedPrice : "$0.00";
        }
        else
        {
            // For the UltimatePack, we don't want to show the price of the item. The "price" of this item should be the sum of the prices of the other items that are included anyway.
            // So instead, we'll show a question mark that says "See the Ultimate Pack menu for info"
            RealCurrencyText.text = "?";
        }
		
		
		if (StoreItem.IsTodaysSpecial())
		{
			// RealCurrencySaleRegularPrice must be assigned here. Its regular price area is
			// activated only when it contains a label.
			UILabel regularPriceLabel = RealCurrencySaleRegularPrice.GetComponentInChildren<UILabel>();
			
			if (regularPriceLabel != null)
			{
                NGUITools.SetActive(RealCurrencySaleRegularPrice, true);
				regularPriceLabel.text = StoreItem.FormattedRegularPrice;
			}
			
			if (ButtonTextSale != null)
			{
				// The discount comes from the current price over the regular real money price,
				// using the same formula as the currency cases.
				int percent = Mathf.RoundToInt((1.0f - (StoreItem.Price / StoreItem.RegularPrice)) * 100.0f);
				ButtonTextSale.text = string.Format(Localization.Get("UI_Store_Sale_Text"), percent);
    			NGUITools.SetActive(ButtonTextSale.transform.parent.gameObject, true);		
			}
		}
        else
        {
            NGUITools.SetActive(RealCurrencySaleRegularPrice, false);
        }
	}
	
	/// <summary>
	/// Maps each item type to the analytics source string sent with the purchase. Both currency
	/// bundles share one value, and types without a mapping get a catch-all.
	/// </summary>
	private string GetAnalyticsBuyingSource(StoreItem.ItemType type)
	{
        switch (type)
        {
            case StoreItem.ItemType.Character: return "buy_character";
            case StoreItem.ItemType.CharacterCostume: return "buy_costume";
            case StoreItem.ItemType.CharacterUpgrade: return "buy_character_upgrade";
            case StoreItem.ItemType.CoinDoubler: return "buy_coin_doubler";
            case StoreItem.ItemType.CrateDoubler: return "buy_chest_doubler";
            case StoreItem.ItemType.HardCurrency: return "bundle_purchased";
            case StoreItem.ItemType.SoftCurrency: return "bundle_purchased";
            case StoreItem.ItemType.Consumable: return "buy_boost";
            case StoreItem.ItemType.UnlockNextSeason: return "buy_unlock_next_season";
            case StoreItem.ItemType.CourseOfTheDayRetry: return "buy_retry_purchase";
            case StoreItem.ItemType.UltimatePack: return "buy_ultimate_pack";
            case StoreItem.ItemType.Gift: return "gift";
			case StoreItem.ItemType.StarterPack: return "buy_starter_pack";
            default: return "unknown_purchase_type";
        }
	}
	
	private void ItemClickedHardCurrency()
	{
		bool isOnSale = StoreItem.IsOnSale();
		
		// The sale price is compared when a sale is active. The check includes equality, so a
		// balance exactly equal to the price is enough to confirm.
		float price = isOnSale ? StoreItem.SaleHardCurrencyPrice : StoreItem.HardCurrencyPrice;
		
		if (price <= InventoryManager.Instance.GetTotalHardCurrency())
		{
			CatalogManager.Instance.ShowConfirmPurchase(StoreItem, StoreItem.CurrencyType.HardCurrency);
		}
		else
		{
			// Not enough hard currency shows popup to make purchase	
			string buyingSource = GetAnalyticsBuyingSource(StoreItem.Type);
			CatalogManager.Instance.PurchaseItem(StoreItem, StoreItem.CurrencyType.HardCurrency, buyingSource, false);
		}
	}
	
	/// <summary>
	/// Regular items show the loading overlay until a purchase result handler hides it. The
	/// ultimate pack instead opens its popup on whichever store exists, the main menu store first
	/// and then the in-game store popup. It does nothing while the data error is shown.
	/// </summary>
	private void ItemClickedRealMoney()
	{
        if (StoreItem.Type != StoreItem.ItemType.UltimatePack)
        {
    		NGUITools.SetActive(LoadingStoreOverlay, true);
        	string buyingSource = GetAnalyticsBuyingSource(StoreItem.Type);
    		CatalogManager.Instance.PurchaseItem(StoreItem, StoreItem.CurrencyType.RealMoney, buyingSource, false);
        }
        else
        {
            if (!DataNotAvailableErrorGO.activeSelf)
            {
                GameObject storeMenu = null;
                if (MenuManager.Instance)
                {
                    storeMenu = MenuManager.Instance.Store;
                }
                else if (GameManager.Instance.UIManager)
                {
                    storeMenu = GameManager.Instance.UIManager.StorePopup;
                }
                
                if (storeMenu != null)
                {
                    storeMenu.GetComponent<StoreMenu>().UltimatePackPopup.SetActive(true);
                }
            }
        }
	}

	private void ItemClickedSoftCurrency()
	{
		// Soft currency purchases go straight to CatalogManager, with no balance check or
		// confirmation here.
		string buyingSource = GetAnalyticsBuyingSource(StoreItem.Type);
		CatalogManager.Instance.PurchaseItem(StoreItem, StoreItem.CurrencyType.SoftCurrency, buyingSource, false);
	}
	
	/// <summary>
	/// Both result handlers save the inventory and hide the loading overlay, whichever item the
	/// result is for.
	/// </summary>
	private void OnPurchaseFailedHandler(string itemId)
	{
		InventoryManager.Instance.WriteToFile();
		NGUITools.SetActive(LoadingStoreOverlay, false);
	}
	
	private void OnPurchaseSucceededHandler(PurchaseReceipt receipt)
	{
		InventoryManager.Instance.WriteToFile();
		
		// Hide loading overlay
		NGUITools.SetActive(LoadingStoreOverlay, false);
	}
}
