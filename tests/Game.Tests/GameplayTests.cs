/*
 * The course clock and the run's support classes, through the game's own classes: the clock's
 * star brackets come from the course (1-1-1 of the data files), time added or spent moves it
 * across them, and running out of the one-star time tells GameManager once per stretch of time.
 * The eliminated screen that follows needs the whole gameplay scene and is exercised by the
 * player-driven job tests.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("PersistentDataPath")]
    public class GameplayTests
    {
        private float _three, _two, _one;

        /// <summary>
        /// Fresh engine state, the data files' containers handed to the course managers as the
        /// Bootstrap scene does, course 1-1-1 loaded, and its three star times read back.
        /// </summary>
        private void LoadCourse()
        {
            Host.Reset();
            Time.timeScale = 1f;
            CourseAssets assets = new GameObject("AssetsManager").AddComponent<CourseAssets>();
            Host.FillSerializedFields(assets.gameObject);
            ChunksManager.Instance.SetChunkDataContainer(assets.Chunks);
            CoursesManager.Instance.SetCourseDataContainer(assets.Courses);
            SeasonsManager.Instance.SetDataContainers(assets.Seasons, assets.Chests, assets.Difficulties);
            CoursesManager.Instance.LoadCourse(1, 1, 1);
            _three = _two = _one = 0f;
            CourseGeneratorManager.Instance.GetCourseStarTime(ref _three, ref _two, ref _one);
            Assert.True(_three > 0f && _two > _three && _one > _two);
        }

        /// <summary>The data containers a course's layout and star times are read from.</summary>
        public class CourseAssets : MonoBehaviour
        {
            public ChunkDataContainer Chunks;
            public CourseDataContainer Courses;
            public SeasonDataContainer Seasons;
            public ChestContentDataContainer Chests;
            public SeasonDifficultyDataContainer Difficulties;
        }

        /// <summary>
        /// A GameManager that has not run Awake, on the course screen with a course in progress, with
        /// the timed callbacks and avatar that its out-of-time call touches.
        /// </summary>
        private static GameManager CourseScreen()
        {
            GameObject holder = new GameObject("GameManager");
            holder.SetActive(false);
            GameManager gm = holder.AddComponent<GameManager>();
            GameManager.Instance = gm;
            gm.TimedCallbackService = holder.AddComponent<TimedCallbackService>();
            gm.AvatarController = holder.AddComponent<AvatarController>();
            gm.CourseInProgress = true;
            gm.CurrentScreen = GameManager.ScreenName.Course;
            return gm;
        }

        private static TimeSpan Seconds(double s)
        {
            return TimeSpan.FromSeconds(s);
        }

        [Fact]
        public void Timer_DropsAStarAtEachStarTime_AndTimeAddedOrSpentMovesIt()
        {
            LoadCourse();
            TimerComponent timer = new GameObject("Timer").AddComponent<TimerComponent>();
            Host.Frame();
            Assert.Equal(TimerComponent.CourseTimerState.ThreeStar, timer.GetStarAmountState());
            Assert.Equal(Seconds(_three), timer.GetTimeSpan());

            // Spending time (a skipped wipeout wait) runs the clock on at once.
            timer.AddTime(-Seconds(_three - 1));
            Assert.Equal(TimerComponent.CourseTimerState.ThreeStar, timer.GetStarAmountState());
            Assert.Equal(_three - 1, timer.GetElapsedTime(), 3);
            timer.AddTime(-Seconds(2));
            Assert.Equal(TimerComponent.CourseTimerState.TwoStar, timer.GetStarAmountState());
            Assert.Equal(_two - _three - 1, timer.GetTimeSpan().TotalSeconds, 3);
            timer.AddTime(-Seconds(_two - _three));
            Assert.Equal(TimerComponent.CourseTimerState.OneStar, timer.GetStarAmountState());
            Assert.Equal(_one - _two - 1, timer.GetTimeSpan().TotalSeconds, 3);

            // Time handed back lengthens the bracket and shortens the run.
            timer.AddTime(Seconds(5));
            Assert.Equal(_one - _two + 4, timer.GetTimeSpan().TotalSeconds, 3);
            Assert.Equal(_two - 4, timer.GetElapsedTimeAsTimeSpan().TotalSeconds, 3);

            // A checkpoint snapshot puts the whole state back.
            GameManager.CheckpointSnapshotInfo snapshot = new GameManager.CheckpointSnapshotInfo();
            snapshot.elapsedTime = 10f;
            snapshot.timeSpan = Seconds(_three - 10);
            snapshot.starAmountState = TimerComponent.CourseTimerState.ThreeStar;
            timer.RestoreCheckpointTime(snapshot);
            Assert.Equal(TimerComponent.CourseTimerState.ThreeStar, timer.GetStarAmountState());
            Assert.Equal(10f, timer.GetElapsedTime());
        }

        [Fact]
        public void Timer_RunsOnGameTime_OnlyOnTheCourseScreenAndUnpaused()
        {
            LoadCourse();
            TimerComponent timer = new GameObject("Timer").AddComponent<TimerComponent>();
            Host.Frames(30);
            Assert.Equal(0f, timer.GetElapsedTime());

            GameManager gm = CourseScreen();
            Host.Frames(30);
            Assert.Equal(1f, timer.GetElapsedTime(), 3);
            Assert.Equal(_three - 1, timer.GetTimeSpan().TotalSeconds, 3);

            timer.Paused = true;
            Host.Frames(30);
            timer.Paused = false;
            gm.CurrentScreen = GameManager.ScreenName.Flyby;
            Host.Frames(30);
            Assert.Equal(1f, timer.GetElapsedTime(), 3);
        }

        [Fact]
        public void Timer_OutOfTime_TellsGameManagerOnce_UntilTimeIsGivenBack()
        {
            LoadCourse();
            GameManager gm = CourseScreen();
            int outOfTime = 0;
            gm.AddOutOfTimeListener(() => outOfTime++);
            TimerComponent timer = new GameObject("Timer").AddComponent<TimerComponent>();

            timer.AddTime(-Seconds(_one - 0.5));
            Assert.Equal(TimerComponent.CourseTimerState.OneStar, timer.GetStarAmountState());
            Assert.Equal(0, outOfTime);
            Host.Frames(30);
            Assert.Equal(TimerComponent.CourseTimerState.NoStar, timer.GetStarAmountState());
            Assert.Equal(TimeSpan.Zero, timer.GetTimeSpan());
            Assert.Equal(1, outOfTime);
            Host.Frames(30);
            Assert.Equal(1, outOfTime);

            // TakeTwo: one star again with 61.5 s to go; running out again is told again.
            GameManager.CheckpointSnapshotInfo takeTwo = new GameManager.CheckpointSnapshotInfo();
            takeTwo.elapsedTime = timer.GetElapsedTime();
            takeTwo.timeSpan = Seconds(61.5);
            takeTwo.starAmountState = TimerComponent.CourseTimerState.OneStar;
            timer.RestoreCheckpointTime(takeTwo);
            timer.AddTime(-Seconds(61));
            Assert.Equal(1, outOfTime);
            timer.AddTime(-Seconds(1));
            Assert.Equal(2, outOfTime);
        }
    }
}
