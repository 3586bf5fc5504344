/*
 * Stands in for the Google Play Games binding's GoogleLeaderboard: a leaderboard's id and title. The service's
 * titles are not here, so the title is the id.
 */
public class GoogleLeaderboard
{
	private readonly string _id;

	public GoogleLeaderboard(string id) { _id = id; }

	public string GetLeaderboardId() { return _id; }
	public string GetDisplayName() { return _id; }
}
