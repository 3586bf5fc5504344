/*
 * The course clock. It counts the run's elapsed time and, beside it, the time left in the current
 * star bracket: a run starts at three stars with the course's three-star time to go; when that
 * runs out the run drops to two stars with the gap to the two-star time, then to one star, and
 * when the one-star time is gone the run is out of time (no star) and GameManager.OnOutOfTime is
 * called once. The star times come from CourseGeneratorManager.GetCourseStarTime. The clock runs on
 * game time while a course is on screen and not Paused; checkpoints and TakeTwo put a saved state
 * back, and AddTime moves it by a span at once.
 */
using System;
using UnityEngine;

public class TimerComponent : MonoBehaviour
{
    /// <summary>
    /// Stars the run would earn now, best last.
    /// </summary>
    public enum CourseTimerState
    {
        NoStar,
        OneStar,
        TwoStar,
        ThreeStar
    }

    /// <summary>
    /// Shows the time left in the current bracket as m:ss.
    /// </summary>
    public UILabel TimeLabel;

    private float[] _starTimes;
    private float _elapsed;
    private TimeSpan _timeLeft;
    private CourseTimerState _state = CourseTimerState.ThreeStar;
    private bool _outOfTimeSent;

    /// <summary>
    /// While true the clock stands still (rewind, teleport, the ready label, the ghost reads it).
    /// </summary>
    public bool Paused { get; set; }

    private void Start()
    {
        if (_starTimes == null)
        {
            LoadStarTimes();
        }
    }

    private void Update()
    {
        GameManager gm = GameManager.Instance;
        if (!Paused && gm != null && gm.CourseInProgress && gm.CurrentScreen == GameManager.ScreenName.Course)
        {
            Advance(Time.deltaTime);
        }
    }

    /// <summary>
    /// Seconds run so far.
    /// </summary>
    public float GetElapsedTime()
    {
        return _elapsed;
    }

    /// <summary>
    /// The elapsed time as a span (tally screen, leaderboard score in milliseconds).
    /// </summary>
    public TimeSpan GetElapsedTimeAsTimeSpan()
    {
        return TimeSpan.FromSeconds(_elapsed);
    }

    /// <summary>
    /// Time left before the run drops to the next lower star state.
    /// </summary>
    public TimeSpan GetTimeSpan()
    {
        return _timeLeft;
    }

    public CourseTimerState GetStarAmountState()
    {
        return _state;
    }

    /// <summary>
    /// Gives the clock a span: a negative span is time spent at once (a skipped wipeout wait costs
    /// what it would have lasted), so the elapsed time grows and the brackets run down as if it had
    /// passed; a positive span is time handed back.
    /// </summary>
    public void AddTime(TimeSpan time)
    {
        Start();
        if (time < TimeSpan.Zero)
        {
            Advance((float)-time.TotalSeconds);
        }
        else
        {
            _elapsed = Mathf.Max(0f, _elapsed - (float)time.TotalSeconds);
            _timeLeft += time;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Puts back the elapsed time, time left and star state saved at a checkpoint (or made up by
    /// TakeTwo); a run given time again may run out again.
    /// </summary>
    public void RestoreCheckpointTime(GameManager.CheckpointSnapshotInfo snapshot)
    {
        Start();
        _elapsed = snapshot.elapsedTime;
        _timeLeft = snapshot.timeSpan;
        _state = snapshot.starAmountState;
        _outOfTimeSent = _state == CourseTimerState.NoStar;
        UpdateLabel();
    }

    private void Advance(float seconds)
    {
        Start();
        _elapsed += seconds;
        _timeLeft -= TimeSpan.FromSeconds(seconds);
        while (_timeLeft <= TimeSpan.Zero && _state != CourseTimerState.NoStar)
        {
            if (_state == CourseTimerState.OneStar)
            {
                _state = CourseTimerState.NoStar;
            }
            else
            {
                // The next bracket lasts from this star time to the next one.
                int next = 3 - (int)_state + 1;
                _state--;
                _timeLeft += TimeSpan.FromSeconds(_starTimes[next] - _starTimes[next - 1]);
            }
        }
        if (_state == CourseTimerState.NoStar)
        {
            _timeLeft = TimeSpan.Zero;
        }
        UpdateLabel();

        if (_state == CourseTimerState.NoStar && !_outOfTimeSent)
        {
            _outOfTimeSent = true;
            if (GameManager.Instance != null)
            {
                GameManager.Instance.OnOutOfTime();
            }
        }
    }

    private void LoadStarTimes()
    {
        float a = 0f, b = 0f, c = 0f;
        CourseGeneratorManager.Instance.GetCourseStarTime(ref a, ref b, ref c);
        _starTimes = new[] { a, b, c };
        // Best (shortest) time first, whatever order the course lists them in.
        Array.Sort(_starTimes);
        _timeLeft = TimeSpan.FromSeconds(_starTimes[0]);
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (TimeLabel != null)
        {
            TimeLabel.text = string.Format("{0}:{1:00}", (int)_timeLeft.TotalMinutes, _timeLeft.Seconds);
        }
    }
}
