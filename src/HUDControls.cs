/*
 * Positions the on-screen jump and slide buttons and the course-of-the-day timer for the player's
 * handedness, and relays jump and slide presses to a touch zone. SetToucheZone must be given a
 * touch zone first; until then the press handlers do nothing. SetHandness moves each assigned
 * object under the left or right UI anchor at a fixed local offset, so the buttons sit on one side
 * and the timer on the other.
 */
using UnityEngine;

public class HUDControls : MonoBehaviour
{
	public GameObject JumpButton;
	public GameObject SlideButton;
	public GameObject CourseOfTheDayTimer;
	public UIAnchor LeftAnchor;
	public UIAnchor RightAnchor;

	private TouchZoneWithButtons _touchZoneWithButtons;
	
	public void SetToucheZone(TouchZoneWithButtons touchZone)
	{
		_touchZoneWithButtons = touchZone;
	}
	
	public void SetControlsButtonVisible(bool state)
	{
		if (JumpButton != null)
		{
			NGUITools.SetActive(JumpButton, state);
		}
		
		if (SlideButton != null)
		{
			NGUITools.SetActive(SlideButton, state);
		}
	}
	
	public void SetHandness(AvatarController.TouchZoneHandedness touchHandness)
	{
		// One vector is reused for every offset; each Set overwrites all three components before
		// the vector is applied.
		Vector3 localPosition = Vector3.zero;
		
		if (JumpButton != null)
		{
			// Right-handed players get the buttons under the left anchor with positive x offsets;
			// left-handed players get the mirrored negative offsets under the right anchor.
			if (touchHandness == AvatarController.TouchZoneHandedness.RightHanded)
			{
				JumpButton.transform.parent = LeftAnchor.transform;
				localPosition.Set(190f, 460f, 0f);
				JumpButton.transform.localPosition = localPosition;
			}
			else
			{
				JumpButton.transform.parent = RightAnchor.transform;
				localPosition.Set(-190f, 460f, 0f);
				JumpButton.transform.localPosition = localPosition;
			}
		}
		
		if (SlideButton != null)
		{
			if (touchHandness == AvatarController.TouchZoneHandedness.RightHanded)
			{
				SlideButton.transform.parent = LeftAnchor.transform;
				localPosition.Set(385f, 150f, 0f);
				SlideButton.transform.localPosition = localPosition;
			}
			else
			{
				SlideButton.transform.parent = RightAnchor.transform;
				localPosition.Set(-385f, 150f, 0f);
				SlideButton.transform.localPosition = localPosition;
			}
		}

		if (CourseOfTheDayTimer != null)
		{
			if (touchHandness == AvatarController.TouchZoneHandedness.RightHanded)
			{
				CourseOfTheDayTimer.transform.parent = RightAnchor.transform;
				localPosition.Set(-400f, 75f, 0f);
				CourseOfTheDayTimer.transform.localPosition = localPosition;
			}
			else
			{
				CourseOfTheDayTimer.transform.parent = LeftAnchor.transform;
				localPosition.Set(175f, 75f, 0f);
				CourseOfTheDayTimer.transform.localPosition = localPosition;
			}
		}
	}
	
	public void OnJump()
	{
		// This is called by the NGUI button on the HUD
		if (_touchZoneWithButtons != null)
		{
			_touchZoneWithButtons.OnJump();
		}
	}
	
	public void OnSlide()
	{
		// This is called by the NGUI button on the HUD
		if (_touchZoneWithButtons != null)
		{
			_touchZoneWithButtons.OnSlide();
		}
	}
}
