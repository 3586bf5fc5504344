/*
 * Raises Yes or No events from a course editor confirmation popup (quit, ready, save, share); both
 * need a subscriber before use. Same shape as CourseEditorBuyPopup and CourseDeletePopup.
 */
using System;
using UnityEngine;

public class CourseEditorPopup : MonoBehaviour {
	
	#region Event Handlers
	
	public event EventHandler YesPressed;
	public event EventHandler NoPressed;

	#endregion
	
	public void OnYesPressed(object sender)
	{
		YesPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnNoPressed(object sender)
	{
		NoPressed.Invoke(sender, EventArgs.Empty);
	}
}
