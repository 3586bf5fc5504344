/*
 * Drives the compete screen: invite friends and leaderboard open their screens in the main group,
 * and back (button or Android key) returns to the main menu.
 */
using System;
using UnityEngine;

public class CompeteMenuComponent : BaseMenuComponent<CompeteMenu>
{
    public CompeteMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        // The Android back key shares OnBackPressed with the on-screen back button, so both lead
        // to the main menu.
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.InviteFriendsPressed += OnInviteFriendsPressed;
        _menu.LeaderboardPressed += OnLeaderboardPressed;
        _menu.BackPressed += OnBackPressed;
    }

    /// <summary>
    /// Each subscription made in BindButtons is removed here with the same handler, including the
    /// Android back registration; a handler left subscribed would stay attached to the menu's
    /// events.
    /// </summary>
    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.InviteFriendsPressed -= OnInviteFriendsPressed;
        _menu.LeaderboardPressed -= OnLeaderboardPressed;
        _menu.BackPressed -= OnBackPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CompeteMenu;
    }

    /// <summary>
    /// Both screen buttons only request a main-group transition, passing the target context id.
    /// </summary>
    private void OnInviteFriendsPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.InviteFriends);
    }

    private void OnLeaderboardPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Leaderboard);
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
    }
}
