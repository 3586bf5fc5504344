/*
 * Connects the game to Demonware as a guest account and drives all of its traffic from a per-frame
 * Update poll. Start sets up Facebook and retries every 5 s until Google Play Games reports a
 * signed-in user. InitializeDemonware then starts the network with a device-derived account name
 * that is kept in a file. Each processed Update pumps the native layer, builds the friend list
 * once Facebook is registered, downloads one profile picture at a time, advances any WorldOpponent
 * search and completes at most one pending leaderboard or rank request, serving repeats from a 60
 * s cache. Only one request is pending at a time: a new call replaces the previous callbacks
 * without calling them, and losing connectivity fails pending callbacks and empties the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Representation of a friend on a friend list for Demonware.
/// </summary>
public class DemonwareFriend {

	private string _nickName;
	private int _friendID;
	private int _totalStars;
	private int _highestLevel;

	/// <summary>
	/// Stays null until Update's download loop loads an image; a null picture is what marks a
	/// friend as still needing a download.
	/// </summary>
	public UnityEngine.Texture2D ProfilePicture;

	/// <summary>
	/// When built by BuildFriendsList, the friend ID is the position in the native friend list, so
	/// it also indexes FriendList and GetFriendPicture.
	/// </summary>
	public DemonwareFriend(int aFriendID, string aNickName, int aTotalStars, int aHighestLevel) {
		_friendID = aFriendID;
		_nickName = aNickName;
		_totalStars = aTotalStars;
		_highestLevel = aHighestLevel;
	}

	public string NickName {
		get {
			return _nickName;
		}
	}

	/// <summary>
	/// Gets the unique friend ID (session based)
	/// </summary>
	public int FriendID {
		get {
			return _friendID;
		}
	}

	public int TotalStars {
		get {
			return _totalStars;
		}
	}

	public int HighestLevel {
		get {
			return _highestLevel;
		}
		// Only SetHeroHighestLevel changes this, and it moves the friend between
		// FriendsByHighestCoursePlayed buckets around the change; setting it anywhere else leaves
		// that map out of step.
		set {
			_highestLevel = value;
		}
	}

}

/// <summary>
/// Single scene component. Awake publishes it as Instance and creates the leaderboard cache, so
/// nothing may call into it before Awake has run.
/// </summary>
public class DemonwareManager : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Each handler is called once and then dropped: either when the friend list first becomes
	/// available, or at once when a Facebook login attempt ends logged out.
	/// </summary>
	public interface IFacebookReadyHandler
	{
		void FacebookReady();
	}

	/// <summary>
	/// Seconds a received leaderboard stays reusable, measured on realtimeSinceStartup, so time
	/// scale does not stretch it.
	/// </summary>
	public const float LEADERBOARD_KEEP_IN_MEMORY_TIME = 60f;

	/// <summary>
	/// Player-settings file that persists the generated account name, so the same guest account is
	/// reused on every launch.
	/// </summary>
	private const string FILE_NAME = "AccountData";

	/// <summary>
	/// Receives every entry read plus the one identified as the local player. Both arguments are
	/// null on timeout or lost connection, and playerEntry is null when the player is not among the
	/// entries.
	/// </summary>
	public delegate void OnLeaderboardDataObtainedCallback(System.Collections.Generic.IList<Demonware.LeaderboardReadBuffer> leaderboardEntries, Demonware.LeaderboardReadBuffer playerEntry);
	private OnLeaderboardDataObtainedCallback _onLeaderboardDataObtainedCallback;

	/// <summary>
	/// rankRatio is rank divided by leaderboard length. All four values are zero when the player
	/// has no score, nothing was returned, the request timed out or the connection was lost.
	/// </summary>
	public delegate void AsyncRankInfo(float rankRatio, int rank, int nbInLeaderboard, float scoreTime);
	private AsyncRankInfo _onAsyncRankInfo;

	private System.Collections.Generic.List<DemonwareFriend> _friendsList;
	/// <summary>
	/// Friends grouped by HighestLevel. It is built and cleared together with FriendList and kept
	/// in step by SetHeroHighestLevel.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DemonwareFriend>> _friendsByHighestCoursePlayed;

	/// <summary>
	/// Set once InitializeDemonware runs; until then Update takes the no-connection path on every
	/// frame.
	/// </summary>
	private bool _demonwareInitialized;

	[System.NonSerialized]
	public bool SocialEnabled = true;

	private System.Collections.Generic.List<IFacebookReadyHandler> _facebookReadyHandlerList = new System.Collections.Generic.List<IFacebookReadyHandler>(8);

	private string _accountName = new string('\0', 32);
	private string _accountPW = "Guest";
	private string _nickname = "Guest";

	public static DemonwareManager Instance {
		get;
		private set;
	}

	/// <summary>
	/// Counts as registered only when the native status equals 1, while IsFacebookStatusReady
	/// treats any non-negative status, 0 included, as known.
	/// </summary>
	public bool IsFacebookConnected {
		get {
			return Demonware.DW_IsFacebookRegistered() == 1;
		}
	}

	public bool IsFacebookStatusReady {
		get {
			return Demonware.DW_IsFacebookRegistered() >= 0;
		}
	}

	public System.Collections.Generic.List<DemonwareFriend> FriendList {
		get {
			return _friendsList;
		}
	}

	public System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DemonwareFriend>> FriendsByHighestCoursePlayed {
		get {
			return _friendsByHighestCoursePlayed;
		}
	}

	private void Awake() {
		Instance = this;
		_leaderboardDataCache = new System.Collections.Generic.List<LeaderboardData>(8);
	}

	/// <summary>
	/// DNS completion callback: starts Demonware if any address came back, otherwise schedules the
	/// sign-in check again in 5 s.
	/// </summary>
	private void DnsCheckDone(System.IAsyncResult ar) {
		var hostInfo = System.Net.Dns.EndGetHostEntry(ar);
		if (hostInfo != null && hostInfo.AddressList != null && hostInfo.AddressList.Length > 0) {
			InitializeDemonware();
		} else {
			Logger.Log("Cannot resolve demonware.net");
			// try again in 5 s
			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(CheckConnectionToMasterServer, 5f, false, true);
		}
	}

	/// <summary>
	/// Polled through the timed callback service every 5 s until Google Play Games reports a
	/// signed-in user; Demonware starts only after that.
	/// </summary>
	private void CheckConnectionToMasterServer() {
		if (GoogleGamesBinding.GetIsSignedIn()) {
			InitializeDemonware();
		} else {
			// try again in 5 s
			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(CheckConnectionToMasterServer, 5f, false, true);
		}
	}

	/// <summary>
	/// Marks the manager initialized before starting the network, so Update begins pumping on its
	/// next frame.
	/// </summary>
	private void InitializeDemonware() {
		_demonwareInitialized = true;
		Demonware.DW_StartNetwork(0);
		if (FileHandler.Instance.IsFileExist(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings)) {
			_accountName = FileHandler.Instance.ReadAsStringFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
			_accountName = _accountName.Trim();
		} else {
			// make a valid account name
			var hash = UnityEngine.SystemInfo.deviceUniqueIdentifier.GetHashCode();
			// Because & binds tighter than |, the low 32 bits are the constant plus the device
			// hash masked to 32 bits, and the high 32 bits are the EpochConverter value for now. A
			// negative hash is sign-extended by the ulong cast, and the mask discards the extra
			// bits.
			var name = (2147483657ul + (ulong)hash) & 0xFFFFFFFF | ((ulong)EpochConverter.ToEpoch(System.DateTime.Now) << 32);
			_accountName = name.ToString();
			// Saved at once, so later launches read this name back instead of generating one with
			// a new time part.
			FileHandler.Instance.SaveTo(FILE_NAME, _accountName, FileHandler.DirectoryType.ePlayerSettings, false);
		}
		Demonware.DW_SetAccountInfo(_accountName, _accountPW, _nickname);
	}

	/// <summary>
	/// Facebook setup runs before the first connection check, so a login can finish while Demonware
	/// is still waiting for sign-in.
	/// </summary>
	private void Start() {
		FacebookManager.Instance.InitialSetup();
		CheckConnectionToMasterServer();
	}

	/// <summary>
	/// Ends the current request. It runs after every delivered result, so a finished request leaves
	/// Update with nothing to poll; a cached LeaderboardData stays in the cache list.
	/// </summary>
	private void ClearLeaderboardCallbacks() {
		_onLeaderboardDataObtainedCallback = null;
		_onAsyncRankInfo = null;
		_currentLeaderboardRequest = null;
	}

	/// <summary>
	/// Treats the first friend-list entry as the local player. It moves that entry from its old
	/// level bucket to the new one, deletes the old bucket when it would become empty and creates
	/// the new bucket on demand. Example: moving from level 3, shared with one friend, to level 5
	/// leaves bucket 3 holding that friend and adds the player to bucket 5. Does nothing before the
	/// list exists.
	/// </summary>
	public void SetHeroHighestLevel(int level) {
		if (_friendsList != null && _friendsList.Count > 0) {
			var prevLevel = _friendsList[0].HighestLevel;
			if (_friendsByHighestCoursePlayed[prevLevel].Count == 1) {
				_friendsByHighestCoursePlayed.Remove(prevLevel);
			} else {
				_friendsByHighestCoursePlayed[prevLevel].Remove(_friendsList[0]);
			}
			_friendsList[0].HighestLevel = level;
			if (!_friendsByHighestCoursePlayed.ContainsKey(level)) {
				_friendsByHighestCoursePlayed.Add(level, new System.Collections.Generic.List<DemonwareFriend>());
			}
			_friendsByHighestCoursePlayed[level].Add(_friendsList[0]);
		}
	}

	/// <summary>
	/// Seconds left for the pending request. Only processed Update frames count it down, and each
	/// request method resets it (30 by default).
	/// </summary>
	private float _currentTimeOut = 30f;
	/// <summary>
	/// Real time of the last processed update; it is -1 until the first one, which therefore passes
	/// a delta of 0.
	/// </summary>
	private float _lastFrameRealTime = -1f;

	private void Update() {
		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable && _demonwareInitialized) {
			float deltaTime = 0f;
			if (_lastFrameRealTime > 0f) {
				deltaTime = UnityEngine.Time.realtimeSinceStartup - _lastFrameRealTime;
			}
			// A skipped frame does not update _lastFrameRealTime, so the delta keeps growing. At
			// 60 fps on the course screen, the first frame past 1 s runs with a delta of about 1
			// s.
			if (deltaTime < 1f) {
				// during a course, update at most once per second unless something is pending
				var screen = GameManager.ScreenName.Unknown;
				if (GameManager.Instance != null) {
					screen = GameManager.Instance.CurrentScreen;
				}
				bool needUpdate = true;
				// The default screen value is throttled like the course screen. A
				// Facebook-registered player without a friend list keeps updating every frame
				// until the list is built.
				if ((screen == GameManager.ScreenName.Course || screen == default(GameManager.ScreenName)) && _worldOpponent == null && _onLeaderboardDataObtainedCallback == null && _onAsyncRankInfo == null) {
					needUpdate = IsFacebookConnected && _friendsList == null;
				}
				if (!needUpdate) {
					return;
				}
			}
			_lastFrameRealTime = UnityEngine.Time.realtimeSinceStartup;
			// Receives the accumulated real time since the last processed frame.
			Demonware.DW_Update(deltaTime);

			Demonware.DW_ShowLog();
			// Stops decreasing once below zero; the request handlers below read a negative value
			// as timed out.
			if (_currentTimeOut >= 0f) {
				_currentTimeOut -= deltaTime;
			}


			if (IsFacebookConnected) {
				if (_friendsList == null) {
					// fetch the number of friends
					int nbFriend = Demonware.DW_GetFriendNumber();
					// A negative friend count means not yet available, so the build waits for a
					// later frame. Zero friends still builds an empty list and fires the handlers.
					if (nbFriend >= 0) {
						BuildFriendsList(); // build the friend list
						for (int i = 0; i < _facebookReadyHandlerList.Count; ++i) {
							var handler = _facebookReadyHandlerList[i];
							handler.FacebookReady();
						}
						_facebookReadyHandlerList.Clear();
					}
				} else if (_friendPictureDownloading < 0) {
					// fetch the next profile picture
					int index = 0;
					// Only one picture downloads at a time. _friendPictureDownloading holds the
					// index in flight, or -1 when idle, and the first friend without a picture is
					// picked.
					for (; index < _friendsList.Count; ++index) {
						if (_friendsList[index].ProfilePicture == null) {
							break;
						}
					}
					if (index < _friendsList.Count) {
						_friendPictureDownloading = index;
						Demonware.DW_GetFriendPicture(_friendPictureDownloading);
					}
				} else if (Demonware.DW_IsPictureReady() == 1) {
					// write picture bytes received
					sbyte[] picture = new sbyte[16384];
					// The picture is read into a fixed 16384-byte buffer, and each byte is
					// reinterpreted as unsigned for LoadImage.
					Demonware.DW_GetCurrentPicture(picture);

					// Write raw texture
					byte[] pictureData = Array.ConvertAll(
						picture,
						delegate(sbyte input) {
							return (byte)input;
						});
					// The 32x32 size is only initial; LoadImage replaces it with the decoded
					// image's size.
					UnityEngine.Texture2D newTexture = new UnityEngine.Texture2D(32, 32);
					// On a failed decode the picture stays null, so the next idle pass requests
					// the same friend again.
					if (newTexture.LoadImage(pictureData)) {
						_friendsList[_friendPictureDownloading].ProfilePicture = newTexture;
					} else {
						UnityEngine.Object.Destroy(newTexture);
					}

					_friendPictureDownloading = -1;
				}
			} else {
				// disconnect Facebook
				if (_friendsList != null) {
					// Losing Facebook registration fails pending requests, empties the cache and
					// drops the friend list, so a later registration rebuilds the list.
					DisconnectFacebook();
				}
			}

			// The search advances on every processed frame until GetWorldOpponentTime consumes it.
			// It polls the same DW_HasLeaderboardData as the requests below, and
			// RequestWorldOpponent refuses to start while one of those is pending.
			if (_worldOpponent != null) {
				_worldOpponent.Execute();
			}

			if (_onLeaderboardDataObtainedCallback != null) {
				// A null entry list means the request was sent and not yet answered. A non-null
				// list came from the cache and is delivered at once in the else branch.
				if (_currentLeaderboardRequest.LeaderboardEntries == null) {
					// A negative count means no answer yet, and polling repeats each frame until
					// data arrives or the timeout runs out.
					int nbLeaderboardEntry = Demonware.DW_HasLeaderboardData();
					if (nbLeaderboardEntry >= 0) {
						var leaderboardEntries = new System.Collections.Generic.List<Demonware.LeaderboardReadBuffer>();
						Demonware.LeaderboardReadBuffer playerEntry = null;
						for (int i = 0; i < nbLeaderboardEntry; ++i) {
							var entry = new Demonware.LeaderboardReadBuffer();
							Demonware.DW_GetLeaderboardData(entry, i);
							if (entry != null) {
								leaderboardEntries.Add(entry);
								// The player's entry is the one with friend index 0 or with the
								// current nickname; if several match, the last one wins.
								if (entry.FriendIndex == 0 || entry.Nickname == _nickname) {
									playerEntry = entry;
								}
							}
						}
						_currentLeaderboardRequest.LeaderboardEntries = leaderboardEntries;
						_currentLeaderboardRequest.PlayerEntry = playerEntry;
						// Cached for LEADERBOARD_KEEP_IN_MEMORY_TIME seconds under its id and
						// flags, and identical requests skip the network until it expires.
						_currentLeaderboardRequest.ExpirationTime = UnityEngine.Time.realtimeSinceStartup + LEADERBOARD_KEEP_IN_MEMORY_TIME;
						_leaderboardDataCache.Add(_currentLeaderboardRequest);
						_onLeaderboardDataObtainedCallback(leaderboardEntries, playerEntry);
						ClearLeaderboardCallbacks();
					} else if (_currentTimeOut < 0f) {
						Demonware.DW_RequestLeaderboardData(-1, 0, 0); // free the request
						_onLeaderboardDataObtainedCallback(null, null);
						ClearLeaderboardCallbacks();
					}
				} else {
					_onLeaderboardDataObtainedCallback(_currentLeaderboardRequest.LeaderboardEntries, _currentLeaderboardRequest.PlayerEntry);
					ClearLeaderboardCallbacks();
				}
			} else if (_onAsyncRankInfo != null) {
				Demonware.LeaderboardReadBuffer currentEntry = null;
				// Every returned entry is cached, but only the first is used for a rank request.
				// It carries the player's rank and time, and its StarNumber_LeaderboardLength is
				// used below as the leaderboard length.
				if (_currentLeaderboardRequest.LeaderboardEntries == null) {

					int nbLeaderboardEntry = Demonware.DW_HasLeaderboardData();
					// Zero entries caches an empty list, so repeats within the cache time report
					// zeros without asking the server.
					if (nbLeaderboardEntry == 0) {
						_currentLeaderboardRequest.LeaderboardEntries = new System.Collections.Generic.List<Demonware.LeaderboardReadBuffer>();
						_currentLeaderboardRequest.ExpirationTime = UnityEngine.Time.realtimeSinceStartup + LEADERBOARD_KEEP_IN_MEMORY_TIME;
						_leaderboardDataCache.Add(_currentLeaderboardRequest);
						_onAsyncRankInfo(0, 0, 0, 0);
						ClearLeaderboardCallbacks();
					} else if (nbLeaderboardEntry > 0) {
						_currentLeaderboardRequest.LeaderboardEntries = new System.Collections.Generic.List<Demonware.LeaderboardReadBuffer>();
						for (int i = 0; i < nbLeaderboardEntry; ++i) {
							var entry = new Demonware.LeaderboardReadBuffer();
							Demonware.DW_GetLeaderboardData(entry, i);
							_currentLeaderboardRequest.LeaderboardEntries.Add(entry);
							if (entry.FriendIndex == 0 || entry.Nickname == _nickname) {
								_currentLeaderboardRequest.PlayerEntry = entry;
							}
						}
						currentEntry = _currentLeaderboardRequest.LeaderboardEntries[0];
						_currentLeaderboardRequest.ExpirationTime = UnityEngine.Time.realtimeSinceStartup + LEADERBOARD_KEEP_IN_MEMORY_TIME;
						_leaderboardDataCache.Add(_currentLeaderboardRequest);
					} else if (_currentTimeOut < 0f) {
						Demonware.DW_RequestLeaderboardData(-1, 0, 0); // free the request
						_onAsyncRankInfo(0, 0, 0, 0);
						ClearLeaderboardCallbacks();
					}
				} else if (_currentLeaderboardRequest.LeaderboardEntries.Count == 0) {
					_onAsyncRankInfo(0, 0, 0, 0);
					ClearLeaderboardCallbacks();
				} else {
					currentEntry = _currentLeaderboardRequest.LeaderboardEntries[0];
				}

				if (currentEntry != null) {
					if (currentEntry.ScoreTime <= 0.001f) {
						// player has no entry in this leaderboard
						_onAsyncRankInfo(0, 0, 0, 0);
						ClearLeaderboardCallbacks();
					} else {
						// Example: rank 25 with StarNumber_LeaderboardLength 100 gives a ratio of
						// 0.25 and nbReadback 100. A length of 0 leaves ratio 1 and nbReadback 1.
						float readbackRatio = 1f;
						int nbReadback = 1;
						if (currentEntry.StarNumber_LeaderboardLength != 0) {
							readbackRatio = (float)currentEntry.Rank / currentEntry.StarNumber_LeaderboardLength;
							nbReadback = currentEntry.StarNumber_LeaderboardLength;
						}
						int rank = currentEntry.Rank;
						float scoreTime = currentEntry.ScoreTime;
						// A rank of 0 gives a ratio of 0 and leaves the previously stored
						// LAST_RANK untouched.
						if (readbackRatio > 0f)
							UnityEngine.PlayerPrefs.SetFloat("LAST_RANK", readbackRatio);
						_onAsyncRankInfo(readbackRatio, rank, nbReadback, scoreTime);
						ClearLeaderboardCallbacks();
					}
				}

			}

		} else {
			// Runs every frame while offline or before initialization, so any request made in that
			// state fails on the next frame.
			CleanupNoConnection();
		}
	}

	/// <summary>
	/// A handler added after the friend list is built fires only when the list is rebuilt or a
	/// later login attempt ends logged out.
	/// </summary>
	public void AddCallbackWhenFacebookReady(IFacebookReadyHandler handler)
	{
		_facebookReadyHandlerList.Add(handler);
	}

	/// <summary>
	/// Called after a Facebook login attempt. On success it stores the Facebook name for player
	/// matching and hands the token to Demonware, and the handlers fire later from Update once
	/// friends arrive. On failure they fire at once.
	/// </summary>
	public void OnPostFacebookLogIn() {
		if (FacebookManager.Instance.IsLoggedIn()) {
			_nickname = FacebookManager.Instance.GetUserName();
			string accessToken = FacebookManager.Instance.GetAccessToken();
			if (!string.IsNullOrEmpty(accessToken)) {
				Demonware.DW_SetFacebookToken(accessToken, accessToken.Length);
			}
		} else {
			for (int i = 0; i < _facebookReadyHandlerList.Count; ++i) {
				var handler = _facebookReadyHandlerList[i];
				handler.FacebookReady();
			}
			_facebookReadyHandlerList.Clear();
		}
	}

	/// <summary>
	/// Fails whatever request is pending with null or zero results, then empties the whole cache.
	/// It leaves the friend list and any opponent search alone.
	/// </summary>
	private void CleanupNoConnection() {
		if (_onLeaderboardDataObtainedCallback != null) {
			_onLeaderboardDataObtainedCallback(null, null);
		}

		if (_onAsyncRankInfo != null) {
			_onAsyncRankInfo(0f, 0, 0, 0f);
		}

		ClearLeaderboardCallbacks();

		_leaderboardDataCache.Clear();
	}

	public void DisconnectFacebook() {
		CleanupNoConnection();

		ClearFriendsList();
	}

	/// <summary>
	/// Nulling the list makes Update rebuild it on the next processed frame while Facebook is
	/// registered.
	/// </summary>
	public void ClearFriendsList() {
		_friendsList = null;
		_friendsByHighestCoursePlayed = null;
		_friendPictureDownloading = -1;
	}

	/// <summary>
	/// Friend IDs are the native indices 0 to n-1, so FriendList[i] is friend i, and each friend is
	/// also filed under its highest level.
	/// </summary>
	private void BuildFriendsList() {
		int nbFriend = Demonware.DW_GetFriendNumber();
		_friendsList = new System.Collections.Generic.List<DemonwareFriend>();
		_friendsByHighestCoursePlayed = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<DemonwareFriend>>();
		for (int i = 0; i < nbFriend; ++i) {
			System.Text.StringBuilder friendNickName = new System.Text.StringBuilder(32);
			Demonware.DW_GetFriendName(i, friendNickName);
			int friendHighestLevel = Demonware.DW_GetFriendHighestLevel(i);
			var friend = new DemonwareFriend(i, friendNickName.ToString(), Demonware.DW_GetFriendTotalStar(i), friendHighestLevel);
			_friendsList.Add(friend);
			if (!_friendsByHighestCoursePlayed.ContainsKey(friendHighestLevel)) {
				_friendsByHighestCoursePlayed.Add(friendHighestLevel, new System.Collections.Generic.List<DemonwareFriend>());
			}
			_friendsByHighestCoursePlayed[friendHighestLevel].Add(friend);
		}
	}

	private WorldOpponent _worldOpponent;

	/// <summary>
	/// Starts a search only when no leaderboard request, rank request or other search is pending,
	/// and returns false otherwise. The result is read later with GetWorldOpponentTime.
	/// </summary>
	public bool RequestWorldOpponent(float lastLevelRank, int targetLevelLeaderboard) {
		if (_onLeaderboardDataObtainedCallback == null && _onAsyncRankInfo == null && _worldOpponent == null) {
			_worldOpponent = new WorldOpponent();
			_worldOpponent.RequestWorldOpponent(lastLevelRank, targetLevelLeaderboard);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when no search exists, matching WorldOpponent's starting value.
	/// </summary>
	public bool IsBallsy() {
		if (_worldOpponent != null) {
			return _worldOpponent.IsBallsy;
		}
		return true;
	}

	/// <summary>
	/// Consumes the search: it returns the score the search holds, even if the search is
	/// unfinished, and discards it. Without a search it returns the course default time.
	/// </summary>
	public float GetWorldOpponentTime() {
		if (_worldOpponent != null) {
			float result = _worldOpponent.OpponentScore;
			_worldOpponent = null;
			return result;
		}

		return WorldOpponent.GetDefaultWorldOpponentScore();
	}

	/// <summary>
	/// Returns 0 when there is no search. Unlike GetWorldOpponentTime it leaves the search in
	/// place, so call it first.
	/// </summary>
	public int GetWorldOpponentFriend() {
		if (_worldOpponent != null) {
			return _worldOpponent.FriendID;
		}

		return 0;
	}

	private int _friendPictureDownloading = -1;

	/// <summary>
	/// Answered requests keyed by leaderboard id and both flags. Expired entries are pruned only
	/// when a new request starts.
	/// </summary>
	private System.Collections.Generic.List<LeaderboardData> _leaderboardDataCache;

	public void ClearLeaderBoardDataCache() {
		_leaderboardDataCache.Clear();
	}

	/// <summary>
	/// Walks backwards so RemoveAt does not shift entries not yet visited.
	/// </summary>
	private void CleanLeaderboardCache() {
		int nbRequests = _leaderboardDataCache.Count;
		float currentTime = UnityEngine.Time.realtimeSinceStartup;
		for (int i = nbRequests - 1; i >= 0; --i) {
			if (_leaderboardDataCache[i].ExpirationTime < currentTime) {
				_leaderboardDataCache.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// One request and, once it is answered, its result; ExpirationTime stays -1 until data
	/// arrives.
	/// </summary>
	private class LeaderboardData {
		public int LeaderboardId;
		public int FriendsOnly;
		public int TopRankingsOnly;
		public System.Collections.Generic.IList<Demonware.LeaderboardReadBuffer> LeaderboardEntries;
		public Demonware.LeaderboardReadBuffer PlayerEntry;
		public float ExpirationTime = -1f;

		public LeaderboardData(int leaderboardId,
			int friendsOnly,
			int topRankingsOnly) {
			LeaderboardId = leaderboardId;
			FriendsOnly = friendsOnly;
			TopRankingsOnly = topRankingsOnly;
		}
	}

	/// <summary>
	/// Linear search that returns the first entry with the same id and flags, or null.
	/// </summary>
	private LeaderboardData FindCachedLeaderboardRequest(
		int leaderboardId,
		int friendsOnly,
		int topRankingsOnly) {
		int nbRequests = _leaderboardDataCache.Count;
		for (int i = 0; i < nbRequests; ++i) {
			LeaderboardData data = _leaderboardDataCache[i];
			if (data.LeaderboardId == leaderboardId && data.FriendsOnly == friendsOnly && data.TopRankingsOnly == topRankingsOnly) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// The request Update is polling or serving. A cache hit is the same object held in the cache
	/// list, so it is not added again.
	/// </summary>
	private LeaderboardData _currentLeaderboardRequest;

	/// <summary>
	/// Cancels any opponent search and replaces a pending request without calling its callback. A
	/// cached result is delivered on the next processed Update, not immediately.
	/// </summary>
	public void RequestLeaderboardData(int leaderboardId, int friendsOnly, int topRankingsOnly, OnLeaderboardDataObtainedCallback callback, float timeOut = 30f) {
		if (_worldOpponent != null) {
			_worldOpponent = null;
		}
		CleanLeaderboardCache();

		_currentTimeOut = timeOut;
		_onLeaderboardDataObtainedCallback = callback;
		_onAsyncRankInfo = null;
		_currentLeaderboardRequest = FindCachedLeaderboardRequest(leaderboardId, friendsOnly, topRankingsOnly);
		if (_currentLeaderboardRequest == null) {
			_currentLeaderboardRequest = new LeaderboardData(leaderboardId, friendsOnly, topRankingsOnly);
			Demonware.DW_RequestLeaderboardData(leaderboardId, friendsOnly, topRankingsOnly);
		}
	}

	/// <summary>
	/// Requests with both flags 0 and uses only the first returned entry, cached under the same key
	/// as RequestLeaderboardData(leaderboard, 0, 0). Unlike that method, it leaves an opponent
	/// search in place.
	/// </summary>
	public void GetPlayerLeaderboardRank(int leaderboard, AsyncRankInfo callbackFunc, float timeOut = 30f) {
		CleanLeaderboardCache();

		_currentTimeOut = timeOut;
		_onLeaderboardDataObtainedCallback = null;
		_onAsyncRankInfo = callbackFunc;
		_currentLeaderboardRequest = FindCachedLeaderboardRequest(leaderboard, 0, 0);
		if (_currentLeaderboardRequest == null) {
			_currentLeaderboardRequest = new LeaderboardData(leaderboard, 0, 0);
			Demonware.DW_RequestLeaderboardData(leaderboard, 0, 0); // top ranking only = 0 because we want the rank
		}
	}

	/// <summary>
	/// Returns null for an out-of-range index, before the friend list exists, or while the picture
	/// has not arrived.
	/// </summary>
	public UnityEngine.Texture2D GetFriendPicture(int friendIndex) {
		if (friendIndex >= 0 && _friendsList != null && friendIndex < _friendsList.Count) {
			return _friendsList[friendIndex].ProfilePicture;
		}
		return null;
	}

}
