/*
 * Drives the course editor quit popup, found through CourseEditorPopupsManager. Yes ends the popup
 * and leaves the editor for the course menu; No (or the Android back key) only ends the popup.
 */
using System;

public class CourseEditorQuitComponent : BaseMenuComponent<CourseEditorPopup>
{
	public CourseEditorQuitComponent()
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
		return CourseEditorPopupsManager.Instance.QuitPopup;
	}

	private void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseMenu);
	}

	private void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
