/*
 * Asks the player to confirm quitting: Yes quits the application and No ends the popup group.
 */
using System;

/// <summary>
/// Context for the QuitGame view.
/// </summary>
public class QuitGamePopupContext : BaseMainMenuPopupContext
{
	public QuitGamePopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override string GetTitle()
	{
		return Localization.Get("UI_QuitPopup_Title");
	}

	protected override string GetDescription()
	{
		return Localization.Get("UI_QuitPopup_Description");
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		// Application.Quit is ignored while running in the Unity editor. There the popup stays
		// open, since no context end is requested.
		UnityEngine.Application.Quit();
	}

	protected override void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
