/*
 * Forwards the course-of-the-day results screen's buttons as events, logging the main-menu
 * course-of-the-day analytics event before every one except Back.
 */
using UnityEngine;
using System;

public class CourseOfTheDayResultMenu : MonoBehaviour
{
	#region Event Handlers
	
	public event EventHandler BackPressed;
	public event EventHandler ContinuePressed;
	public event EventHandler TodaysPressed;
	public event EventHandler FriendsTabPressed;
	public event EventHandler WorldTabPressed;
	
	#endregion

	public Texture2D DefaultWinnerPicture;
	public UITexture WinnerPicture;
	public UILabel WinnerName;
	public GameObject FriendsStanding;
	public GameObject WorldCourseStanding;
	public StarRanking[] WorldStarsRanking;
	public PlayerLevelSelectEntry[] FriendsRank;	
	public RankingUI Rankings;
	public UILabel GrandPrizeLabel;
	
	public GameObject ConnectedPart;
	public GameObject NotConnectedPart;

	public void OnContinuePressed(object sender)
	{
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		// Analytics is sent before invoking, so the press is recorded even if the handler throws
		// or none is subscribed.
		ContinuePressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnBackPressed(object sender)
	{
		// Back raises its event without analytics.
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnTodaysPressed(object sender)
	{
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		TodaysPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnFriendsTabPressed(object sender)
	{
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		FriendsTabPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnWorldTabPressed(object sender)
	{
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		WorldTabPressed.Invoke(sender, EventArgs.Empty);
	}
}
