/*
 * Difficulty of each round of one episode.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EpisodeDifficulty
{
	public int EpisodeNumber = 1;
	public List<RoundDifficulty> Rounds = new List<RoundDifficulty>();

	/// <summary>The round with this number, or null.</summary>
	public RoundDifficulty GetRoundDifficulty(int roundNumber)
	{
		return Rounds.Find(x => x.RoundNumber == roundNumber);
	}
}
