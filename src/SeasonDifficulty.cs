/*
 * Difficulty of each episode of one season.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SeasonDifficulty
{
	public int SeasonNumber = 1;
	public List<EpisodeDifficulty> Episodes = new List<EpisodeDifficulty>();

	/// <summary>The episode with this number, or null.</summary>
	public EpisodeDifficulty GetEpisodeDifficulty(int episodeNumber)
	{
		return Episodes.Find(x => x.EpisodeNumber == episodeNumber);
	}
}
