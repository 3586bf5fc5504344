/*
 * Popup that offers to buy the selected costume for hard currency. GetDescription looks up the
 * store item and caches it, so OnYesPressed relies on the description having been fetched first.
 * Yes closes the popup and then buys the item; No saves the inventory and closes.
 */
using System;
using UnityEngine;
using static GameContextSystem;
using GameFlowSystem;

public class CharacterSelectBuyCostumeContext : BaseMainMenuPopupContext
{
    private StoreItem _costumeItem;

    public CharacterSelectBuyCostumeContext(Domain domain) 
    : base(domain)
    {
	}

	protected override string GetDescription()
	{
        CostumeData costume = GameManager.Instance.SelectedCostume;

        if(costume != null)
        {
            _costumeItem = CatalogManager.Instance.GetInGameMoneyItem(costume.StoreId);
            // Shows the sale price while the item is on sale and the regular hard-currency price
            // otherwise.
            if(_costumeItem.IsOnSale())
            {
                return string.Format( Localization.Get("UI_CharacterSelectMenu_BuyCostumeText"), _costumeItem.SaleHardCurrencyPrice);
            }
            else
            {
                return string.Format( Localization.Get("UI_CharacterSelectMenu_BuyCostumeText"), _costumeItem.HardCurrencyPrice);
            }
        }
        else
        {
            // With no selected costume, the popup asks to close itself and shows an empty text.
            UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.Popup);
            return string.Empty;
        }
    }

    protected override void OnYesPressed( object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.Popup);
        // _costumeItem is set only by GetDescription, so until a costume has been found, Yes only
        // closes the popup.
        if (_costumeItem != null)
        {
            CatalogManager.Instance.PurchaseItem(_costumeItem, StoreItem.CurrencyType.HardCurrency, "buy_character", false);
        }
    }

    protected override void OnNoPressed( object sender, EventArgs e)
    {
            InventoryManager.Instance.WriteToFile();
            UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.Popup);
	}
}
