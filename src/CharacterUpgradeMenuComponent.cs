/*
 * Shows the character upgrade menu as a store-group screen (opened from character select's level
 * up button). The menu fills itself on enable; close and the Android back key end the store
 * context, which returns focus to the screen below.
 */
using System;
using UnityEngine;

public class CharacterUpgradeMenuComponent : BaseMenuComponent<CharacterUpgradeMenu>
{
    public CharacterUpgradeMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnClosePressed);
        _menu.ClosePressed += OnClosePressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnClosePressed);
        _menu.ClosePressed -= OnClosePressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CharacterUpgradeMenu;
    }

    private void OnClosePressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreContextEnd();
    }
}
