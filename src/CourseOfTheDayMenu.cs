/*
 * Backs the course-of-the-day screen: it switches two groups of objects depending on whether
 * today's course was played, and forwards button presses as events, logging an analytics button
 * event first for every button except Back.
 */
using UnityEngine;
using System;

public class CourseOfTheDayMenu : MonoBehaviour
{
	#region Event Handlers
	
	public event EventHandler BackPressed;
	public event EventHandler PlayPressed;
	public event EventHandler CharacterPressed;
	public event EventHandler YesterdayPressed;
	
	#endregion
	
	public GameObject[] ObjectsToHideWhenNotPlayed;
	public GameObject[] ObjectsToHideWhenPlayed;
	public GameObject[] Buttons;
	public StarRanking[] StarsRanking;
	public UILabel LblScreenTitle;
	public UILabel LblCharacterName;
	public UILabel LblRetry;
	public UILabel LblGrandPrize;
	public RankingUI Rankings;
	public GameObject BtnYesterdaysResult;
	public UISprite AvatarSprite;
	
	public GameObject ConnectedPart;
	public GameObject NotConnectedPart;
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnPlayPressed(object sender)
	{
		// Analytics is sent before the event, so the press is recorded even if the handler throws.
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MenuCotD_Play);
		PlayPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnCharacterPressed(object sender)
	{
		// This press logs the main-menu course-of-the-day button event, the same one as Yesterday.
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		CharacterPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnYesterdayPressed(object sender)
	{
		AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);
		YesterdayPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void HideObjects(bool hasPlayed)
	{
		// Objects in ObjectsToHideWhenNotPlayed show only after playing, and
		// ObjectsToHideWhenPlayed show only before.
		SetActive(ObjectsToHideWhenNotPlayed, hasPlayed);
		SetActive(ObjectsToHideWhenPlayed, !hasPlayed);
	}
	
	private void SetActive(GameObject[] objects, bool active)
	{
		// Every array entry must be set; a null entry throws here.
		foreach (GameObject go in objects)
		{
			go.SetActive(active);
		}
	}
}
