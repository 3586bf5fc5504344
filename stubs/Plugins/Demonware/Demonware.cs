/*
 * Stands in for the native Demonware binding (the game server's client library): static DW_* calls that the game
 * polls. The server here is a local store, Demonware.json under Application.persistentDataPath, holding the local
 * account's best time per leaderboard, its star count and highest course, and the Friends who play (each a Name,
 * Stars, HighestCourse and BestTimes, written into the store by hand). The client is connected once the network was
 * started and the account set, while the network is reachable. Writes made while connected are stored; a
 * leaderboard read is pending (DW_HasLeaderboardData < 0) until the next DW_Update while connected answers it from
 * the store. A Facebook token registers the account with Facebook (registration 1 once connected, else 0); while
 * registered, the friend list is the player at index 0 followed by the stored friends, and a board holds the rows
 * of the player and of those friends that have a time on it, best time first, ranked from 1. While not registered
 * there are no friends, and a board holds at most the player's row. There are no pictures.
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
		public List<Friend> Friends { get; set; } = new List<Friend>();
	}

	/// <summary>A friend who plays, as the server knows them.</summary>
	private class Friend
	{
		public string Name { get; set; }
		public int Stars { get; set; }
		public int HighestCourse { get; set; }
		public Dictionary<int, float> BestTimes { get; set; } = new Dictionary<int, float>();
	}

	private static bool _started;
	private static string _account;
	private static string _nickname;
	private static string _facebookToken;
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

	private static bool Registered { get { return Connected && !string.IsNullOrEmpty(_facebookToken); } }

	/// <summary>1 = registered with Facebook, 0 = not, negative = not known yet (before connecting).</summary>
	public static int DW_IsFacebookRegistered() { return Connected ? (Registered ? 1 : 0) : -1; }

	/// <summary>Hands a Facebook token over, which registers the account with Facebook.</summary>
	public static void DW_SetFacebookToken(string token, int length)
	{
		_facebookToken = token;
		_log.Add("Demonware: Facebook account registered, " + Data.Friends.Count + " friends");
	}

	/// <summary>While registered, the player and the stored friends; else 0.</summary>
	public static int DW_GetFriendNumber() { return Registered ? 1 + Data.Friends.Count : 0; }

	public static void DW_GetFriendName(int index, StringBuilder name) { name.Append(index == 0 ? _nickname : Data.Friends[index - 1].Name); }

	public static int DW_GetFriendHighestLevel(int index) { return index == 0 ? Data.HighestCourse : Data.Friends[index - 1].HighestCourse; }

	public static int DW_GetFriendTotalStar(int index) { return index == 0 ? Data.Stars : Data.Friends[index - 1].Stars; }

	public static void DW_GetFriendPicture(int index) { }

	/// <summary>1 when a requested picture has arrived; never, as there are no pictures.</summary>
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

	/// <summary>The rows of the player and (while registered) the friends with a time on the board, best time first,
	/// ranked from 1: all of them for a friends read, else those from rank <paramref name="startRank"/> on (0 = from
	/// the player's own row, none when the player has no time).</summary>
	private static List<LeaderboardReadBuffer> Answer(int leaderboardId, bool friendsOnly, int startRank)
	{
		List<LeaderboardReadBuffer> rows = new List<LeaderboardReadBuffer>();
		int friends = Registered ? Data.Friends.Count : 0;
		for (int i = 0; i <= friends; i++)
		{
			float time;
			if (!(i == 0 ? Data.BestTimes : Data.Friends[i - 1].BestTimes).TryGetValue(leaderboardId, out time)) continue;
			rows.Add(new LeaderboardReadBuffer
			{
				FriendIndex = i, IsHero = i == 0 ? 1 : 0, Nickname = i == 0 ? _nickname : Data.Friends[i - 1].Name, ScoreTime = time,
				StarNumber_LeaderboardLength = i == 0 ? Data.Stars : Data.Friends[i - 1].Stars,
			});
		}
		rows.Sort((a, b) => a.ScoreTime.CompareTo(b.ScoreTime));
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].Rank = i + 1;
			if (!friendsOnly) rows[i].StarNumber_LeaderboardLength = rows.Count;
		}
		if (friendsOnly) return rows;
		int first = startRank > 0 ? startRank - 1 : rows.FindIndex(row => row.IsHero == 1);
		return first < 0 || first >= rows.Count ? new List<LeaderboardReadBuffer>() : rows.GetRange(first, rows.Count - first);
	}
}
