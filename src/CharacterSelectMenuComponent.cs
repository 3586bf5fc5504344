/*
 * Drives the character select screen. Enter and every regained focus rebuild the carousel and the
 * selected character's details (a purchase or upgrade may have changed them), and binding starts
 * the character select tutorial. Continue keeps the shown character and costume as the player's
 * choice and goes on to the episode map; back drops the choice by restoring the saved one and
 * returns to the previous main screen. Level up opens the upgrade menu, and buy character buys the
 * shown character at once (or opens the not-enough-money popup), as the character select tutorial
 * expects: it tops the hard currency up to the price, highlights buy, and then shows its own popup
 * and highlights Continue, with no confirmation step between.
 */
using GameFlowSystem;
using System;
using UnityEngine;

public class CharacterSelectMenuComponent : BaseMenuComponent<CharacterSelectMenu>
{
    public CharacterSelectMenuComponent() : base(new ContextComponent.ActionTaskCount(0, 0, 2, 1, 1, 1), ContextRunScope.eRunWhenActive) {}

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0: return base.Enter(aActionTaskUid);
            case 1:
                _menu.SetupUI();
                return Domain.DoneTaskHandle;
            default: throw new InvalidOperationException("Invalid action task uid");
        }
    }

    /// <summary>
    /// The 3D preview is removed with the screen.
    /// </summary>
    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        _menu.DestroyAvatar();
        return base.Leave(aActionTaskUid);
    }

    protected override TaskHandle Focus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.SetupUI();
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Unfocus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.ContinuePressed += OnContinuePressed;
        _menu.BackPressed += OnBackPressed;
        _menu.LevelUpPressed += OnLevelUpPressed;
        _menu.BuyCharacterPressed += OnBuyCharacterPressed;

        TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupCharacterSelect, true);
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.ContinuePressed -= OnContinuePressed;
        _menu.BackPressed -= OnBackPressed;
        _menu.LevelUpPressed -= OnLevelUpPressed;
        _menu.BuyCharacterPressed -= OnBuyCharacterPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CharacterSelectMenu;
    }

    /// <summary>
    /// Saves the shown character and costume as the selection, which SelectDefaultAvatar reads
    /// back; the menu only shows Continue when both are unlocked.
    /// </summary>
    private void OnContinuePressed(object sender, EventArgs e)
    {
        UserPreferencesManager.Instance.SelectedAvatar = GameManager.Instance.SelectedAvatar.ReferenceName;
        UserPreferencesManager.Instance.SelectedCostume = GameManager.Instance.SelectedCostume.Index;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.EpisodeSelectMenu);
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        if (TutorialManager.Instance.InputBlock)
            return;
        GameManager.Instance.SelectDefaultAvatar();
        UnityService<GameFlowService>.Instance.RequestBackTransition(GameContextSystem.ContextGroupUid.Main);
    }

    private void OnLevelUpPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.CharacterUpgradeMenu);
    }

    private void OnBuyCharacterPressed(object sender, EventArgs e)
    {
        StoreItem item = CatalogManager.Instance.GetInGameMoneyItem(GameManager.Instance.SelectedAvatar.StoreId);
        if (item == null)
            return;

        CatalogManager.Instance.PurchaseItem(item, StoreItem.CurrencyType.HardCurrency, "buy_character", true);
        _menu.SetupUI();
    }
}
