/*
 * Forwards the layout selection screen's back and layout presses as events, which throw if pressed
 * with no subscriber.
 */
using System;
using UnityEngine;

public class CourseLayoutSelectMenu : MonoBehaviour {
	
	#region Event Handlers
	
	public event EventHandler BackPressed;
	public event EventHandler LayoutPressed;
	
	#endregion
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnLayoutPressed(object sender)
	{
		LayoutPressed.Invoke(sender, EventArgs.Empty);
	}
}
