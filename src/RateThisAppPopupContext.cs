/*
 * Rate-this-app popup, built by the popup group for its RateThisApp uid. There is no text, store
 * link or trigger for it, so it shows the base popup's Yes/No buttons, and both only end the popup
 * group.
 */
using System;

/// <summary>
/// Context for the RateThisApp view.
/// </summary>
public class RateThisAppPopupContext : BaseMainMenuPopupContext
{
	public RateThisAppPopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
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
