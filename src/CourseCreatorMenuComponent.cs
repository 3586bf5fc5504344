/*
 * Drives the course creator screen: a course slot opens that course's menu and back (button or
 * Android key) returns to the main menu. There is no source of friends' courses, so
 * play-a-friend's-level only reports a missing social connection.
 */
using System;
using UnityEngine;

public class CourseCreatorMenuComponent : BaseMenuComponent<CourseCreatorMenu>
{
    public CourseCreatorMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.PlayFriendsLevelPressed += OnPlayFriendsLevelPressed;
        _menu.CoursePressed += OnCoursePressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.PlayFriendsLevelPressed -= OnPlayFriendsLevelPressed;
        _menu.CoursePressed -= OnCoursePressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CourseCreatorMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
    }

    private void OnPlayFriendsLevelPressed(object sender, EventArgs e)
    {
        if (!GameManager.IsConnectedToSocial)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
    }

    private void OnCoursePressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseMenu);
    }
}
