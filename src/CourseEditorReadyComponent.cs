/*
 * Drives the course editor ready popup, found through CourseEditorPopupsManager. Yes ends the popup
 * and tries the course in gameplay (CourseEditorTry mode); No (or the Android back key) only ends
 * the popup.
 */
using System;

public class CourseEditorReadyComponent : BaseMenuComponent<CourseEditorPopup>
{
	public CourseEditorReadyComponent()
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
		return CourseEditorPopupsManager.Instance.ReadyPopup;
	}

	private void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		GameManager.Instance.CurrentMode = GameManager.GameMode.CourseEditorTry;
		GameManager.Instance.CourseInProgress = true;
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
	}

	private void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
