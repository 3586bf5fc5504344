/*
 * Tells the player the first-contestant prize amount for the Course Of The Day and ends the popup
 * on either button, granting nothing itself.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the CourseOfTheDayFirstContestantPopup view. This popup is shown for players who didn't beat the best time on the Course Of The Day.
/// </summary>
public class CourseOfTheDayFirstContestantPopupContext : BaseMainMenuPopupContext
{
	public CourseOfTheDayFirstContestantPopupContext(GameFlowSystem.Domain domain)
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

	protected override string GetDescription() {
		int coins = CourseOfTheDayManager.Instance.FirstContestantReward.Coins;
		// With the coins doubler owned, the shown figure is doubled, so a 25-coin reward displays
		// as 50; the reward object itself is not changed.
		coins = InventoryManager.Instance.GetHasCoinsDoubler() ? coins * 2 : coins;
		return string.Format(Localization.Get("UI_CourseOfTheDayMenu_FirstContestantPopup_Text"), coins);
	}

	protected override string GetYesBtn() {
		return Localization.Get("Global_OK");
	}

	protected override string GetNoBtn() {
		return null;
	}
	
	protected override string GetAlternateBtn() {
		return null;
	}
}
