/// <summary>
/// Chooses an opponent's time for the next course from Demonware leaderboards through a polled,
/// multi-step search. RequestWorldOpponent stores the player's rank ratio from the last course,
/// presets the default course time and requests the target leaderboard, friends-only when friends
/// exist. DemonwareManager then calls Execute each update. Execute picks a friend at the player's
/// relative position or falls back to the global board, where a second request fetches the entry at
/// the same relative position.
/// </summary>
public class WorldOpponent {

	/// <summary>
	/// Shared read buffer for all instances; every read overwrites it, so values are copied out
	/// straight away.
	/// </summary>
	private static Demonware.LeaderboardReadBuffer _resultBuffer = new Demonware.LeaderboardReadBuffer();

	public bool OpponentScoreFound { get; private set; }
	public bool IsBallsy { get; private set; }

	public	float OpponentScore;
	public	int FriendID { get; private set; }

	// Datas for 3 step request
	private	float			_lastLevelRank;
	private int				_targetLevelLeaderBoard;
	private	bool			_isRequestingSecondLeaderboard;
	private bool			_hasFriend;

	public void RequestWorldOpponent(float lastLevelRank, int targetLevelLeaderboard) {
		_lastLevelRank = lastLevelRank;
		_targetLevelLeaderBoard = targetLevelLeaderboard;
		_isRequestingSecondLeaderboard = false;
		IsBallsy = true;
		FriendID = 0;
		// The friends-only board is tried only if the native friend count is positive; otherwise
		// the search goes straight to the global board.
		_hasFriend = Demonware.DW_GetFriendNumber() > 0;

		// treat every request here
		// 1) Try to get the score of a friend in the leaderboard progress_per_course_xx (choose an appropriate level from the previous course)
		// 2) If 1) failed, pick up player above the one from the previous course in progress_per_course_xx (choose an appropriate player's ranking)
		OpponentScoreFound = false;
		OpponentScore = GetDefaultWorldOpponentScore();

		Demonware.DW_RequestLeaderboardData(_targetLevelLeaderBoard, _hasFriend ? 1 : 0, 0);
	}
	
	public void Execute() {

		// Already found or request OK
		if (!OpponentScoreFound && !_isRequestingSecondLeaderboard) {
			// Test if result is an error or valid
			int resultRequestLeaderboard = Demonware.DW_HasLeaderboardData();

			// A friend has been found, manage friend datas
			if (_hasFriend &&  resultRequestLeaderboard >= 0) {
				bool needClear = false;
				if (resultRequestLeaderboard == 0) {
					needClear = true;
				}
				if (resultRequestLeaderboard == 1) {
					Demonware.DW_GetLeaderboardData(_resultBuffer, 0);
					// A single entry that is the player is treated like an empty friend result.
					if (_resultBuffer.IsHero >= 1) {
						needClear = true;
					} else {
						// friend has been found !
						OpponentScoreFound = true;
						OpponentScore = _resultBuffer.ScoreTime;
						FriendID = _resultBuffer.FriendIndex;
					}
				}

				// Falls back to the unfiltered leaderboard, which the next Execute call polls with
				// _hasFriend false.
				if (needClear) {
					_hasFriend = false;
					Demonware.DW_RequestLeaderboardData(_targetLevelLeaderBoard, 0, 0);
				} else {
					OpponentScoreFound = true;

					// Find the corresponding index in the leaderboard corresponding to the last course
					int nbResults = Demonware.DW_HasLeaderboardData();
					bool hasHero = false;
					// Leaves OpponentScore at the last friend before the player, or at the last
					// friend when the player is absent; that value stands if the index below runs
					// past the list.
					for (int i = 0; i < nbResults && !hasHero; ++i) {
						Demonware.DW_GetLeaderboardData(_resultBuffer, i);
						if (_resultBuffer.IsHero >= 1) {
							hasHero = true;
						} else {
							OpponentScore = _resultBuffer.ScoreTime;
							FriendID = _resultBuffer.FriendIndex;
						}
					}
				
					// Example: 5 entries including the player and a rank of 0.5 give 4 × 0.5 = 2,
					// so the third non-player entry is chosen; the cast truncates toward zero.
					float indexRequested = (float)(hasHero ? (nbResults - 1) : nbResults);
					indexRequested *= _lastLevelRank;
					int indexRequestedInt = (int)indexRequested;
				
					// Request
					for (int i = 0; i < nbResults; ++i) {
						Demonware.DW_GetLeaderboardData(_resultBuffer, i);
						if (_resultBuffer.IsHero >= 1) {
							continue;
						}
						
						if (indexRequestedInt <= 0) {
							OpponentScore = _resultBuffer.ScoreTime;
							FriendID = _resultBuffer.FriendIndex;
							break;
						} else {
							indexRequestedInt--;
						}
					}
				}
			} else if (resultRequestLeaderboard == 0) {
				// Nothing has been found !
				OpponentScoreFound = true;
			} else if (resultRequestLeaderboard >= 1) {
				// Go for the next monkey describing its star number in current course !
				Demonware.DW_GetLeaderboardData(_resultBuffer, 0);

				if ( _resultBuffer.StarNumber_LeaderboardLength == 0) {
					OpponentScoreFound = true;
				} else {
				
					// Example: a length of 200 and a rank of 0.3 request position 60, passed as
					// the third argument.
					float indexRequested = (float)_resultBuffer.StarNumber_LeaderboardLength;
					indexRequested *= _lastLevelRank;
					int indexRequestedInt = (int)indexRequested;
					Demonware.DW_RequestLeaderboardData(_targetLevelLeaderBoard, 0, indexRequestedInt);
					_isRequestingSecondLeaderboard = true;
				}
			}
		} else if (!OpponentScoreFound) {
			// Second leaderboard request
			int resultRequestLeaderboard = Demonware.DW_HasLeaderboardData();
			// A negative result means not yet answered, so the same step runs again on the next
			// call; the first step follows the same rule.
			if (resultRequestLeaderboard == 0) {
				OpponentScoreFound = true;
			} else if (resultRequestLeaderboard > 0) {
				Demonware.DW_GetLeaderboardData(_resultBuffer, 0);
				OpponentScore = _resultBuffer.ScoreTime;
				// A near-zero time counts as no score, so the default time is kept and IsBallsy
				// stays true. Only a real time from this step sets IsBallsy to false.
				if (OpponentScore <= 0.01f) {
					 OpponentScore = GetDefaultWorldOpponentScore();
				} else {
					IsBallsy = false;
				}
				OpponentScoreFound = true;
			}
		}
	}

	/// <summary>
	/// Uses the second of the three times GetCourseStarTime fills in and discards the other two.
	/// </summary>
	public static float GetDefaultWorldOpponentScore() {
		float tmp1 = 0f, tmp2 = 0f;
		float defaultScore = 0f;
		CourseGeneratorManager.Instance.GetCourseStarTime(ref tmp1, ref defaultScore, ref tmp2);
		return defaultScore;
	}

}
