/*
 * A season's rewards: the bonus for beating a friend's time and, per course number within an
 * episode, the star rewards (RoundRewards[0] is course 1).
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SeasonReward
{
	public Reward BeatingAFriend = new Reward();
	public List<RoundReward> RoundRewards = new List<RoundReward>();

	/// <summary>The star rewards of the 1-based course number, or null when it has none.</summary>
	public RoundReward GetRoundReward(int courseNumber)
	{
		return (courseNumber >= 1 && courseNumber <= RoundRewards.Count) ? RoundRewards[courseNumber - 1] : null;
	}
}
