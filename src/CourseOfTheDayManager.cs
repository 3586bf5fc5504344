/*
 * The course of the day: its schedule, leaderboards, character and rewards. A weekday challenge
 * runs from noon to noon (results are in at noon); the weekend challenge runs from Saturday noon
 * to Monday noon, so an end on a Monday marks a weekend challenge. Each challenge has its own leaderboard
 * numbered from its end date, and the character and costume everybody plays with come from the
 * day's seed. Rewards: the star rewards of the last round of the player's current season, that
 * season's beating-a-friend reward, a grand prize that grows with the number of friends taking
 * part, and a fixed prize for the first contestant.
 */
using System;
using System.Collections.Generic;

public class CourseOfTheDayManager
{
    private const int LEADERBOARD_ID_BASE = 1000000;
    private const int GRAND_PRIZE_COINS = 100;
    private const int GRAND_PRIZE_COINS_PER_FRIEND = 50;
    private const int FIRST_CONTESTANT_COINS = 250;
    private static readonly DateTime LeaderboardEpoch = new DateTime(2000, 1, 1);

    private CourseOfTheDayManager()
    {
    }

    private static CourseOfTheDayManager _instance = new CourseOfTheDayManager();

    public static CourseOfTheDayManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>The prize of the first player to finish a course of the day.</summary>
    public Reward FirstContestantReward
    {
        get
        {
            Reward reward = new Reward();
            reward.Coins = FIRST_CONTESTANT_COINS;
            return reward;
        }
    }

    #region Schedule

    /// <summary>When the current challenge ends: the next noon, or Monday noon over a weekend.</summary>
    public DateTime GetCourseOfTheDayEndDate()
    {
        DateTime now = DateTime.Now;
        DateTime end = now.Date.AddHours(12);
        return SkipSunday(now >= end ? end.AddDays(1) : end, 1);
    }

    /// <summary>When the challenge before the current one ended (the current one's start).</summary>
    public DateTime GetPreviousCourseOfTheDayEndDate()
    {
        return SkipSunday(GetCourseOfTheDayEndDate().AddDays(-1), -1);
    }

    /// <summary>No challenge ends on a Sunday: such a date moves a day on (or back).</summary>
    private static DateTime SkipSunday(DateTime date, int days)
    {
        return date.DayOfWeek == DayOfWeek.Sunday ? date.AddDays(days) : date;
    }

    #endregion

    #region Leaderboards

    public int GetCurrentLeaderboardId()
    {
        return GetLeaderboardId(GetCourseOfTheDayEndDate());
    }

    public int GetPreviousLeaderboardId()
    {
        return GetLeaderboardId(GetPreviousCourseOfTheDayEndDate());
    }

    /// <summary>The leaderboard of the last course of the day the player played (the current one when none).</summary>
    public int GetLastCourseOfTheDayLeaderboardId()
    {
        GameProgressManager.CourseOfTheDayPlayed lastPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
        return lastPlayed != null ? GetLeaderboardId(new DateTime(lastPlayed.EndTicks)) : GetCurrentLeaderboardId();
    }

    private static int GetLeaderboardId(DateTime endDate)
    {
        return LEADERBOARD_ID_BASE + (int)(endDate.Date - LeaderboardEpoch).TotalDays;
    }

    #endregion

    #region Character

    /// <summary>The character everybody plays today, picked from the available ones by the day's seed.</summary>
    public CharacterData GetCourseOfTheDayCharacter()
    {
        List<CharacterData> characters = CharactersManager.Instance.GetAvailableCharacters();
        if (characters == null || characters.Count == 0)
        {
            return null;
        }
        return characters[SeedGenerator.GetCourseOfTheDaySeed() % characters.Count];
    }

    /// <summary>Today's costume of today's character.</summary>
    public CostumeData GetCourseOfTheDayCostume()
    {
        CharacterData character = GetCourseOfTheDayCharacter();
        if (character == null || character.Costumes.Count == 0)
        {
            return null;
        }
        return character.Costumes[(SeedGenerator.GetCourseOfTheDaySeed() / 7) % character.Costumes.Count];
    }

    #endregion

    #region Rewards

    /// <summary>The grand prize for finishing first among friendCount friends.</summary>
    public Reward GetTotalCourseOfTheDayReward(int friendCount)
    {
        Reward reward = new Reward();
        reward.Coins = GRAND_PRIZE_COINS + GRAND_PRIZE_COINS_PER_FRIEND * Math.Max(0, friendCount);
        return reward;
    }

    /// <summary>The star rewards and beating-a-friend reward of a course of the day.</summary>
    public void GetCourseReward(ref RoundReward roundReward, ref Reward beatingAFriendReward)
    {
        SeasonData season = SeasonsManager.Instance.GetSeason(GameProgressManager.Instance.GetNextCourseProgress().Season);
        roundReward = season.SeasonReward.GetRoundReward(CoursesManager.CoursesPerEpisode);
        beatingAFriendReward = season.SeasonReward.BeatingAFriend;
    }

    #endregion
}
