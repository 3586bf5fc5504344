/*
 * Finds and numbers the campaign courses. The course asset lists them in playing order with their
 * chunk layouts; every season has EpisodesPerSeason episodes of CoursesPerEpisode courses. A
 * course's overall number (used for friends' highest course and the star leaderboard) is its
 * place in the asset, or, for a course the asset lacks, its place by that numbering. LoadCourse
 * makes a course the course generator's current course.
 */
public class CoursesManager
{
    /// <summary>Episodes in each season (the last course of a season is episode 3, course 3).</summary>
    public const int EpisodesPerSeason = 3;
    /// <summary>Courses in each episode.</summary>
    public const int CoursesPerEpisode = 3;

    private CourseDataContainer _courseDataContainer;

    private CoursesManager()
    {
    }

    private static CoursesManager _instance = new CoursesManager();

    public static CoursesManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>Keeps the course asset the scene hands in.</summary>
    public void SetCourseDataContainer(CourseDataContainer courseDataContainer)
    {
        _courseDataContainer = courseDataContainer;
    }

    /// <summary>The campaign course with its layout, or a bare course when the asset lacks it.</summary>
    public CourseData GetCourse(int season, int episode, int courseNumber)
    {
        CourseData course = _courseDataContainer != null ? _courseDataContainer.GetCourse(season, episode, courseNumber) : null;
        return course ?? new CourseData(season, episode, courseNumber);
    }

    /// <summary>Overall number of the course from 1-1-1 = 1; for example 2-1-3 is 12.</summary>
    public int GetTotalCourseNumber(int season, int episode, int courseNumber)
    {
        if (_courseDataContainer != null)
        {
            int index = _courseDataContainer.Courses.FindIndex(x => x.Season == season && x.Episode == episode && x.CourseNumber == courseNumber);
            if (index >= 0)
            {
                return index + 1;
            }
        }
        return (GetTotalEpisodeNumber(season, episode) - 1) * CoursesPerEpisode + courseNumber;
    }

    public int GetTotalCourseNumber(CourseData courseData)
    {
        return GetTotalCourseNumber(courseData.Season, courseData.Episode, courseData.CourseNumber);
    }

    /// <summary>Overall number of the episode from season 1 episode 1 = 1; for example 2-1 is 4.</summary>
    public int GetTotalEpisodeNumber(int season, int episode)
    {
        return (season - 1) * EpisodesPerSeason + episode;
    }

    /// <summary>Makes the story course season-episode-course the course generator's current course.</summary>
    public void LoadCourse(int season, int episode, int courseNumber)
    {
        CourseGeneratorManager.Instance.CurrentCourseData = GetCourse(season, episode, courseNumber);
    }
}
