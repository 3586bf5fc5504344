/*
 * Holds one leaderboard's identity and the scores fetched for it, split into all scores and
 * friends' scores. Both lists start empty and non-null.
 */
using System.Collections.Generic;

/// <summary>
/// Represents GameCenter-based leaderboards with the current top scores
/// </summary>
public class GamePlatformLeaderboard {
	/// <summary>
	/// Leaderboard ID
	/// </summary>
	public string				LeaderboardId;

	/// <summary>
	/// Leaderboard Title
	/// </summary>
	public string				Title;

	/// <summary>
	/// Leaderboard Text. Can be used for the description or/and the category of the leaderboard.
	/// </summary>
	public string				Text;

	/// <summary>
	/// Scores fetched from the GameCenter
	/// </summary>
	public List<GamePlatformScore> Scores = new List<GamePlatformScore>();
	/// <summary>
	/// Score fetched from the GameCenter concerning friends
	/// </summary>
	public List<GamePlatformScore> FriendsScore = new List<GamePlatformScore>();

	/// <summary>
	/// Default Constructor
	/// </summary>
	public GamePlatformLeaderboard() {
		Init(string.Empty, string.Empty);
	}
	/// <summary>
	/// Constructor with parameters
	/// </summary>
	/// <param name="leaderboardId">Leaderboard ID</param>
	/// <param name="title">Title</param>
	public GamePlatformLeaderboard(string leaderboardId, string title) {
		Init(leaderboardId, title);
	}

	/// <summary>
	/// Sets only the id and title: Text stays null with both constructors, and the parameterless
	/// one uses empty strings.
	/// </summary>
	private void Init(string leaderboardId, string title) {
		LeaderboardId = leaderboardId;
		Title = title;
	}

	/// <summary>
	/// Only the id and title are printed, not the scores.
	/// </summary>
	public override string ToString() {
		return string.Format("<Leaderboard> LeaderboardId: {0}, Title: {1}", LeaderboardId, Title);
	}
}
