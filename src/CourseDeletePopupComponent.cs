/*
 * Drives the course delete popup of the course menu. There is no course storage, so
 * Yes ends the popup and returns to the course creator (the course is gone); No (or the Android
 * back key) only ends the popup.
 */
using System;

public class CourseDeletePopupComponent : BaseMenuComponent<CourseDeletePopup>
{
	public CourseDeletePopupComponent()
	{
	}

	protected override void BindButtons()
	{
		AndroidBack.Instance.Register(OnNoPressed);
		_menu.YesPressed += OnYesPressed;
		_menu.NoPressed += OnNoPressed;
	}

	protected override void UnbindButtons()
	{
		AndroidBack.Instance.Unregister(OnNoPressed);
		_menu.YesPressed -= OnYesPressed;
		_menu.NoPressed -= OnNoPressed;
	}

	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return MenuManager.Instance.CourseDeletePopup;
	}

	private void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseCreatorMenu);
	}

	private void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
