/*
 * Stands in for the native Demonware binding (the game server's client library): static DW_* calls that the game
 * polls. The server here is a local store, Demonware.json under Application.persistentDataPath, holding the local
 * account's best time per leaderboard and its star count. The client is connected once the network was started
 * and the account set, while the network is reachable. Writes made while connected are stored; a leaderboard read
 * is pending (DW_HasLeaderboardData < 0) until the next DW_Update while connected answers it from the store. The
 * only player known is the local one, so a board holds at most that player's row (IsHero 1, friend index 0, rank
 * 1). There is no Facebook here: registration is 0 (not registered) once connected, and there are no friends.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class Demonware
{
	/// <summary>One leaderboard row as the library writes it into the caller's buffer.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LeaderboardReadBuffer
	{
		/// <summary>Index in the friend list (0 is the local player).</summary>
		public int FriendIndex;
		/// <summary>1 for the local player's own row.</summary>
		public int IsHero;
		public string Nickname;
		/// <summary>1 for the best time.</summary>
		public int Rank;
		/// <summary>The time in seconds; 0 when none.</summary>
		public float ScoreTime;
		/// <summary>In a friends read, the friend's star count; otherwise the number of rows in the whole board.</summary>
		public int StarNumber_LeaderboardLength;
	}

	private class Store
	{
		public Dictionary<int, float> BestTimes { get; set; } = new Dictionary<int, float>();
		public int Stars { get; set; }
		public int HighestCourse { get; set; }
	}

	private static bool _started;
	private static string _account;
	private static string _nickname;
	private static Store _store;
	private static string _storePath;
	private static int[] _request;
	private static List<LeaderboardReadBuffer> _result;
	private static readonly List<string> _log = new List<string>();

	private static string StorePath { get { return Path.Combine(Application.persistentDataPath, "Demonware.json"); } }

	private static Store Data
	{
		get
		{
			if (_store == null || _storePath != StorePath)
			{
				_storePath = StorePath;
				_store = File.Exists(_storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_storePath)) : new Store();
			}
			return _store;
		}
	}

	private static bool Connected
	{
		get { return _started && _account != null && Application.internetReachability != NetworkReachability.NotReachable; }
	}

	private static void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(_storePath));
		File.WriteAllText(_storePath, JsonSerializer.Serialize(_store));
	}

	/// <summary>Starts the network layer.</summary>
	public static void DW_StartNetwork(int mode) { _started = true; }

	/// <summary>Logs in with the account; the nickname names the player's rows.</summary>
	public static void DW_SetAccountInfo(string accountName, string password, string nickname)
	{
		_account = accountName;
		_nickname = nickname;
		_log.Add("Demonware: account " + accountName + " (" + nickname + ")" + (Connected ? " connected" : " waiting for the network"));
	}

	/// <summary>1 when connected, else 0.</summary>
	public static int DW_IsConnected() { return Connected ? 1 : 0; }

	/// <summary>Pumps the library: answers the pending leaderboard read while connected.</summary>
	public static void DW_Update(float deltaTime)
	{
		if (_request != null && _result == null && Connected) _result = Answer(_request[0], _request[1] != 0, _request[2]);
	}

	/// <summary>Writes the library's pending log lines to the console log.</summary>
	public static void DW_ShowLog()
	{
		foreach (string line in _log) Debug.Log(line);
		_log.Clear();
	}

	/// <summary>1 = registered with Facebook, 0 = not, negative = not known yet (before connecting).</summary>
	public static int DW_IsFacebookRegistered() { return Connected ? 0 : -1; }

	/// <summary>Hands a Facebook token over; there is no Facebook service here, so registration stays 0.</summary>
	public static void DW_SetFacebookToken(string token, int length) { _log.Add("Demonware: no Facebook service, token not used"); }

	public static int DW_GetFriendNumber() { return 0; }

	public static void DW_GetFriendName(int index, StringBuilder name) { }

	public static int DW_GetFriendHighestLevel(int index) { return 0; }

	public static int DW_GetFriendTotalStar(int index) { return 0; }

	public static void DW_GetFriendPicture(int index) { }

	/// <summary>1 when a requested picture has arrived; never, as there are no friends.</summary>
	public static int DW_IsPictureReady() { return 0; }

	public static void DW_GetCurrentPicture(sbyte[] buffer) { }

	/// <summary>Asks for rows of a leaderboard: friends only (<paramref name="friendsOnly"/> 1), or the whole board
	/// from rank <paramref name="startRank"/> (0 = starting with the player's own row). Id -1 frees the last request.</summary>
	public static void DW_RequestLeaderboardData(int leaderboardId, int friendsOnly, int startRank)
	{
		_result = null;
		_request = leaderboardId == -1 ? null : new[] { leaderboardId, friendsOnly, startRank };
	}

	/// <summary>The number of rows of the answered request, or -1 while none is answered.</summary>
	public static int DW_HasLeaderboardData() { return _result != null ? _result.Count : -1; }

	/// <summary>Copies row <paramref name="index"/> of the answer into <paramref name="buffer"/>.</summary>
	public static void DW_GetLeaderboardData(LeaderboardReadBuffer buffer, int index)
	{
		if (buffer == null || _result == null || index < 0 || index >= _result.Count) return;
		LeaderboardReadBuffer row = _result[index];
		buffer.FriendIndex = row.FriendIndex;
		buffer.IsHero = row.IsHero;
		buffer.Nickname = row.Nickname;
		buffer.Rank = row.Rank;
		buffer.ScoreTime = row.ScoreTime;
		buffer.StarNumber_LeaderboardLength = row.StarNumber_LeaderboardLength;
	}

	/// <summary>Stores <paramref name="time"/> as the player's time on the board when connected and better (lower)
	/// than the stored one.</summary>
	public static void DW_UpdateLeaderboardScore(int leaderboardId, float time)
	{
		if (!Connected || time <= 0f) return;
		float best;
		if (Data.BestTimes.TryGetValue(leaderboardId, out best) && best <= time) return;
		Data.BestTimes[leaderboardId] = time;
		Save();
		_log.Add("Demonware: leaderboard " + leaderboardId + " best time " + time);
	}

	/// <summary>Stores the player's total stars and highest course when connected.</summary>
	public static void DW_UpdateStarNumber(int stars, int course)
	{
		if (!Connected) return;
		Data.Stars = stars;
		Data.HighestCourse = Mathf.Max(Data.HighestCourse, course);
		Save();
	}

	private static List<LeaderboardReadBuffer> Answer(int leaderboardId, bool friendsOnly, int startRank)
	{
		List<LeaderboardReadBuffer> rows = new List<LeaderboardReadBuffer>();
		float time;
		if (!Data.BestTimes.TryGetValue(leaderboardId, out time) || (!friendsOnly && startRank > 1)) return rows;
		rows.Add(new LeaderboardReadBuffer
		{
			FriendIndex = 0, IsHero = 1, Nickname = _nickname, Rank = 1, ScoreTime = time,
			StarNumber_LeaderboardLength = friendsOnly ? Data.Stars : 1,
		});
		return rows;
	}
}
