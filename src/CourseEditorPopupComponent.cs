/*
 * Drives a course editor confirmation popup (quit, ready, save, share), found through
 * CourseEditorPopupsManager: Yes ends the popup group and then does what the popup confirms
 * (OnYes); No or the Android back key only ends it.
 */
using System;

public abstract class CourseEditorPopupComponent : BaseMenuComponent<CourseEditorPopup>
{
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

	/// <summary>
	/// What Yes confirms, once the popup group has been asked to end; nothing by default.
	/// </summary>
	protected virtual void OnYes()
	{
	}

	private void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		OnYes();
	}

	private void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
