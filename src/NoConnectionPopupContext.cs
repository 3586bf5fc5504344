/*
 * Tells the player that an internet connection is needed and missing, then ends the popup group on
 * Yes or No.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the {NoConnectionPopup} view. This popup is show when the game needs an internet connection but there is none.
/// </summary>
public class NoConnectionPopupContext : BaseMainMenuPopupContext
{
	public NoConnectionPopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override string GetTitle()
	{
		return Localization.Get("UI_No_Connection_Title");
	}

	protected override string GetDescription()
	{
		return Localization.Get("UI_No_Connection_Description");
	}

	protected override string GetYesBtn()
	{
		// A literal OK, not looked up through Localization like the title and description.
		return "OK";
	}
	
	/// <summary>
	/// The No and alternate labels are null, leaving OK as the only label given.
	/// </summary>
	protected override string GetNoBtn()
	{
		return null;
	}

	protected override string GetAlternateBtn()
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
