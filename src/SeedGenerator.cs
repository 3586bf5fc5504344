/*
 * Seeds for generated courses. The course-of-the-day seed is the current challenge's end date
 * written as yyyymmdd, so every player gets the same course, character and costume until the
 * challenge ends.
 */
using System;

public static class SeedGenerator
{
    public static int GetCourseOfTheDaySeed()
    {
        DateTime end = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
        return end.Year * 10000 + end.Month * 100 + end.Day;
    }
}
