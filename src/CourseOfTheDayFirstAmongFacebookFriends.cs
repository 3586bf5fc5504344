/*
 * Shows the Course Of The Day prize popup, with text chosen by how many Facebook friends the
 * player placed among. On either button it fires static leave listeners, grants the prize and ends
 * the popup. The reward is computed once in the constructor from the static NumberOfFriends, so
 * callers must set that count before the context is built.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the CourseOfTheDayFirstAmongFacebookFriends view. This popup is shown when the user completes the Course Of The Day.
/// </summary>
public class CourseOfTheDayFirstAmongFacebookFriends : BaseMainMenuPopupContext
{
    public delegate void OnLeaving();
    private static OnLeaving _onLeaving = null;
    public static int NumberOfFriends;
    private Reward _reward;
	
	public CourseOfTheDayFirstAmongFacebookFriends(GameFlowSystem.Domain domain)
	: base(domain, false)
	{
		_reward = CourseOfTheDayManager.Instance.GetTotalCourseOfTheDayReward(NumberOfFriends);
	}

	public static void AddOnLeavingListener(OnLeaving callback) {
		_onLeaving += callback;
	}

	public static void RemoveOnLeavingListener(OnLeaving callback) {
		_onLeaving -= callback;
	}

	protected override void OnYesPressed(object sender, EventArgs e)
	{
		Close();
	}

	protected override void OnNoPressed(object sender, EventArgs e)
	{
		Close();
	}

	private void Close()
	{
		// Order: listeners run first, then the reward is granted, then the popup group is asked to
		// end.
		if (_onLeaving != null) {
			_onLeaving();
		}
		RewardsManager.Instance.AddReward(_reward);
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
	}

    protected override string GetDescription()
    {
        int coins = _reward.Coins;
        // The coins doubler doubles only the shown amount here, so a 50-coin reward reads 100.
        // With zero friends the lonely-prize text is used instead, without a friend count.
        coins = InventoryManager.Instance.GetHasCoinsDoubler() ? coins * 2 : coins;
        return NumberOfFriends > 0 ? string.Format(Localization.Get("UI_CourseOfTheDayMenu_FirstPrizeAmongFriendsPopup_Text"), NumberOfFriends, coins) : 
            string.Format(Localization.Get("UI_CourseOfTheDayMenu_Lonely_Prize_Popup_Text"), coins);
    }
    
    protected override string GetTitle()
    {
        return Localization.Get("UI_CourseOfTheDayMenu_FirstPrizeAmongFriendsPopup_Title");
    }

    protected override string GetYesBtn()
    {
        return Localization.Get("Global_OK");
    }

    protected override string GetNoBtn()
    {
        return null;
    }

    protected override string GetAlternateBtn()
    {
        return null;
    }
}
