/*
 * Builds the text of the purchase-confirmation popup from the catalog's current store item and
 * currency. On Yes it buys that item with that currency, notifies static listeners, saves the
 * inventory and closes the popup. GetDescription must run before Yes is pressed, since it is the
 * only place that caches the item the purchase uses.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the ConfirmPurchase View. The user should be asked to confirm item purchases.
/// ConfirmPurchase needs an item in order to maintain the desired view state.
/// </summary>
public class ConfirmPurchaseContext : BaseMainMenuPopupContext
{
	private StoreItem _currentStoreItem = null;
	/// <summary>
	/// Static, so one listener chain is shared by every instance and stays registered from one
	/// popup to the next.
	/// </summary>
	private static OnPurchaseItem _OnPurchaseItem = null;
	
	public ConfirmPurchaseContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	public delegate void OnPurchaseItem();
	public static void AddPurchaseItemListener(OnPurchaseItem callback) {

		_OnPurchaseItem += callback;
	}
	
	public static void RemovePurchaseItemListener(OnPurchaseItem callback) {
		
		_OnPurchaseItem -= callback;
	}

	protected override string GetDescription()
	{
		_currentStoreItem = CatalogManager.Instance.CurrentStoreItem;
		
		if (_currentStoreItem != null) {
			// When the item is on sale, the sale price replaces the list price: a soft price of
			// 200 with a sale price of 150 shows 150.
			if (CatalogManager.Instance.CurrentCurrencyType == StoreItem.CurrencyType.SoftCurrency) {
				// Check if item is on sale
				float itemSoftCurrencyPrice = _currentStoreItem.SoftCurrencyPrice;
				if (_currentStoreItem.IsOnSale()) {
					itemSoftCurrencyPrice = _currentStoreItem.SaleSoftCurrencyPrice;
				}
				return string.Format(Localization.Get("UI_ConfirmPurchase_Description"), itemSoftCurrencyPrice, Localization.Get("Global_SoftCurrency"));				
			}
			if (CatalogManager.Instance.CurrentCurrencyType == StoreItem.CurrencyType.HardCurrency) {
				// Check if item is on sale
				float itemHardCurrencyPrice = _currentStoreItem.HardCurrencyPrice;
				if (_currentStoreItem.IsOnSale()) {
					itemHardCurrencyPrice = _currentStoreItem.SaleHardCurrencyPrice;
				}
				return string.Format(Localization.Get("UI_ConfirmPurchase_Description"), itemHardCurrencyPrice, Localization.Get("Global_HardCurrency"));
			}
		}

		// Reached with no current item, or with a currency type other than soft or hard. In that
		// case the popup ends itself and shows empty text.
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		
		return string.Empty;
	}
	
	protected override string GetTitle()
	{
		return Localization.Get("UI_ConfirmPurchase_Title");
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		CatalogManager.Instance.PurchaseItem(_currentStoreItem, CatalogManager.Instance.CurrentCurrencyType, "store", false);
		// Listeners fire after the purchase call and before the inventory is saved and the popup
		// closed.
		if (_OnPurchaseItem != null) {
			_OnPurchaseItem();
		}
		ClosePopup();
	}
	
	protected override void OnNoPressed(object sender, EventArgs e)
	{
		ClosePopup();
	}
	
	private void ClosePopup() {
		InventoryManager.Instance.WriteToFile();
		CatalogManager.Instance.ResetCurrentStoreItem();
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
