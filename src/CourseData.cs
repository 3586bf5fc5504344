/*
 * Identifies a course by season, episode and course number (1-based). Season 0, episode 0, course 0
 * is the course of the day; course 1-1-1 is the tutorial level. Code is the layout of a campaign
 * course: the ids of its chunks in running order, separated by '-' (empty for generated courses).
 * The string form "S{season}E{episode}C{course}" keys progress and analytics.
 */
using System;

[Serializable]
public class CourseData
{
	public int Season;
	public int Episode;
	public int CourseNumber;
	/// <summary>Chunk ids of the course in running order, e.g. "1-4-3-2"; empty when generated.</summary>
	public string Code = string.Empty;

	private CourseData()
	{
	}

	public CourseData(int season, int episode, int courseNumber)
	{
		Season = season;
		Episode = episode;
		CourseNumber = courseNumber;
	}

	/// <summary>True for the course of the day (0-0-0).</summary>
	public bool IsCourseOfTheDay()
	{
		return Season == 0 && Episode == 0 && CourseNumber == 0;
	}

	/// <summary>True for the tutorial level, course 1-1-1.</summary>
	public bool IsTutoritalteVel()
	{
		return Season == 1 && Episode == 1 && CourseNumber == 1;
	}

	/// <summary>
	/// The course's leaderboard: for 0-0-0 the current course-of-the-day board (the previous one
	/// while yesterday's results are shown), else season * 10000 + episode * 100 + course
	/// (course 1-2-3 → 10203).
	/// </summary>
	public int GetLeaderboardId()
	{
		if (IsCourseOfTheDay())
		{
			return GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfYesterday
				? CourseOfTheDayManager.Instance.GetPreviousLeaderboardId()
				: CourseOfTheDayManager.Instance.GetCurrentLeaderboardId();
		}
		return Season * 10000 + Episode * 100 + CourseNumber;
	}

	/// <summary>Same season, episode and course number.</summary>
	public override bool Equals(object obj)
	{
		CourseData other = obj as CourseData;
		return other != null && other.Season == Season && other.Episode == Episode && other.CourseNumber == CourseNumber;
	}

	public override int GetHashCode()
	{
		return Season * 10000 + Episode * 100 + CourseNumber;
	}

	/// <summary>"S{season}E{episode}C{course}", e.g. "S1E2C3"; "S0E0C0" for the course of the day.</summary>
	public override string ToString()
	{
		return string.Format("S{0}E{1}C{2}", Season, Episode, CourseNumber);
	}
}
