/*
 * What each star of a round (course) pays: StarsRewards[0] is the first star's reward, [1] the
 * second's, [2] the third's.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RoundReward
{
	public List<Reward> StarsRewards = new List<Reward>();

	public RoundReward()
	{
	}

	/// <summary>A deep copy; a null round copies as a round with no star rewards.</summary>
	public RoundReward(RoundReward roundReward)
	{
		if (roundReward != null)
		{
			roundReward.StarsRewards.ForEach(x => StarsRewards.Add(new Reward(x)));
		}
	}

	/// <summary>The reward of the star numbered 1 to 3, or null when that star has none.</summary>
	public Reward GetStarsReward(int star)
	{
		return (star >= 1 && star <= StarsRewards.Count) ? StarsRewards[star - 1] : null;
	}
}
