/*
 * Picks the course data for the current game mode: generated course data in gameplay, one shared
 * static CourseData(0, 0, 0) for both daily modes, and null for any other mode.
 */
using UnityEngine;

public class CourseDataHelper
{
	private static CourseData _cotdData = new CourseData(0, 0, 0);

	public static CourseData GetCourseDataByCurrentMode()
	{
		switch (GameManager.Instance.CurrentMode)
		{
			case GameManager.GameMode.Gameplay:
				return CourseGeneratorManager.Instance.CurrentCourseData;
			case GameManager.GameMode.CourseOfTheDay:
			case GameManager.GameMode.CourseOfYesterday:
				return _cotdData;
			default:
				return null;
		}
	}
}
