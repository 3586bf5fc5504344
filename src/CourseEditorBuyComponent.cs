/*
 * Drives the course editor buy popup, found through CourseEditorPopupsManager; Yes and No both
 * only end the popup group.
 */
using System;

public class CourseEditorBuyComponent : BaseMenuComponent<CourseEditorBuyPopup>
{
	public CourseEditorBuyComponent()
	{
	}

	protected override void BindButtons()
	{
		_menu.YesPressed += OnYesPressed;
		_menu.NoPressed += OnNoPressed;
	}

	/// <summary>
	/// Removes exactly the handlers BindButtons adds, since the base class binds on every enter and
	/// unbinds on every leave.
	/// </summary>
	protected override void UnbindButtons()
	{
		_menu.YesPressed -= OnYesPressed;
		_menu.NoPressed -= OnNoPressed;
	}

	protected override UnityEngine.GameObject GetWrapperObject()
	{
		return CourseEditorPopupsManager.Instance.BuyPopup;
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
