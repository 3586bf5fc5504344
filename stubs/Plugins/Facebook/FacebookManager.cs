/*
 * Stands in for the game's Facebook sign-in (its wrapper over the Facebook SDK). There is no Facebook here: the
 * player is never logged in, has no name or token, and a login attempt (CallFBInit) ends at once not logged in.
 * As the wrapper does after each attempt, the end is announced by calling OnPostFacebookLogIn on the live
 * components that have it (the game's DemonwareManager, which then tells its waiting menus). The start-up
 * session check (InitialSetup) ends the same way once the game's server client is connected, as the wrapper
 * hands its outcome to that client.
 */
using System.Reflection;
using UnityEngine;

public class FacebookManager
{
	private static FacebookManager _instance;

	/// <summary>The one sign-in object.</summary>
	public static FacebookManager Instance { get { return _instance ?? (_instance = new FacebookManager()); } }

	private FacebookManager() { }

	/// <summary>True while a log-out is under way; never here.</summary>
	public bool IsDisconecting { get { return false; } }

	/// <summary>Sets the SDK up at start and checks for a saved session: there is none, so once the server client
	/// is connected the check ends not logged in, and OnPostFacebookLogIn is sent.</summary>
	public void InitialSetup()
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
			if (Handler(mb) != null) { mb.gameObject.AddComponent<SessionCheck>(); return; }
	}

	/// <summary>Waits on the caller's object for the server client's connection, then ends the session check.</summary>
	private class SessionCheck : MonoBehaviour
	{
		private void Update()
		{
			if (Demonware.DW_IsConnected() != 1) return;
			Instance.CallFBInit(false);
			Destroy(this);
		}
	}

	/// <summary>Starts the SDK and tries to log in (<paramref name="forceLogin"/>: ask the user again). The attempt
	/// ends not logged in, and OnPostFacebookLogIn is sent.</summary>
	public void CallFBInit(bool forceLogin)
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo handler = Handler(mb);
			if (handler != null) handler.Invoke(mb, null);
		}
	}

	private static MethodInfo Handler(MonoBehaviour mb)
	{
		return mb.GetType().GetMethod("OnPostFacebookLogIn", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null);
	}

	public bool IsLoggedIn() { return false; }

	/// <summary>The logged-in user's name; empty, nobody is logged in.</summary>
	public string GetUserName() { return ""; }

	/// <summary>The session's access token; empty, there is no session.</summary>
	public string GetAccessToken() { return ""; }
}
