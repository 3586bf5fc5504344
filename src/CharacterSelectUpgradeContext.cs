/*
 * Popup that offers a character level upgrade for hard currency. GetDescription looks up the
 * upgrade item and caches it only when the selected avatar has skill attributes. Both buttons save
 * the inventory and close the popup; Yes first buys the cached item if there is one.
 */
using System;
using UnityEngine;
using static GameContextSystem;
using GameFlowSystem;

public class CharacterSelectUpgradeContext : BaseMainMenuPopupContext
{
    private StoreItem _characterUpgradeItem;

    public CharacterSelectUpgradeContext(Domain domain) : base(domain)
    {
    }

    protected override void OnYesPressed( object sender, EventArgs e)
    {
        if (_characterUpgradeItem != null)
        {
            CatalogManager.Instance.PurchaseItem(_characterUpgradeItem, StoreItem.CurrencyType.HardCurrency, "buy_character_upgrade", false);
        }
        
        InventoryManager.Instance.WriteToFile();
        UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.Popup);
    }

    protected override void OnNoPressed( object sender, EventArgs e)
    {
        InventoryManager.Instance.WriteToFile();
            UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.Popup);
    }

	protected override string GetDescription()
	{
		// Needs a selected avatar; a null skills result leaves no description and no item to buy.
		SkillSetManager.SkillAttributes skills = SkillSetManager.Instance.GetSkillsAttributes(GameManager.Instance.SelectedAvatar.ReferenceName);
		if(skills != null)
		{
            _characterUpgradeItem = CatalogManager.Instance.GetInGameMoneyItem("character.level.upgrade.1");

            if(_characterUpgradeItem != null)
            {
                // Shows the regular hard-currency price only; no sale price is checked here.
                return string.Format(Localization.Get("UI_CharacterSelectMenu_UpgradeText"), _characterUpgradeItem.HardCurrencyPrice.ToString());
            }
                
		}

        return null;
	}

}
