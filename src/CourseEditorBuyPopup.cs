/*
 * Raises Yes or No events from the course editor buy popup; both need a subscriber before use.
 */
using System;
using UnityEngine;

public class CourseEditorBuyPopup : MonoBehaviour {
	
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
