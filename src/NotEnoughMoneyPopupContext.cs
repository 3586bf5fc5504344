/*
 * Tells the player how much currency is missing for the catalog's current store item. On Yes it
 * sends them to the store page for that currency; on No it just closes. Both buttons clear the
 * current store item, end the popup group and, if a camera manager exists, tell it the popup is
 * gone.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the NotEnoughMoney view. This popup is shown when the player does not have enough in-game currency to buy an item.
/// </summary>
public class NotEnoughMoneyPopupContext : BaseMainMenuPopupContext
{
	public NotEnoughMoneyPopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override string GetDescription()
	{
		StoreItem currentStoreItem = CatalogManager.Instance.CurrentStoreItem;
		
		// Soft currency gets its own branch, and every other currency type is treated as hard
		// currency. With no current item the text is empty.
		if (currentStoreItem != null) {
			if (CatalogManager.Instance.CurrentCurrencyType == StoreItem.CurrencyType.SoftCurrency) {
				// Check if item is on sale
				float itemSoftCurrencyPrice = currentStoreItem.SoftCurrencyPrice;
				if (currentStoreItem.IsOnSale()) {
					itemSoftCurrencyPrice = currentStoreItem.SaleSoftCurrencyPrice;
				}
				// The missing amount is the price (the sale price when on sale) minus the total
				// held: a price of 500 with 320 held shows 180.
				var missingSoftCurrency = itemSoftCurrencyPrice - InventoryManager.Instance.GetTotalSoftCurrency();
				return string.Format(Localization.Get("UI_NotEnoughMoney_Text"), missingSoftCurrency, Localization.Get("Global_SoftCurrency"));
			} else {
				// Check if item is on sale
				float itemHardCurrencyPrice = currentStoreItem.HardCurrencyPrice;
				if (currentStoreItem.IsOnSale()) {
					itemHardCurrencyPrice = currentStoreItem.SaleHardCurrencyPrice;
				}
				var missingHardCurrency = itemHardCurrencyPrice - InventoryManager.Instance.GetTotalHardCurrency();
				return string.Format(Localization.Get("UI_NotEnoughMoney_Text"), missingHardCurrency, Localization.Get("Global_HardCurrency"));
			}
		}
		return string.Empty;
	}
	
	protected override string GetTitle()
	{
		// Same split as the description: anything other than soft currency is titled as hard
		// currency.
		if (CatalogManager.Instance.CurrentCurrencyType == StoreItem.CurrencyType.SoftCurrency) {
			return string.Format(Localization.Get("UI_NotEnoughMoney_Title"), Localization.Get("Global_SoftCurrency"));
		} else {
			return string.Format(Localization.Get("UI_NotEnoughMoney_Title"), Localization.Get("Global_HardCurrency"));
		}
	}
	
	protected override void OnYesPressed(object sender, EventArgs e)
	{
		CatalogManager.Instance.ResetCurrentStoreItem();
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);

		// Fork to appropriate store view
		if (CatalogManager.Instance.CurrentCurrencyType == StoreItem.CurrencyType.SoftCurrency) {
			UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuySoftCurrency);
		} else {
			UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuyHardCurrency);
		}
        if (CameraManager.Instance != null) {
            CameraManager.Instance.OnPopup(false);
        }
    }
	
	protected override void OnNoPressed(object sender, EventArgs e)
	{
		CatalogManager.Instance.ResetCurrentStoreItem();
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
        if (CameraManager.Instance != null) {
            CameraManager.Instance.OnPopup(false);
        }
    }
}
