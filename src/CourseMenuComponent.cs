/*
 * Drives the menu of one created course. Edit starts the creation steps (theme, then layout, then
 * the editor), play tries the course in gameplay until its end or a quit, delete asks for
 * confirmation and back (button or Android key) returns to the course creator. There is no
 * sharing service, so share only reports a missing social connection.
 */
using System;
using UnityEngine;

public class CourseMenuComponent : BaseMenuComponent<CourseMenu>
{
    public CourseMenuComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.PlayPressed += OnPlayPressed;
        _menu.EditPressed += OnEditPressed;
        _menu.SharePressed += OnSharePressed;
        _menu.BackPressed += OnBackPressed;
        _menu.DeletePressed += OnDeletePressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.PlayPressed -= OnPlayPressed;
        _menu.EditPressed -= OnEditPressed;
        _menu.SharePressed -= OnSharePressed;
        _menu.BackPressed -= OnBackPressed;
        _menu.DeletePressed -= OnDeletePressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CourseMenu;
    }

    /// <summary>
    /// Tries the course being created: gameplay in CourseEditorTry mode on the course laid out from
    /// the theme and length chosen in the editor.
    /// </summary>
    public static void TryCreatedCourse()
    {
        GameManager.Instance.CurrentMode = GameManager.GameMode.CourseEditorTry;
        GameManager.Instance.CourseInProgress = true;
        CourseGeneratorManager.Instance.GenerateCreatedCourse();
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
    }

    /// <summary>
    /// Ends a try, at the course's end or on quit: the course menu comes back, and the campaign
    /// map picks its course afresh.
    /// </summary>
    public static void EndTry()
    {
        CourseGeneratorManager.Instance.CurrentCourseData = null;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseMenu);
    }

    private void OnPlayPressed(object sender, EventArgs e)
    {
        TryCreatedCourse();
    }

    private void OnEditPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseThemeSelect);
    }

    private void OnSharePressed(object sender, EventArgs e)
    {
        if (!GameManager.IsConnectedToSocial)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseCreatorMenu);
    }

    private void OnDeletePressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseDelete);
    }
}
