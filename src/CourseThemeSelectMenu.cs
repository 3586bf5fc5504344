/*
 * Raises back and theme selection events from the course theme screen; each needs a subscriber
 * before use.
 */
using System;
using UnityEngine;

public class CourseThemeSelectMenu : MonoBehaviour {

	#region Event Handlers

	public event EventHandler BackPressed;
	public event EventHandler ThemePressed;

	#endregion

	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}

	public void OnThemePressed(object sender)
	{
		ThemePressed.Invoke(sender, EventArgs.Empty);
	}
}
