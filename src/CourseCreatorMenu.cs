/*
 * Forwards the course creator screen's back, friend's-level and course buttons as events, which
 * must have subscribers before any press.
 */
using System;
using UnityEngine;

public class CourseCreatorMenu : MonoBehaviour {
	
	#region Event Handlers
	
	public event EventHandler BackPressed;
	public event EventHandler PlayFriendsLevelPressed;
	public event EventHandler CoursePressed;
	
	#endregion
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnPlayFriendsLevelPressed(object sender)
	{
		PlayFriendsLevelPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnCoursePressed(object sender)
	{
		CoursePressed.Invoke(sender, EventArgs.Empty);
	}
}
