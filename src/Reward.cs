/*
 * An amount of coins (soft currency) and hard currency given as a reward. Rewards add up.
 */
using System;

[Serializable]
public class Reward
{
	public int Coins;
	public int HardCurrency;

	public Reward()
	{
	}

	/// <summary>A copy of the reward; a null reward copies as zero.</summary>
	public Reward(Reward reward)
	{
		if (reward != null)
		{
			Coins = reward.Coins;
			HardCurrency = reward.HardCurrency;
		}
	}

	/// <summary>Adds both amounts of the other reward (null adds nothing).</summary>
	public void Add(Reward reward)
	{
		if (reward != null)
		{
			Coins += reward.Coins;
			HardCurrency += reward.HardCurrency;
		}
	}
}
