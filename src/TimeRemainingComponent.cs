/*
 * Label that counts down the time left on the course of the day, reading the value from
 * GameManager every frame. It registers for the time up callback on its first Update and removes
 * the callback when destroyed. When time runs out it can send the player to the course of the day
 * screen or to the main menu.
 */
using UnityEngine;

public class TimeRemainingComponent : MonoBehaviour 
{
	public bool RedirectWhenTimeUp = true;
	private UILabel _lblTimeLeft;
	
	private GameManager _gameManager;
	
	void Awake()
	{
		_lblTimeLeft = GetComponent<UILabel>();
	}

	void OnDestroy()
	{
		if (_gameManager != null)
		{
			// Removal passes a new delegate for the same method and instance, which C# delegate
			// equality matches to the one added earlier.
			_gameManager.RemoveCourseOfTheDayTimeListener(new CourseOfTheDayTimeKeeper.OnTimeUpHandler(OnTimeUp));
		}
	}
	
	void Update()
	{
		// The first frame only registers the listener, so the label starts updating from the next
		// frame.
		if (_gameManager == null)
		{
			_gameManager = GameManager.Instance;
			_gameManager.AddCourseOfTheDayTimeListener(new CourseOfTheDayTimeKeeper.OnTimeUpHandler(OnTimeUp));
		}
		else if (_lblTimeLeft != null)
		{	
			_lblTimeLeft.text = _gameManager.GetCourseOfTheDayFormattedRemainingTime();
		}
	}
	
	private void OnTimeUp()
	{
		if (RedirectWhenTimeUp)
		{
			// Goes to the course of the day screen when social features are enabled, and to the
			// main menu otherwise.
			if (DemonwareManager.Instance.SocialEnabled)
			{
				UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
			}
			else
			{
				UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
			}
		}
	}
}
