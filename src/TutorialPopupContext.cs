/*
 * Shows a tutorial popup whose texts come from the tutorial manager. OK ends the popup group and
 * then tells the manager the popup closed.
 */
using System;
using UnityEngine;

public class TutorialPopupContext : BaseMainMenuPopupContext
{
	public TutorialPopupContext(GameFlowSystem.Domain domain)
	: base(domain, true)
	{
	}

	protected override string GetTitle() {
		// Variation 0 shows the tutorial title as the title, with no No label. Any other variation
		// drops the title and puts that text on the No button instead.
		return TutorialManager.Instance.GetTutorialPopupVariation() == 0 ? TutorialManager.Instance.GetTutorialPopupTitle() : null;
	}

	protected override string GetDescription() {
		return TutorialManager.Instance.GetTutorialPopupDescription();
	}

	protected override string GetNoBtn() {
		return TutorialManager.Instance.GetTutorialPopupVariation() == 0 ? null : TutorialManager.Instance.GetTutorialPopupTitle();
	}

	protected override string GetYesBtn() {
		return Localization.Get("Global_OK");
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		TutorialManager.Instance.CloseTutorialPopup();
	}
}
