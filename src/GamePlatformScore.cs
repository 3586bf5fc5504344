/*
 * Plain record of one leaderboard score with its rank, owner and display text. Text fields default
 * to empty and Date to the default DateTime value, so an unfilled score prints without null
 * checks.
 */
using System;

/// <summary>
/// Contains data about a leaderboard score.
///
/// <note>
/// If the Category is empty, the platform will use the default leaderboard category.
/// </note>
/// </summary>
public class GamePlatformScore {
	// Score value, in the currency format for which it was submitted.
	public long Value;
	// Context used for the score cell.
	public long Context;
	/// <summary>
	/// Player ID that scored the score.
	/// </summary>
	public string PlayerId;
	// Leaderboard rank the score was submitted with. May no longer be current.
	public int Rank;
	// True if the score player is a friend of the local player.
	public bool IsFriend;
	// Maximum rank of score out of the total scores in the corresponding leaderboard.
	public int MaxRange;
	// Signifies the specific leaderboard category.
	// If the Category is empty, the platform will use the default leaderboard category.
	public string Category = string.Empty;
	// Formatted value String for the score, using NumberFormatter.
	public string FormattedValue = string.Empty;
	// Date the score was submitted.
	public DateTime Date = new DateTime();
	// User name of the person whose score was retrieved.
	public string Alias = string.Empty;

	/// <summary>
	/// Default Constructor
	/// </summary>
	public GamePlatformScore() {}

	/// <summary>
	/// Return the score information
	/// </summary>
	public override string ToString() {
		// PlayerId and IsFriend are left out, and Value and Context print as raw longs.
		return string.Format("<Score> category: {0}, formattedValue: {1}, date: {2}, rank: {3}, " +
			"alias: {4}, maxRange: {5}, value: {6}, context: {7}",
			Category, FormattedValue, Date, Rank, Alias, MaxRange, Value, Context);
	}
};
