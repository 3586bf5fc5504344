/*
 * Stands in for the Google Play Games binding's GoogleLeaderboardScore: one row of a loaded leaderboard (rank,
 * score, when it was set, and who holds it).
 */
public class GoogleLeaderboardScore
{
	/// <summary>The player who holds a score.</summary>
	public class ScoreHolder
	{
		private readonly string _playerId;
		private readonly string _displayName;

		public ScoreHolder(string playerId, string displayName) { _playerId = playerId; _displayName = displayName; }

		public string GetPlayerId() { return _playerId; }
		public string GetDisplayName() { return _displayName; }
	}

	private readonly long _rank;
	private readonly long _score;
	private readonly long _millis;
	private readonly ScoreHolder _holder;

	public GoogleLeaderboardScore(long rank, long score, long millis, ScoreHolder holder)
	{
		_rank = rank;
		_score = score;
		_millis = millis;
		_holder = holder;
	}

	/// <summary>1 for the best score.</summary>
	public long GetRank() { return _rank; }
	public long GetRawScore() { return _score; }
	public string GetDisplayScore() { return _score.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	public string GetScoreHolderDisplayName() { return _holder.GetDisplayName(); }
	/// <summary>When the score was set, in milliseconds since 1970 (UTC).</summary>
	public long GetTimestampMillis() { return _millis; }
	public ScoreHolder GetScoreHolder() { return _holder; }
}
