/*
 * Stands in for the game's Facebook sign-in (its wrapper over the Facebook SDK). There is no Facebook here: the
 * player is never logged in, has no name or token, and a login attempt (CallFBInit) ends at once not logged in.
 * As the wrapper does after each attempt, the end is announced by calling OnPostFacebookLogIn on the live
 * components that have it (the game's DemonwareManager, which then tells its waiting menus).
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

	/// <summary>Sets the SDK up at start; with no saved Facebook session there is nothing to resume.</summary>
	public void InitialSetup() { }

	/// <summary>Starts the SDK and tries to log in (<paramref name="forceLogin"/>: ask the user again). The attempt
	/// ends not logged in, and OnPostFacebookLogIn is sent.</summary>
	public void CallFBInit(bool forceLogin)
	{
		foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo handler = mb.GetType().GetMethod("OnPostFacebookLogIn", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null);
			if (handler != null) handler.Invoke(mb, null);
		}
	}

	public bool IsLoggedIn() { return false; }

	/// <summary>The logged-in user's name; empty, nobody is logged in.</summary>
	public string GetUserName() { return ""; }

	/// <summary>The session's access token; empty, there is no session.</summary>
	public string GetAccessToken() { return ""; }
}
