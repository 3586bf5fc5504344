/*
 * Forwards a course's play, edit, share, back and delete button presses to its owner as events.
 */
using System;
using UnityEngine;

public class CourseMenu : MonoBehaviour {

	#region Event Handlers
	
	public event EventHandler PlayPressed;
	public event EventHandler EditPressed;
	public event EventHandler SharePressed;
	public event EventHandler BackPressed;
	public event EventHandler DeletePressed;
	
	#endregion
	
	public GameObject BtnBack;
	public GameObject BtnPlay;
	public GameObject BtnDelete;
	public GameObject BtnEdit;
	public GameObject BtnShare;
	
	/// <summary>
	/// Invoking an event with no subscriber throws a NullReferenceException, so handlers must be
	/// attached first.
	/// </summary>
	public void OnPlayPressed(object sender)
	{
		PlayPressed.Invoke(sender, EventArgs.Empty);
	}

	public void OnEditPressed(object sender)
	{
		EditPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnSharePressed(object sender)
	{
		SharePressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnDeletePressed(object sender)
	{
		DeletePressed.Invoke(sender, EventArgs.Empty);
	}
}
