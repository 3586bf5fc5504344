/*
 * Shows the first-prize popup for the Course Of The Day. On OK it rewrites the last played record
 * with its second argument set to true, grants the first-contestant reward, plays the collect
 * sound and then closes.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the CourseOfTheDayFirstPrizePopup view. This popup is shown when the user beats the best time on the Course Of The Day.
/// </summary>
public class CourseOfTheDayFirstPrizePopupContext : BaseMainMenuPopupContext
{
	public CourseOfTheDayFirstPrizePopupContext(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		var lastCourseOfTheDayPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
		// With no saved record nothing is granted and the popup simply closes.
		if(lastCourseOfTheDayPlayed != null) {
			
			// Rebuilds the record from its stored end ticks, read as UTC, and keeps its own
			// FirstContestant, CountPlayed and Completed values; only the second argument changes,
			// to true.
			GameProgressManager.Instance.SetLastCourseOfTheDayPlayed(
				new DateTime(lastCourseOfTheDayPlayed.EndTicks, DateTimeKind.Utc),
				true, 
				lastCourseOfTheDayPlayed.FirstContestant, 
				lastCourseOfTheDayPlayed.CountPlayed, 
				lastCourseOfTheDayPlayed.Completed);
			RewardsManager.Instance.AddReward(CourseOfTheDayManager.Instance.FirstContestantReward);
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Gameplay_Collect_Ring", null);
		}

		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}

	protected override string GetDescription() {
		int coins = CourseOfTheDayManager.Instance.FirstContestantReward.Coins;
		coins = InventoryManager.Instance.GetHasCoinsDoubler() ? coins * 2 : coins;
		return string.Format(Localization.Get("UI_CourseOfTheDayMenu_FirstPrizePopup_Text"), coins);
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
