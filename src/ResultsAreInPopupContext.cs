/*
 * Shows a fixed localized notice that the day's results are in, and ends the popup group whichever
 * of Yes or No is pressed.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the ResultsAreInPopup view. This menu should give information that the day is over and so the leaderboards are over too.
/// </summary>
public class ResultsAreInPopupContext : BaseMainMenuPopupContext
{
	public ResultsAreInPopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override string GetTitle()
	{
		return Localization.Get("UI_Results_Are_In_Title");
	}

	protected override string GetDescription()
	{
		return Localization.Get("UI_Results_Are_In_Description");
	}

	/// <summary>
	/// Both the Yes and No labels come back null; only the alternate label is left to the base
	/// class.
	/// </summary>
	protected override string GetYesBtn()
	{
		return null;
	}
	
	protected override string GetNoBtn()
	{
		return null;
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
	
	protected override void OnNoPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}
}
