/*
 * Forwards the compete screen's invite, leaderboard and back buttons as events; each event needs a
 * subscriber, since invoking one with none throws.
 */
using System;
using UnityEngine;

public class CompeteMenu : MonoBehaviour {

	#region Event Handlers
	
	public event EventHandler InviteFriendsPressed;
	public event EventHandler LeaderboardPressed;
	public event EventHandler BackPressed;
	
	#endregion
	
	public void OnInviteFriendsPressed(object sender)
	{
		InviteFriendsPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnLeaderboardPressed(object sender)
	{
		LeaderboardPressed.Invoke(sender, EventArgs.Empty);
	}
	
	public void OnBackPressed(object sender)
	{
		BackPressed.Invoke(sender, EventArgs.Empty);
	}
}
