/*
 * Drives the legal text screen, opened from the information popup. Back (button or Android key)
 * sets FromLegal and returns to the main menu, whose binding then reopens the information popup.
 */
using System;
using UnityEngine;

public class LegalMenuComponent : BaseMenuComponent<LegalMenu>
{
    /// <summary>
    /// One-shot flag read and cleared by MainMenuComponent.BindButtons.
    /// </summary>
    public static bool FromLegal = false;

    public LegalMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.LegalMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        FromLegal = true;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
    }
}
