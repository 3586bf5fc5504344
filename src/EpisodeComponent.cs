/*
 * One episode block inside a season page of the episode select screen. CheckIfUnlocked hands the
 * season and this episode's number to each of its course buttons and lets them show their state;
 * the episode label takes the season color, or SEASON_LOCKED_COLOR while the season is locked.
 */
using System.Collections.Generic;
using UnityEngine;

public class EpisodeComponent : MonoBehaviour
{
	/// <summary>
	/// Color of the season and episode labels of a locked season (black).
	/// </summary>
	public static Color SEASON_LOCKED_COLOR = Color.black;

	/// <summary>
	/// Episode number within the season, from 1.
	/// </summary>
	public int Episode = 1;
	public UILabel LblEpisodeNumber;
	public List<CourseButtonComponent> Courses;

	/// <summary>
	/// Sets season and episode on every course button before it checks its lock state, and writes
	/// the episode's overall number (two digits) in the label.
	/// </summary>
	public void CheckIfUnlocked(int season, bool seasonUnlocked)
	{
		foreach (CourseButtonComponent course in Courses)
		{
			course.Season = season;
			course.Episode = Episode;
			course.CheckIfUnlocked(seasonUnlocked);
		}

		if (LblEpisodeNumber != null)
		{
			LblEpisodeNumber.text = CoursesManager.Instance.GetTotalEpisodeNumber(season, Episode).ToString("D2");
			LblEpisodeNumber.color = seasonUnlocked ? SeasonsManager.Instance.GetSeasonColor(season) : SEASON_LOCKED_COLOR;
		}
	}
}
