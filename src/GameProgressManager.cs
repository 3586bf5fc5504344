/*
 * The player's progress: best stars and best time per course (keyed "S{s}E{e}C{c}", the
 * CourseData string), the last course progressed, the seasons unlocked by purchase and the record
 * of the last course of the day played. A season opens when the total stars reach its
 * StarsToUnlock or when it was bought; season 1 is always open. Seasons hold
 * CoursesManager.EpisodesPerSeason episodes of CoursesManager.CoursesPerEpisode courses, played in
 * order, so the next course is the first one never completed. Everything is kept in the
 * "Progress" player settings file, one "|"-separated record per line:
 *   C|S1E2C3|stars|bestMilliseconds   U|season   L|S1E2C3
 *   D|endTicks|prizeClaimed|firstContestant|countPlayed|completed|stars
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

public class GameProgressManager
{
    private const string FILE_NAME = "Progress";
    /// <summary>Stars asked per season before it, for seasons missing from the season data.</summary>
    private const int DEFAULT_STARS_PER_SEASON = 18;

    /// <summary>
    /// What the player did on a course of the day, identified by its end date (EndTicks).
    /// </summary>
    public class CourseOfTheDayPlayed
    {
        public long EndTicks;
        public bool PrizeClaimed;
        public bool FirstContestant;
        public int CountPlayed;
        public bool Completed;
    }

    private class CourseProgress
    {
        public int Stars;
        public long BestMilliseconds;
    }

    private Dictionary<string, CourseProgress> _courses = new Dictionary<string, CourseProgress>();
    private List<int> _purchasedSeasons = new List<int>();
    private CourseData _lastCourse;
    private CourseData _nextCourse;
    private CourseOfTheDayPlayed _lastCourseOfTheDay;
    private int _lastCourseOfTheDayStars;

    /// <summary>True while a change waits to be written by WriteToFile.</summary>
    public bool NeedToSave { get; private set; }

    /// <summary>
    /// The season whose last course was just finished for the first time (0 when none): the
    /// episode map opens its season-end chests and clears it.
    /// </summary>
    public int SeasonCompleted { get; set; }

    private GameProgressManager()
    {
        LoadFromFile();
    }

    private static GameProgressManager _instance;

    public static GameProgressManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameProgressManager();
            }
            return _instance;
        }
    }

    #region Courses

    /// <summary>
    /// Records a finished course: the best stars and best time are kept, the course becomes the
    /// last one progressed (a season's last course, finished for the first time, completes the
    /// season), and the rewards for the stars above the previous best are paid through
    /// RewardsManager.AddRewardsForTheCourse.
    /// </summary>
    public void AddProgress(CourseData courseData, int stars, long elapsedMilliseconds)
    {
        string key = courseData.ToString();
        int oldStars = GetStarsCount(key);
        if (!_courses.ContainsKey(key) && courseData.Episode == CoursesManager.EpisodesPerSeason && courseData.CourseNumber == CoursesManager.CoursesPerEpisode)
        {
            SeasonCompleted = courseData.Season;
        }

        CourseProgress progress;
        if (_courses.TryGetValue(key, out progress))
        {
            progress.Stars = Math.Max(progress.Stars, stars);
            progress.BestMilliseconds = Math.Min(progress.BestMilliseconds, elapsedMilliseconds);
        }
        else
        {
            _courses[key] = new CourseProgress { Stars = stars, BestMilliseconds = elapsedMilliseconds };
        }

        _lastCourse = new CourseData(courseData.Season, courseData.Episode, courseData.CourseNumber);
        _nextCourse = null;
        NeedToSave = true;

        RewardsManager.Instance.AddRewardsForTheCourse(courseData, oldStars, stars);
    }

    public bool CheckIfPlayed(CourseData courseData)
    {
        return courseData != null && _courses.ContainsKey(courseData.ToString());
    }

    public bool CheckIfPlayed(int season, int episode, int courseNumber)
    {
        return _courses.ContainsKey(GetKey(season, episode, courseNumber));
    }

    /// <summary>True when the course was finished with at least one star.</summary>
    public bool IsCourseDone(int season, int episode, int courseNumber)
    {
        return GetStarsCount(GetKey(season, episode, courseNumber)) > 0;
    }

    /// <summary>Best stars of the course with this "S{s}E{e}C{c}" key, 0 when never finished.</summary>
    public int GetStarsCount(string courseKey)
    {
        CourseProgress progress;
        return _courses.TryGetValue(courseKey, out progress) ? progress.Stars : 0;
    }

    public int GetTotalStarsCount()
    {
        int total = 0;
        foreach (CourseProgress progress in _courses.Values)
        {
            total += progress.Stars;
        }
        return total;
    }

    /// <summary>The first course, in play order, that was never finished.</summary>
    public CourseData GetNextCourseProgress()
    {
        if (_nextCourse == null)
        {
            ResetNextCourse();
        }
        return _nextCourse;
    }

    /// <summary>Works the next course out again (after a season was unlocked, for example).</summary>
    public void ResetNextCourse()
    {
        int lastSeason = Math.Max(1, SeasonsManager.MaxSeasons);
        for (int season = 1; season <= lastSeason; season++)
        {
            for (int episode = 1; episode <= CoursesManager.EpisodesPerSeason; episode++)
            {
                for (int course = 1; course <= CoursesManager.CoursesPerEpisode; course++)
                {
                    if (!CheckIfPlayed(season, episode, course))
                    {
                        _nextCourse = new CourseData(season, episode, course);
                        return;
                    }
                }
            }
        }
        _nextCourse = new CourseData(lastSeason, CoursesManager.EpisodesPerSeason, CoursesManager.CoursesPerEpisode);
    }

    /// <summary>The course last recorded by AddProgress (course 1-1-1 before any).</summary>
    public CourseData GetLastCourseProgress()
    {
        return _lastCourse ?? new CourseData(1, 1, 1);
    }

    private static string GetKey(int season, int episode, int courseNumber)
    {
        return string.Format("S{0}E{1}C{2}", season, episode, courseNumber);
    }

    #endregion

    #region Seasons

    public bool IsSeasonUnlocked(SeasonData seasonData)
    {
        return seasonData.Number <= 1
            || _purchasedSeasons.Contains(seasonData.Number)
            || GetTotalStarsCount() >= seasonData.StarsToUnlock;
    }

    /// <summary>The first locked season (the one behind the next stargate).</summary>
    public SeasonData GetNextSeason()
    {
        int season = 2;
        for (; season <= SeasonsManager.MaxSeasons; season++)
        {
            SeasonData seasonData = SeasonsManager.Instance.GetSeason(season);
            if (!IsSeasonUnlocked(seasonData))
            {
                return seasonData;
            }
        }
        return SeasonsManager.Instance.GetSeason(season);
    }

    /// <summary>Stars asked for a season the season data does not list: 18 per earlier season.</summary>
    public int GetDefaultStarsToUnlock(int season)
    {
        return Math.Max(0, season - 1) * DEFAULT_STARS_PER_SEASON;
    }

    /// <summary>Opens the next locked season without its stars (a purchase) and saves at once.</summary>
    public void UnlockNextSeason()
    {
        int season = GetNextSeason().Number;
        if (!_purchasedSeasons.Contains(season))
        {
            _purchasedSeasons.Add(season);
        }
        _nextCourse = null;
        WriteToFile(true);
    }

    #endregion

    #region Course of the day

    /// <summary>The record of the last course of the day played, or null when none was.</summary>
    public CourseOfTheDayPlayed GetLastCourseOfTheDayPlayed()
    {
        return _lastCourseOfTheDay;
    }

    public void SetLastCourseOfTheDayPlayed(DateTime endDate, bool prizeClaimed, bool firstContestant, int countPlayed, bool completed)
    {
        _lastCourseOfTheDay = new CourseOfTheDayPlayed
        {
            EndTicks = endDate.Ticks,
            PrizeClaimed = prizeClaimed,
            FirstContestant = firstContestant,
            CountPlayed = countPlayed,
            Completed = completed
        };
        NeedToSave = true;
    }

    /// <summary>
    /// Counts a start of the current course of the day (the free play or a paid retry): a record
    /// of an earlier challenge, or none, gives way to a new one for the current challenge with no
    /// stars yet; a record of the current challenge has its count raised.
    /// </summary>
    public void AddCourseOfTheDayPlay()
    {
        DateTime endDate = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
        if (_lastCourseOfTheDay != null && _lastCourseOfTheDay.EndTicks == endDate.Ticks)
        {
            _lastCourseOfTheDay.CountPlayed++;
            NeedToSave = true;
            return;
        }
        SetLastCourseOfTheDayPlayed(endDate, false, false, 1, false);
        LastCourseOfTheDayStars = 0;
    }

    /// <summary>True when the recorded course of the day is the one ending at endDate.</summary>
    public bool CheckIfLastCourseOfTheDayIsPlayed(DateTime endDate)
    {
        return CheckIfLastCourseOfTheDayIsPlayed(endDate.Ticks);
    }

    public bool CheckIfLastCourseOfTheDayIsPlayed(long endTicks)
    {
        return _lastCourseOfTheDay != null && _lastCourseOfTheDay.EndTicks == endTicks && _lastCourseOfTheDay.CountPlayed > 0;
    }

    /// <summary>How many times today's course of the day was played (0 when not yet).</summary>
    public int GetCourseOfTheDayPlayedCount()
    {
        return CheckIfLastCourseOfTheDayIsPlayed(CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate()) ? _lastCourseOfTheDay.CountPlayed : 0;
    }

    public bool IsTodaysCourseIsCompleted()
    {
        return CheckIfLastCourseOfTheDayIsPlayed(CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate()) && _lastCourseOfTheDay.Completed;
    }

    /// <summary>Stars of the last course of the day finished.</summary>
    public int LastCourseOfTheDayStars
    {
        get { return _lastCourseOfTheDayStars; }
        set { _lastCourseOfTheDayStars = value; NeedToSave = true; }
    }

    #endregion

    #region Saving

    /// <summary>Writes the progress file when something changed, or always when forced.</summary>
    public void WriteToFile(bool forced)
    {
        if (!NeedToSave && !forced)
        {
            return;
        }

        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, CourseProgress> course in _courses)
        {
            builder.Append("C|").Append(course.Key).Append('|').Append(course.Value.Stars).Append('|').Append(course.Value.BestMilliseconds).Append('\n');
        }
        foreach (int season in _purchasedSeasons)
        {
            builder.Append("U|").Append(season).Append('\n');
        }
        if (_lastCourse != null)
        {
            builder.Append("L|").Append(_lastCourse.ToString()).Append('\n');
        }
        if (_lastCourseOfTheDay != null)
        {
            builder.Append("D|").Append(_lastCourseOfTheDay.EndTicks)
                .Append('|').Append(_lastCourseOfTheDay.PrizeClaimed ? 1 : 0)
                .Append('|').Append(_lastCourseOfTheDay.FirstContestant ? 1 : 0)
                .Append('|').Append(_lastCourseOfTheDay.CountPlayed)
                .Append('|').Append(_lastCourseOfTheDay.Completed ? 1 : 0)
                .Append('|').Append(_lastCourseOfTheDayStars).Append('\n');
        }

        FileHandler.Instance.SaveTo(FILE_NAME, builder.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
        NeedToSave = false;
    }

    private void LoadFromFile()
    {
        List<string> lines = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
        if (lines == null)
        {
            return;
        }

        foreach (string line in lines)
        {
            string[] parts = line.Split('|');
            try
            {
                switch (parts[0])
                {
                    case "C":
                        if (parts.Length >= 4 && ParseCourse(parts[1]) != null)
                        {
                            _courses[parts[1]] = new CourseProgress { Stars = int.Parse(parts[2]), BestMilliseconds = long.Parse(parts[3], CultureInfo.InvariantCulture) };
                        }
                        break;
                    case "U":
                        _purchasedSeasons.Add(int.Parse(parts[1]));
                        break;
                    case "L":
                        _lastCourse = ParseCourse(parts[1]);
                        break;
                    case "D":
                        _lastCourseOfTheDay = new CourseOfTheDayPlayed
                        {
                            EndTicks = long.Parse(parts[1], CultureInfo.InvariantCulture),
                            PrizeClaimed = parts[2] == "1",
                            FirstContestant = parts[3] == "1",
                            CountPlayed = int.Parse(parts[4]),
                            Completed = parts[5] == "1"
                        };
                        _lastCourseOfTheDayStars = int.Parse(parts[6]);
                        break;
                }
            }
            catch (Exception e)
            {
                // A damaged line is skipped; the other lines still load.
                Logger.LogError("GameProgressManager: skipping the save line \"" + line + "\": " + e.Message);
            }
        }
    }

    private static CourseData ParseCourse(string key)
    {
        Match match = Regex.Match(key, @"^S(\d+)E(\d+)C(\d+)$");
        return match.Success ? new CourseData(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value)) : null;
    }

    #endregion
}
