/*
 * Asset holding the course difficulty per season, episode and round, with defaults for courses the
 * table does not list (generated courses such as the course of the day).
 */
using System.Collections.Generic;
using UnityEngine;

public class SeasonDifficultyDataContainer : ScriptableObject
{
	public SeasonDifficulty DefaultSeasonDifficulty = new SeasonDifficulty();
	public EpisodeDifficulty DefaultEpisodeDifficulty = new EpisodeDifficulty();
	public RoundDifficulty DefaultRoundDifficulty = new RoundDifficulty();
	public List<SeasonDifficulty> Seasons = new List<SeasonDifficulty>();

	/// <summary>The season with this number, or null.</summary>
	public SeasonDifficulty GetSeasonDifficulty(int seasonNumber)
	{
		return Seasons.Find(x => x.SeasonNumber == seasonNumber);
	}
}
