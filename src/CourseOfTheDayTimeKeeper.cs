/*
 * Counts down to the end of the current course of the day. GameManager calls Update every frame;
 * when the end date passes, the time-up listeners are called once and the countdown moves on to
 * the next challenge.
 */
using System;

public class CourseOfTheDayTimeKeeper
{
    public delegate void OnTimeUpHandler();

    private OnTimeUpHandler _onTimeUp;
    private DateTime _endDate;

    public CourseOfTheDayTimeKeeper()
    {
        _endDate = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
    }

    public void AddTimeUpListener(OnTimeUpHandler listener)
    {
        _onTimeUp += listener;
    }

    public void RemoveTimeUpListener(OnTimeUpHandler listener)
    {
        _onTimeUp -= listener;
    }

    public void Update()
    {
        if (DateTime.Now >= _endDate)
        {
            _endDate = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
            if (_onTimeUp != null)
            {
                _onTimeUp();
            }
        }
    }

    /// <summary>Time left in the current challenge, never negative.</summary>
    public TimeSpan GetRemainingTime()
    {
        TimeSpan remaining = _endDate - DateTime.Now;
        return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }

    /// <summary>The time left as hours:minutes:seconds, hours not wrapped at 24 (e.g. "40:05:09").</summary>
    public string GetFormattedTimeRemaining()
    {
        TimeSpan remaining = GetRemainingTime();
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds);
    }
}
