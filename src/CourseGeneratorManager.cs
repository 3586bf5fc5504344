/*
 * Holds the course being played, lays it out from ChunksManager's chunks and builds it in the
 * gameplay scene (BuildCourse: each chunk's prefab at its place). A campaign course
 * uses the chunk ids of its layout code (CoursesManager's course asset); a campaign course
 * without a code and the course of the day are generated from a seed (the course numbers, or the
 * course-of-the-day seed): a start zone, RoundDifficulty.CourseLength random obstacle chunks (5
 * to 8 for the course of the day) with a checkpoint halfway, and an end zone. The course being
 * created in the course editor (0-0-1) is laid out the same way from the theme and length chosen
 * there (the seed), with as many obstacle chunks as the length says. The same seed gives the same
 * course. Chunks follow one another along +x, CHUNK_LENGTH units each, which answers the
 * position queries. Star times are SECONDS_PER_CHUNK per chunk scaled by the round's time ratio;
 * two and one star allow 25% and 50% more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CourseGeneratorManager
{
    private const float CHUNK_LENGTH = 40f;
    private const float SECONDS_PER_CHUNK = 10f;
    private const int COURSE_OF_THE_DAY_MIN_OBSTACLES = 5;
    private const int COURSE_OF_THE_DAY_MAX_OBSTACLES = 8;

    /// <summary>Course lengths offered by the course editor; the value is the number of obstacle chunks.</summary>
    public enum CourseLength
    {
        Length05 = 5
    }

    /// <summary>Decor themes of a course.</summary>
    public enum Theme
    {
        Forest
    }

    private CourseData _currentCourseData;
    private int _courseOfTheDaySeed;
    private List<ChunkData> _layout;

    private static readonly CourseData CreatedCourse = new CourseData(0, 0, 1);

    private CourseGeneratorManager()
    {
        SelectedLength = CourseLength.Length05;
    }

    private static CourseGeneratorManager _instance = new CourseGeneratorManager();

    public static CourseGeneratorManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>The decor theme of the current course, as chosen in the course editor.</summary>
    public Theme SelectedTheme { get; set; }

    /// <summary>The length chosen in the course editor for the course being created.</summary>
    public CourseLength SelectedLength { get; set; }

    /// <summary>The course being played; setting it drops the previous layout.</summary>
    public CourseData CurrentCourseData
    {
        get { return _currentCourseData; }
        set
        {
            _currentCourseData = value;
            _layout = null;
        }
    }

    /// <summary>Makes the course of the day, generated from this seed, the current course.</summary>
    public void GenerateRandomCourse(int seed)
    {
        _courseOfTheDaySeed = seed;
        CurrentCourseData = new CourseData(0, 0, 0);
    }

    /// <summary>
    /// Makes the course being created in the course editor, laid out from SelectedTheme and
    /// SelectedLength, the current course.
    /// </summary>
    public void GenerateCreatedCourse()
    {
        CurrentCourseData = CreatedCourse;
    }

    /// <summary>Moves to the campaign course after the current one (course 3 goes to the next episode, episode 3 to the next season).</summary>
    public void SelectNextCourse()
    {
        CourseData course = _currentCourseData ?? new CourseData(1, 1, 0);
        int season = course.Season, episode = course.Episode, courseNumber = course.CourseNumber + 1;
        if (courseNumber > CoursesManager.CoursesPerEpisode)
        {
            courseNumber = 1;
            episode++;
        }
        if (episode > CoursesManager.EpisodesPerSeason)
        {
            episode = 1;
            season++;
        }
        CurrentCourseData = CoursesManager.Instance.GetCourse(season, episode, courseNumber);
    }

    /// <summary>
    /// Puts the current course's chunk prefabs into the loaded gameplay scene, each at its place
    /// along +x; the scene's unload takes them away again.
    /// </summary>
    public void BuildCourse()
    {
        List<ChunkData> layout = GetLayout();
        for (int i = 0; i < layout.Count; i++)
        {
            GameObject prefab = ChunksManager.Instance.LoadChunk(layout[i]);
            if (prefab != null)
            {
                ChunksManager.Instance.InstantiateChunkAtPosition(prefab, new Vector3(i * CHUNK_LENGTH, 0f, 0f));
            }
        }
    }

    #region Course queries

    public ChunkData.ChunkType GetChunkTypeAtPosition(float x)
    {
        ChunkData chunk = GetChunkAtPosition(x);
        return chunk != null ? chunk.Type : ChunkData.ChunkType.StartZone;
    }

    /// <summary>Name of the chunk under x, empty when the course has none there.</summary>
    public string GetCurrentChunkNameAtPosition(float x)
    {
        ChunkData chunk = GetChunkAtPosition(x);
        return chunk != null && chunk.Name != null ? chunk.Name : string.Empty;
    }

    /// <summary>Where the end zone chunk begins.</summary>
    public Vector3 GetEndChunkPosition()
    {
        return new Vector3(Mathf.Max(0, GetLayout().Count - 1) * CHUNK_LENGTH, 0f, 0f);
    }

    /// <summary>The campaign round's difficulty; the course of the day and the created course have a ratio of 1.</summary>
    public RoundDifficulty GetCurrentRoundDifficulty()
    {
        if (_currentCourseData == null || _currentCourseData.IsCourseOfTheDay() || _currentCourseData.Equals(CreatedCourse))
        {
            RoundDifficulty difficulty = new RoundDifficulty();
            difficulty.CourseLength = Mathf.Max(0, GetLayout().Count - 2);
            return difficulty;
        }
        return SeasonsManager.Instance.GetRoundDifficulty(_currentCourseData.Season, _currentCourseData.Episode, _currentCourseData.CourseNumber);
    }

    /// <summary>
    /// The times, in seconds, under which the course gives three, two and one star. The two-star
    /// time is also the default opponent's time.
    /// </summary>
    public void GetCourseStarTime(ref float threeStarsTime, ref float twoStarsTime, ref float oneStarTime)
    {
        float timeRatio = GetCurrentRoundDifficulty().TimeRatio;
        threeStarsTime = GetLayout().Count * SECONDS_PER_CHUNK * timeRatio;
        twoStarsTime = threeStarsTime * 1.25f;
        oneStarTime = threeStarsTime * 1.5f;
    }

    #endregion

    #region Layout

    private ChunkData GetChunkAtPosition(float x)
    {
        List<ChunkData> layout = GetLayout();
        if (layout.Count == 0)
        {
            return null;
        }
        int index = Mathf.Clamp(Mathf.FloorToInt(x / CHUNK_LENGTH), 0, layout.Count - 1);
        return layout[index];
    }

    private List<ChunkData> GetLayout()
    {
        if (_layout == null)
        {
            _layout = BuildLayout();
        }
        return _layout;
    }

    private List<ChunkData> BuildLayout()
    {
        List<ChunkData> layout = new List<ChunkData>();
        CourseData course = _currentCourseData;
        if (course == null)
        {
            return layout;
        }

        if (course.IsCourseOfTheDay())
        {
            UnityEngine.Random.seed = _courseOfTheDaySeed;
            GenerateLayout(layout, UnityEngine.Random.Range(COURSE_OF_THE_DAY_MIN_OBSTACLES, COURSE_OF_THE_DAY_MAX_OBSTACLES + 1));
        }
        else if (course.Equals(CreatedCourse))
        {
            UnityEngine.Random.seed = (int)SelectedTheme * 100 + (int)SelectedLength;
            GenerateLayout(layout, (int)SelectedLength);
        }
        else
        {
            string code = CoursesManager.Instance.GetCourse(course.Season, course.Episode, course.CourseNumber).Code;
            if (!string.IsNullOrEmpty(code))
            {
                foreach (string id in code.Split('-'))
                {
                    int chunkId;
                    ChunkData chunk = int.TryParse(id, out chunkId) ? ChunksManager.Instance.GetChunkById(chunkId) : null;
                    if (chunk != null)
                    {
                        layout.Add(chunk);
                    }
                }
                return layout;
            }

            UnityEngine.Random.seed = course.GetHashCode();
            GenerateLayout(layout, GetCurrentRoundDifficulty().CourseLength);
        }

        // Later random draws must not repeat the course's sequence.
        UnityEngine.Random.seed = Environment.TickCount;
        return layout;
    }

    private static void GenerateLayout(List<ChunkData> layout, int obstacleCount)
    {
        ChunksManager chunks = ChunksManager.Instance;
        ChunkData start = chunks.GetRandomStartZone();
        ChunkData checkpoint = chunks.GetRandomCheckpoint();
        ChunkData end = chunks.GetRandomEndZone();

        chunks.AddTypeToExclude(ChunkData.ChunkType.StartZone);
        chunks.AddTypeToExclude(ChunkData.ChunkType.EndZone);
        chunks.AddTypeToExclude(ChunkData.ChunkType.Checkpoint);

        AddChunk(layout, start);
        for (int i = 0; i < obstacleCount; i++)
        {
            if (i == obstacleCount / 2 && obstacleCount > 1)
            {
                AddChunk(layout, checkpoint);
            }
            AddChunk(layout, chunks.GetRandomChunk());
        }
        AddChunk(layout, end);

        chunks.RemoveTypeToExclude(ChunkData.ChunkType.StartZone);
        chunks.RemoveTypeToExclude(ChunkData.ChunkType.EndZone);
        chunks.RemoveTypeToExclude(ChunkData.ChunkType.Checkpoint);
    }

    private static void AddChunk(List<ChunkData> layout, ChunkData chunk)
    {
        if (chunk != null)
        {
            layout.Add(chunk);
        }
    }

    #endregion
}
