/*
 * Drives the course theme choice. A theme button's ThemeButtonComponent gives the theme, which is
 * kept on CourseGeneratorManager for the course being created, and the layout choice follows; back
 * (button or Android key) returns to the course menu.
 */
using System;
using UnityEngine;

public class CourseThemeSelectComponent : BaseMenuComponent<CourseThemeSelectMenu>
{
    public CourseThemeSelectComponent()
    {
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);
        _menu.BackPressed += OnBackPressed;
        _menu.ThemePressed += OnThemePressed;
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        _menu.BackPressed -= OnBackPressed;
        _menu.ThemePressed -= OnThemePressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CourseThemeSelectMenu;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseMenu);
    }

    /// <summary>
    /// The sender is the pressed theme button; a sender without ThemeButtonComponent is ignored.
    /// </summary>
    private void OnThemePressed(object sender, EventArgs e)
    {
        GameObject button = sender as GameObject;
        if (button == null && sender is Component)
            button = ((Component)sender).gameObject;
        ThemeButtonComponent theme = button != null ? button.GetComponent<ThemeButtonComponent>() : null;
        if (theme == null)
            return;

        CourseGeneratorManager.Instance.SelectedTheme = theme.Theme;
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseLayoutSelect);
    }
}
