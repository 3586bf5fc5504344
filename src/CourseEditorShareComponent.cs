/*
 * Drives the course editor share popup, found through CourseEditorPopupsManager. The first commit
 * holds no sharing service, so Yes and No (or the Android back key) only end the popup group.
 */
using System;

public class CourseEditorShareComponent : BaseMenuComponent<CourseEditorPopup>
{
	public CourseEditorShareComponent()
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
		return CourseEditorPopupsManager.Instance.SharePopup;
	}

	private void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}

	private void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
