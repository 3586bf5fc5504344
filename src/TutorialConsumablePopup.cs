/*
 * Relays the tutorial popup's Next button and three boost button presses to listeners as events.
 * Each event is raised with a null sender and empty arguments.
 */
using UnityEngine;

public class TutorialConsumablePopup : MonoBehaviour
{
	public UIButton BtnNext;
	public UILabel LblBoost1;
	public UILabel LblBoost2;
	public UILabel LblBoost3;

	public event System.EventHandler NextPressed;
	public event System.EventHandler Boost1Pressed;
	public event System.EventHandler Boost2Pressed;
	public event System.EventHandler Boost3Pressed;

	/// <summary>
	/// Each On method only raises its matching event, so a listener must be subscribed before the
	/// button can be pressed.
	/// </summary>
	public void OnNextPressed()
	{
		NextPressed(null, System.EventArgs.Empty);
	}

	public void OnBoost1Pressed()
	{
		Boost1Pressed(null, System.EventArgs.Empty);
	}

	public void OnBoost2Pressed()
	{
		Boost2Pressed(null, System.EventArgs.Empty);
	}

	public void OnBoost3Pressed()
	{
		Boost3Pressed(null, System.EventArgs.Empty);
	}
}
