/*
 * Drives the course length choice. A layout button's LayoutButtonComponent gives the length, which
 * is kept on CourseGeneratorManager, and the course editor opens in editor mode; back (button or
 * Android key) returns to the theme choice.
 */
using System;
using UnityEngine;

public class CourseLayoutSelectComponent : BaseMenuComponent<CourseLayoutSelectMenu>
{
    public CourseLayoutSelectComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.LayoutPressed += OnLayoutPressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.LayoutPressed -= OnLayoutPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CourseLayoutSelectMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseThemeSelect);
    }

    /// <summary>
    /// The sender is the pressed layout button; a sender without LayoutButtonComponent is ignored.
    /// </summary>
    private void OnLayoutPressed(object sender, EventArgs e)
    {
        GameObject button = sender as GameObject;
        if (button == null && sender is Component)
            button = ((Component)sender).gameObject;
        LayoutButtonComponent layout = button != null ? button.GetComponent<LayoutButtonComponent>() : null;
        if (layout == null)
            return;

        CourseGeneratorManager.Instance.SelectedLength = layout.CourseLength;
        GameManager.Instance.CurrentMode = GameManager.GameMode.CourseEditor;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseEditor);
    }
}
