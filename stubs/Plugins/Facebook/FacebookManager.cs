/*
 * Stands in for the game's Facebook sign-in (its wrapper over the Facebook SDK). The Facebook account of this
 * machine is the file Facebook.json in the save folder (Application.persistentDataPath), holding the user's Name
 * and AccessToken. A login attempt (CallFBInit) ends logged in as that account when the file is there and the
 * network is reachable, else not logged in. A login is remembered in the save folder (FacebookSession.json), and
 * the start-up session check (InitialSetup) restores only such a session. As the wrapper does after each attempt,
 * the end is announced by calling OnPostFacebookLogIn on the live components that have it (the game's
 * DemonwareManager, which then hands the token to the server and tells its waiting menus). The session check ends
 * the same way once the game's server client is connected, as the wrapper hands its outcome to that client.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public class FacebookManager
{
	private static FacebookManager _instance;

	/// <summary>The one sign-in object.</summary>
	public static FacebookManager Instance { get { return _instance ?? (_instance = new FacebookManager()); } }

	private FacebookManager() { }

	/// <summary>A Facebook account: the user's name and the session's access token.</summary>
	private class Account
	{
		public string Name { get; set; }
		public string AccessToken { get; set; }
	}

	/// <summary>The logged-in account, or null.</summary>
	private Account _session;

	private static string SavePath(string file) { return Path.Combine(Application.persistentDataPath, file); }

	/// <summary>True while a log-out is under way; never here.</summary>
	public bool IsDisconecting { get { return false; } }

	/// <summary>Sets the SDK up at start and checks for a saved session: once the server client is connected, the
	/// check restores a remembered login (else ends not logged in), and OnPostFacebookLogIn is sent.</summary>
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
			Instance.End(SavePath("FacebookSession.json"));
			Destroy(this);
		}
	}

	/// <summary>Starts the SDK and tries to log in (<paramref name="forceLogin"/>: ask the user again): logged in as
	/// this machine's account when Facebook.json is there and the network is reachable, and then remembered; else
	/// not logged in. OnPostFacebookLogIn is sent.</summary>
	public void CallFBInit(bool forceLogin)
	{
		string account = SavePath("Facebook.json");
		bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
		if (reachable && File.Exists(account))
			File.Copy(account, SavePath("FacebookSession.json"), true);
		End(reachable ? account : null);
	}

	/// <summary>Ends an attempt logged in as the account in <paramref name="accountFile"/> when it exists, else not
	/// logged in, and announces it.</summary>
	private void End(string accountFile)
	{
		_session = accountFile != null && File.Exists(accountFile) ? JsonSerializer.Deserialize<Account>(File.ReadAllText(accountFile)) : null;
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

	public bool IsLoggedIn() { return _session != null; }

	/// <summary>The logged-in user's name; empty when nobody is logged in.</summary>
	public string GetUserName() { return _session != null ? _session.Name ?? "" : ""; }

	/// <summary>The session's access token; empty when there is no session.</summary>
	public string GetAccessToken() { return _session != null ? _session.AccessToken ?? "" : ""; }
}
