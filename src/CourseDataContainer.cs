/*
 * Asset listing the campaign courses in playing order (season, then episode, then course), each
 * with its chunk layout. CoursesManager reads it to load a course and to count courses.
 */
using System.Collections.Generic;
using UnityEngine;

public class CourseDataContainer : ScriptableObject
{
	/// <summary>Every campaign course, in playing order.</summary>
	public List<CourseData> Courses = new List<CourseData>();

	/// <summary>The course with these numbers, or null when the campaign has no such course.</summary>
	public CourseData GetCourse(int season, int episode, int courseNumber)
	{
		return Courses.Find(x => x.Season == season && x.Episode == episode && x.CourseNumber == courseNumber);
	}
}
