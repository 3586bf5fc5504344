/*
 * Works out end-of-round rewards and pays them out. Each entry point clears the last results and
 * records the star counts. It then gathers one reward per newly earned star plus a
 * beating-a-friend reward. CalculateTotalReward sums these, adds a costume coin bonus and credits
 * the total through InventoryManager. The public fields keep the last breakdown for the caller to
 * read afterwards. Season courses take their rewards from SeasonsManager, and the course of the
 * day takes them from CourseOfTheDayManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardsManager 
{
	public int StarsEarnedCountPrevious;
	public int StarsEarnedCount;
	public int RingsEarnedCount;
	
    /// <summary>
    /// Holds one entry per newly earned star; 3 is only the starting capacity.
    /// </summary>
    public List<Reward> StarsRewards = new List<Reward>(3);
    public Reward BeatingAFriendReward = new Reward();
    public Reward TotalWithoutCostumeReward = new Reward();
    public Reward TotalCostumeReward = new Reward();
    public Reward TotalReward = new Reward();

    private RewardsManager()
    {
    }

    private static RewardsManager _instance = new RewardsManager();

    public static RewardsManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Adds the rewards for the course.
    /// </summary>
    /// <param name="courseData"></param>
    /// <param name="oldStarsCount"></param>
    /// <param name="newStarsCount"></param>
    public void AddRewardsForTheCourse(CourseData courseData, int oldStarsCount, int newStarsCount)
    {
        // The previous breakdown is cleared first, so a failed season lookup leaves empty rewards
        // and pays nothing.
        ResetRewards();
		
		StarsEarnedCountPrevious = oldStarsCount;
		StarsEarnedCount = newStarsCount;
		
        SeasonData seasonData = SeasonsManager.Instance.GetSeason(courseData.Season);
        if (seasonData == null)
        {
            Logger.LogError("Season " + courseData.Season + " not found in the Seasons catalog. Rewards will not be added.");
            return;
        }

        SeasonReward seasonReward = seasonData.SeasonReward;

        RoundReward roundReward = seasonReward.GetRoundReward(courseData.CourseNumber);

        // Only stars beyond the previous count pay out, so old 1 and new 3 fetch the rewards for
        // stars 2 and 3.
        StarsRewards = GetRewardsFromStars(roundReward, oldStarsCount, newStarsCount);

        BeatingAFriendReward = GetRewardsFromBeatingAFriendTime(seasonReward.BeatingAFriend);

        CalculateTotalReward();
    }

    private void ResetRewards()
    {
        StarsEarnedCount = 0;
        RingsEarnedCount = 0;
        StarsRewards = new List<Reward>(3);
        BeatingAFriendReward = new Reward();
        TotalWithoutCostumeReward = new Reward();
        TotalCostumeReward = new Reward();
        TotalReward = new Reward();
    }


    private List<Reward> GetRewardsFromStars(RoundReward roundReward, int oldStarsCount, int newStarsCount)
    {
        var starRewards = new List<Reward>(3);

        if (roundReward != null)
        {
            // GetStarsReward takes 1-based star numbers, hence starIndex + 1. When new is not
            // above old the list stays empty, and a missing star reward is logged and skipped
            // while the others still count.
            for (int starIndex = oldStarsCount; starIndex < newStarsCount; starIndex++)
            {
                Reward reward = roundReward.GetStarsReward(starIndex + 1);
                if (reward == null)
                {
                    Logger.LogError("Round Not Found " + (starIndex + 1) + " not found in the Seasons catalog. Rewards will not be added.");
                    continue;
                }
                starRewards.Add(reward);
            }
        }

        return starRewards;
    }

    private Reward GetRewardsFromBeatingAFriendTime(Reward beatingAFriendReward)
    {
        GhostComponent ghostComponent = GameManager.Instance.Ghost;

        // The friend reward is given only while a ghost exists and has not stopped; otherwise an
        // empty Reward is returned.
        if (ghostComponent != null && !ghostComponent.IsStopped)
        {
            return new Reward(beatingAFriendReward);
        }

        return new Reward();
    }

    /// <summary>
    /// Adds the rewards for the course of the day.
    /// </summary>
    /// <param name="starsCount"></param>
    public void AddRewardsForCourseOfTheDay(int starsCount)
    {
        ResetRewards();
        RoundReward roundReward = null;
        Reward beatingAFriendReward = null;

		StarsEarnedCountPrevious = 0;
		StarsEarnedCount = starsCount;
		
        CourseOfTheDayManager.Instance.GetCourseReward(ref roundReward, ref beatingAFriendReward);

        // Every star from 0 up to starsCount pays out here, because the course of the day has no
        // previous count.
        StarsRewards = GetRewardsFromStars(new RoundReward(roundReward), 0, starsCount);

        BeatingAFriendReward = GetRewardsFromBeatingAFriendTime(new Reward(beatingAFriendReward));

        CalculateTotalReward();
    }

    private void CalculateTotalReward()
    {
        //Total with out costume
        TotalWithoutCostumeReward = new Reward();

        for (int starIndex = 0; starIndex < StarsRewards.Count; starIndex++)
        {
            TotalWithoutCostumeReward.Add(StarsRewards[starIndex]);
        }

        TotalWithoutCostumeReward.Add(BeatingAFriendReward);

        //Total with the costume
        TotalCostumeReward = new Reward();

        float costumeModifier = GameManager.Instance.SelectedCostume.CoinsModifier;

        if (costumeModifier != 0)
        {
			// The bonus is floored, so 150 coins with a modifier of 0.25 give 37 (37.5 rounded
			// down); only coins get a bonus, never hard currency.
			int coins = Mathf.FloorToInt(TotalWithoutCostumeReward.Coins * costumeModifier);
            TotalCostumeReward.Coins = coins;
        }

        TotalReward = new Reward();
        TotalReward.Add(TotalWithoutCostumeReward);
        TotalReward.Add(TotalCostumeReward);

        // The payout happens here, so every call to an AddRewards method credits the player again.
        AddReward(TotalReward);
    }

    public void AddReward(Reward reward)
    {
        // Both currencies are credited under the same source tag.
        InventoryManager.Instance.AdjustSoftCurrency(reward.Coins, null, "end_of_level_reward", true, false); 
        InventoryManager.Instance.AdjustHardCurrency(reward.HardCurrency, null, "end_of_level_reward", false);
    }
}
