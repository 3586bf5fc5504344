/*
 * Restarts the course of the day. It rebuilds the course from the day's seed, ends the current
 * context, marks a course in progress with the remaining time recorded, then transitions to
 * gameplay.
 */
using UnityEngine;

public class PurchasedItemCourseOfTheDayRetry : PurchasedItem
{
	public override void ApplyItemEffect( bool saveRightAway = true )
	{
		CourseGeneratorManager.Instance.GenerateRandomCourse(SeedGenerator.GetCourseOfTheDaySeed());
		UnityService<GameFlowService>.Instance.RequestEndCourseOfTheDayContext();
		GameManager.Instance.CourseInProgress = true;
		GameManager.Instance.TimeLeftWhenStartedCourseOfTheDay = GameManager.Instance.GetCourseOfTheDayRemainingTime();
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
	}
}
