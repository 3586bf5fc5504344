/*
 * Stands in for the Google Play Games binding's GoogleGamesBinding: calls into the games service. Here the service
 * is local: the local player (an id made once, the machine's user name) signs in when the network is reachable;
 * achievements unlocked and scores submitted while signed in are recorded in GooglePlayGames.json under
 * Application.persistentDataPath and read back by the loads, whose answers GoogleGamesManager raises on its next
 * Update. The game is set up on the service with the achievements its data names (the release ids of
 * Resources/GamePlatformServices/GamePlatformServicesData.json), so a load lists those, locked until unlocked.
 * The service's own screens are only logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class GoogleGamesBinding
{
	/// <summary>Which scores a load covers, by when they were set.</summary>
	public enum TimeSpan { DAILY, WEEKLY, ALL_TIME }

	/// <summary>Everybody's scores or only the player's circles'.</summary>
	public enum LeaderboardCollection { PUBLIC, SOCIAL }

	/// <summary>What is kept on disk.</summary>
	private class Record
	{
		public string PlayerId { get; set; }
		public string PlayerName { get; set; }
		public Dictionary<string, long> Achievements { get; set; } = new Dictionary<string, long>();
		public Dictionary<string, Dictionary<string, ScoreRecord>> Scores { get; set; } = new Dictionary<string, Dictionary<string, ScoreRecord>>();
	}

	private class ScoreRecord
	{
		public long Score { get; set; }
		public long Millis { get; set; }
		public string Name { get; set; }
	}

	private static bool _signedIn;
	private static Record _record;
	private static string _recordPath;

	private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "GooglePlayGames.json"); } }

	private static Record Data
	{
		get
		{
			if (_record == null || _recordPath != FilePath)
			{
				_recordPath = FilePath;
				_record = File.Exists(_recordPath) ? JsonSerializer.Deserialize<Record>(File.ReadAllText(_recordPath)) : new Record();
				if (string.IsNullOrEmpty(_record.PlayerId))
				{
					_record.PlayerId = "local-" + System.Guid.NewGuid().ToString("N").Substring(0, 12);
					_record.PlayerName = string.IsNullOrEmpty(System.Environment.UserName) ? "Player" : System.Environment.UserName;
					Save();
				}
			}
			return _record;
		}
	}

	private static void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(_recordPath));
		File.WriteAllText(_recordPath, JsonSerializer.Serialize(_record));
	}

	private static long NowMillis { get { return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

	/// <summary>Signs the local player in, when the network is reachable.</summary>
	public static void DoSignIn()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) _signedIn = true;
	}

	public static void DoSignOut() { _signedIn = false; }

	public static bool GetIsSignedIn() { return _signedIn; }

	/// <summary>The signed-in player's id, or null when signed out.</summary>
	public static string GetCurrentPlayerId() { return _signedIn ? Data.PlayerId : null; }

	/// <summary>The signed-in player's name, or null when signed out.</summary>
	public static string GetCurrentPlayerDisplayName() { return _signedIn ? Data.PlayerName : null; }

	/// <summary>Records the achievement as unlocked (once) when signed in.</summary>
	public static void DoUnlockAchievement(string achievementId)
	{
		if (!_signedIn || string.IsNullOrEmpty(achievementId) || Data.Achievements.ContainsKey(achievementId)) return;
		Data.Achievements[achievementId] = NowMillis;
		Save();
	}

	/// <summary>Loads the unlocked achievements: OnAchievementsLoaded follows (SIGN_IN_REQUIRED when signed out).</summary>
	public static void DoLoadAchievements()
	{
		if (!_signedIn)
		{
			GoogleGamesManager.Post(() => GoogleGamesManager.RaiseAchievementsLoaded(GamesClientStatusCode.CommonStatusCode.SIGN_IN_REQUIRED, new List<GoogleAchievement>()));
			return;
		}
		List<GoogleAchievement> list = SetUpAchievements().Union(Data.Achievements.Keys)
			.Select(id => new GoogleAchievement(id, Data.Achievements.TryGetValue(id, out long millis) ? millis : -1)).ToList();
		GoogleGamesManager.Post(() => GoogleGamesManager.RaiseAchievementsLoaded(GamesClientStatusCode.CommonStatusCode.SUCCESS, list));
	}

	/// <summary>The achievement ids the game is set up with on the service.</summary>
	private static IEnumerable<string> SetUpAchievements()
	{
		string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "GamePlatformServices", "GamePlatformServicesData.json");
		if (!File.Exists(file)) return Enumerable.Empty<string>();
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			return doc.RootElement.GetProperty("Achievements").EnumerateArray()
				.Select(a => a.TryGetProperty("GPGSReleaseID", out JsonElement id) ? id.GetString() : null)
				.Where(id => !string.IsNullOrEmpty(id)).ToList();
	}

	/// <summary>Records <paramref name="score"/> for the signed-in player when it beats their best.</summary>
	public static void DoSubmitScore(string leaderboardId, long score)
	{
		if (!_signedIn || string.IsNullOrEmpty(leaderboardId)) return;
		Dictionary<string, ScoreRecord> board;
		if (!Data.Scores.TryGetValue(leaderboardId, out board)) Data.Scores[leaderboardId] = board = new Dictionary<string, ScoreRecord>();
		ScoreRecord best;
		if (board.TryGetValue(Data.PlayerId, out best) && best.Score >= score) return;
		board[Data.PlayerId] = new ScoreRecord { Score = score, Millis = NowMillis, Name = Data.PlayerName };
		Save();
	}

	/// <summary>Loads the best <paramref name="maxResults"/> scores of a leaderboard set within
	/// <paramref name="span"/>, highest first: OnLeaderboardScoresLoaded follows. Both collections hold the same
	/// scores here (only players of this machine are known).</summary>
	public static void DoLoadTopScores(string leaderboardId, TimeSpan span, LeaderboardCollection collection, int maxResults, bool forceReload)
	{
		List<GoogleLeaderboard> boards = new List<GoogleLeaderboard> { new GoogleLeaderboard(leaderboardId) };
		if (!_signedIn)
		{
			GoogleGamesManager.Post(() => GoogleGamesManager.RaiseScoresLoaded(GamesClientStatusCode.CommonStatusCode.SIGN_IN_REQUIRED, boards, new List<GoogleLeaderboardScore>()));
			return;
		}
		long since = span == TimeSpan.DAILY ? NowMillis - 86400000L : span == TimeSpan.WEEKLY ? NowMillis - 7 * 86400000L : long.MinValue;
		Dictionary<string, ScoreRecord> board;
		Data.Scores.TryGetValue(leaderboardId ?? "", out board);
		List<GoogleLeaderboardScore> rows = (board ?? new Dictionary<string, ScoreRecord>())
			.Where(s => s.Value.Millis >= since)
			.OrderByDescending(s => s.Value.Score).ThenBy(s => s.Value.Millis)
			.Take(System.Math.Max(0, maxResults))
			.Select((s, i) => new GoogleLeaderboardScore(i + 1, s.Value.Score, s.Value.Millis, new GoogleLeaderboardScore.ScoreHolder(s.Key, s.Value.Name)))
			.ToList();
		GoogleGamesManager.Post(() => GoogleGamesManager.RaiseScoresLoaded(GamesClientStatusCode.CommonStatusCode.SUCCESS, boards, rows));
	}

	/// <summary>The service's achievements screen: logs the unlocked achievements.</summary>
	public static void DoShowAllAchievements()
	{
		Debug.Log("Google Play Games achievements: " + (_signedIn ? string.Join(", ", Data.Achievements.Keys) : "(signed out)"));
	}

	/// <summary>The service's leaderboard screen: logs the leaderboard's scores.</summary>
	public static void DoShowSingleLeaderboard(string leaderboardId)
	{
		Dictionary<string, ScoreRecord> board;
		string rows = _signedIn && leaderboardId != null && Data.Scores.TryGetValue(leaderboardId, out board)
			? string.Join(", ", board.Values.OrderByDescending(s => s.Score).Select(s => s.Name + " " + s.Score)) : "(none)";
		Debug.Log("Google Play Games leaderboard " + leaderboardId + ": " + rows);
	}
}
