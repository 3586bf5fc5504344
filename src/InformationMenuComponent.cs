/*
 * Drives the information popup. Back (button or Android key) closes it. Replay tutorial clears
 * every completed tutorial step, so the tutorials run again, and closes the popup. The link button
 * opens the address held by its UrlButtonComponent; the platform button signs in to the game
 * platform and trophies shows its achievements screen. Legal closes the popup and opens the legal
 * text screen, which reopens this popup when it is left.
 */
using System;
using UnityEngine;

public class InformationMenuComponent : BaseMenuComponent<InformationMenu>
{
    public InformationMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.ReplayTutorialPressed += OnReplayTutorialPressed;
        _menu.UrlPressed += OnUrlPressed;
        _menu.SocialPlatformPressed += OnSocialPlatformPressed;
        _menu.TrophiesPressed += OnTrophiesPressed;
        _menu.LegalPressed += OnLegalPressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.ReplayTutorialPressed -= OnReplayTutorialPressed;
        _menu.UrlPressed -= OnUrlPressed;
        _menu.SocialPlatformPressed -= OnSocialPlatformPressed;
        _menu.TrophiesPressed -= OnTrophiesPressed;
        _menu.LegalPressed -= OnLegalPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.InformationMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

    /// <summary>
    /// SetAllTutorial(false) clears and saves the menu tutorials; the in-course hints are kept in
    /// PlayerPrefs and are cleared by resetting the level group.
    /// </summary>
    private void OnReplayTutorialPressed(object sender, EventArgs e)
    {
        TutorialManager.Instance.SetAllTutorial(false);
        TutorialManager.Instance.ResetSingleGroup(TutorialManager.TutorialGroupIDs.GroupTutoritalteVel);
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

    /// <summary>
    /// The sender is the pressed button, which carries the link's UrlButtonComponent.
    /// </summary>
    private void OnUrlPressed(object sender, EventArgs e)
    {
        GameObject button = sender as GameObject;
        if (button == null && sender is Component)
            button = ((Component)sender).gameObject;
        UrlButtonComponent url = button != null ? button.GetComponent<UrlButtonComponent>() : null;
        if (url != null && !string.IsNullOrEmpty(url.Url))
            Application.OpenURL(url.Url);
    }

    private void OnSocialPlatformPressed(object sender, EventArgs e)
    {
        if (!GamePlatformServicesManager.Instance.IsLogged)
            GamePlatformServicesManager.Instance.AuthenticatePlayer();
    }

    private void OnTrophiesPressed(object sender, EventArgs e)
    {
        GamePlatformServicesManager.Instance.ShowAchievementsScreen();
    }

    private void OnLegalPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.LegalTextMenu);
    }
}
