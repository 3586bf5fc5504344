/*
 * Keeps one persistent manager object that signs the player in through GoogleGamesBinding,
 * requests achievements and leaderboard scores, and queues score and achievement reports until
 * they can be submitted. The public Retrieve methods only set a due time or queue a request.
 * Update runs every unpaused frame and compares Time.realtimeSinceStartup against those times to
 * make the actual binding calls, but only once the player is logged. Results arrive through static
 * GoogleGamesManager events subscribed in Start. Those handlers rebuild the _achievements and
 * _leaderboards caches and raise the public On callbacks. A failed request moves its due time a
 * fixed number of seconds ahead, so Update retries it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


    [System.Serializable()]

    public class GamePlatformServicesManager : MonoBehaviour 
    {
        public const string STARS_TOTAL_TYPE = "STARS_TOTAL";
        /// <summary>
        /// Global selects the PUBLIC leaderboard collection and Friends the SOCIAL one when scores
        /// are loaded. The scope of the request in flight also decides whether loaded
        /// scores land in Scores or FriendsScore.
        /// </summary>
        public enum LeaderboardScopes
        {
            Global = 0,
            Friends = 1,
        }


        /// <summary>
        /// Raised from Update with the previous and the new player ID whenever the polled ID
        /// differs from the cached one. On the first sign-in the old ID is string.Empty.
        /// </summary>
        public Action<string, string> OnPlayerChanged;

        /// <summary>
        /// Raised by the same successful achievements response as OnAchievementProgressLoaded, and
        /// with the same list, right before it.
        /// </summary>
        public Action<List<GamePlatformAchievement>> OnAchievementDescriptionsLoaded;
        public Action<List<GamePlatformAchievement>> OnAchievementProgressLoaded;
        /// <summary>
        /// Raised by SendAchievements for each cached achievement flagged unlocked that
        /// IsUnlockedLocally does not yet report.
        /// </summary>
        public Action<GamePlatformAchievement> OnAchievementUnlockedLocally;

        /// <summary>
        /// Raised after every successful score page, once per queued request, so a full refresh of
        /// N leaderboards fires it 2N times.
        /// </summary>
        public Action OnScoresLoaded;


        /// <summary>
        /// Set by OnApplicationPause; while true, Update returns at once and nothing is polled or
        /// requested.
        /// </summary>
        private bool _isPaused = false;
        /// <summary>
        /// Chooses which of the two configured IDs GetId and GetServerId return for every lookup;
        /// Awake always sets it to true.
        /// </summary>
        private bool _useReleaseIDs = false;
        /// <summary>
        /// Realtime after which Update polls the current player ID again; SetNextTimeOut moves it
        /// forward after each poll.
        /// </summary>
        private float _nextPlayerChangedCheck = 0;
        /// <summary>
        /// Stays empty until Update reads a non-null ID from the binding; IsLogged needs it
        /// non-empty.
        /// </summary>
        private string _playerID = string.Empty;
        /// <summary>
        /// Starts at 0, so the first Update while not logged calls DoRetrievePlayerProfile.
        /// UpdatePlayer then sets it to float.MaxValue.
        /// </summary>
        private float _askPlayerProfileTime = 0;



        /// <summary>
        /// Loaded in Awake. It maps local IDs and leaderboard types to server IDs and holds step
        /// counts and points. Lookups that check it for null report nothing found when it is
        /// missing.
        /// </summary>
        private GamePlatformServicesData _gamePlatformServicesData = null;

        /// <summary>
        /// Cleared and rebuilt in full on each successful achievements load, so references taken
        /// from it earlier go stale.
        /// </summary>
        private List<GamePlatformAchievement> _achievements = new List<GamePlatformAchievement>();
        /// <summary>
        /// Due-time pattern shared by all ask fields: 0 means ask on the next logged-in Update,
        /// float.MaxValue means nothing is pending, and any other value is a retry time.
        /// </summary>
        private float _askAchievementsDescriptionTime = 0;
        /// <summary>
        /// Set only by a successful achievements load; until then UpdateAchievements never requests
        /// progression.
        /// </summary>
        private bool _receivedAchievementsDescription = false;
        private float _askAchievementsProgressTime = 0;
        /// <summary>
        /// Maps server achievement IDs to step increments that are still unsent.
        /// ReportAchievementCounter adds to it and SendAchievements empties it.
        /// </summary>
        private Dictionary<string, int> _achievementsToPost = new Dictionary<string, int>();
        /// <summary>
        /// Set by SendAchievements when called while not logged; Update flushes once logged and
        /// clears it.
        /// </summary>
        private bool _sendAchievementsOnNextLogin = false;

       
        /// <summary>
        /// Filled lazily by GetLeaderboardById, from metadata, score responses or GetLeaderboard
        /// calls.
        /// </summary>
        private List<GamePlatformLeaderboard> _leaderboards = new List<GamePlatformLeaderboard>();
        /// <summary>
        /// Starts at float.MaxValue, so no scores are fetched until RetrieveAllLeaderboardScores or
        /// RetrieveLeaderboardScores sets it to 0.
        /// </summary>
        private float _askScoresTime = float.MaxValue;
        private bool _sendScoresOnNextLogin = false;

        /// <summary>
        /// Maps leaderboard IDs to the highest score reported since the last successful SendScores.
        /// </summary>
        private Dictionary<string, long> _scoresToPost = new Dictionary<string, long>();

        /// <summary>
        /// Seconds to wait before retrying after a failed achievements load. The leaderboard value
        /// is not read in this class.
        /// </summary>
        private const float _kAchievementsRetryTime = 10.0f;
        private const float _kLeaderboardsRetryTime = 10.0f;
        /// <summary>
        /// Seconds to wait before retrying a failed score page.
        /// </summary>
        private const float _kScoresRetryTime = 5.0f;

        #region Singleton
        private static GamePlatformServicesManager _sInstance = null;


        /// <summary>
        /// True only when the binding reports signed in and Update has already cached a player ID.
        /// After signing in it can therefore lag for up to one poll interval, 0.5 s.
        /// </summary>
        public bool IsLogged
        {
            get
            {
                return !string.IsNullOrEmpty( _playerID) && IsPlayerAuthenticated;
            }
        }

        public List<GamePlatformAchievement> Achievements 
        { 
            get { return _achievements; } 
        }
        public List<GamePlatformLeaderboard> Leaderboards 
        { 
            get { return _leaderboards; } 
        }

        /// <summary>
        /// Lazily creates a GameObject holding the component. AddComponent runs Awake at once, and
        /// Awake claims _sInstance itself before the assignment here.
        /// </summary>
        public static GamePlatformServicesManager Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    // Create the game object if was never instantiated
                    GameObject go = new GameObject(typeof(GamePlatformServicesManager).Name);
                    _sInstance = go.AddComponent<GamePlatformServicesManager>();
                }


                return _sInstance;
            }
        }
        #endregion

        /// <summary>
        /// Attached by Awake to the same game object that holds this manager.
        /// </summary>
        GoogleGamesManager _googleGamesManagerInstance;
        
        public string PlayerName
        {
            get
            {
                return GoogleGamesBinding.GetCurrentPlayerDisplayName();
            }
        }

        public bool IsPlayerAuthenticated
        {
            get
            {
                return GoogleGamesBinding.GetIsSignedIn();
            }
        }

        /// <summary>
        /// Claims the singleton only if none exists, and keeps the object across scene loads. It
        /// then renames the singleton's object and attaches a GoogleGamesManager, storing it on the
        /// singleton.
        /// </summary>
        void Awake()
        {
            if (_sInstance == null)
            {
                _sInstance = this;
            }

            DontDestroyOnLoad(this.gameObject);

            // The as cast yields null if the asset is missing or of another type. The lookups that
            // check for null then report nothing found.
            _gamePlatformServicesData = Resources.Load("GamePlatformServices/GamePlatformServicesData") as GamePlatformServicesData;

             _useReleaseIDs = true;

            _sInstance.name = typeof(GoogleGamesManager).Name;
            _sInstance._googleGamesManagerInstance = this.gameObject.AddComponent<GoogleGamesManager>();

            _isPaused = false;

        }

        /// <summary>
        /// Returns the configured achievement list directly, so callers share it and can change it.
        /// Unlike the lookups, it does not check whether the data loaded.
        /// </summary>
        public List<GamePlatformServicesData.AchievementData> GetAchievementsData()
        {
            return _gamePlatformServicesData.Achievements;
        }

        /// <summary>
        /// Subscribes to the static result events before starting sign-in, so no response can be
        /// missed. RetrieveAchievementDescriptions only marks a request as due; the load itself
        /// waits until Update sees the player logged.
        /// </summary>
        public void Start()
        {
            _isPaused = false;

            GoogleGamesManager.OnAchievementsLoaded += GoogleOnAchievementsLoaded;
            GoogleGamesManager.OnLeaderboardMetadataLoaded += GoogleOnLeaderboardMetadataLoaded;
            GoogleGamesManager.OnLeaderboardScoresLoaded += GoogleOnLeaderboardScoresLoaded;

            AuthenticatePlayer();

            RetrieveAchievementDescriptions();
        }

        #region Login
        /// <summary>
        /// Starts sign-in only when not already signed in. The outcome is never returned here;
        /// Update notices it by polling the player ID.
        /// </summary>
        public void AuthenticatePlayer()
        {
            if (!GoogleGamesBinding.GetIsSignedIn())
            {
                GoogleGamesBinding.DoSignIn();
            }
        }

        public void SignOut()
        {
            GoogleGamesBinding.DoSignOut();
        }



        #endregion

        /// <summary>
        /// On resume, the next player-ID poll is set 0.5 s ahead if no ID is cached yet and 5 s
        /// ahead once one is.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            _isPaused = isPaused;
            if (!_isPaused)
            {
                SetNextTimeOut();
            }
        }

        /// <summary>
        /// Each frame it polls the player ID when due. When logged it runs the due achievement and
        /// score requests and then flushes reports that were deferred. When not logged it tries the
        /// one-shot profile step instead.
        /// </summary>
        public void Update()
        {

  
            if (_isPaused)
            {
                return;
            }

            if (Time.realtimeSinceStartup > _nextPlayerChangedCheck)
            {
                string id = string.Empty;              

                id = GoogleGamesBinding.GetCurrentPlayerId();
                

                // A null ID is ignored and the cached ID stays, so sign-out is not seen as a
                // change here. For example, going from "" to "p1" raises OnPlayerChanged("",
                // "p1").
                if (id != null && !id.Equals(_playerID))
                {
                    string oldID = _playerID;

                    _playerID = id;


					if (OnPlayerChanged != null)
					{
						OnPlayerChanged(oldID, _playerID);
					}
                }

                // The poll is rescheduled whether or not the ID changed.
                SetNextTimeOut();                

            }

            if (IsLogged)
            {
                UpdateAchievements();
                UpdateScores();

                // Runs after UpdateAchievements and UpdateScores in the same frame. Because
                // IsLogged is true here, SendAchievements submits at once and does not set the
                // flag again.
                if (_sendAchievementsOnNextLogin)
                {
                    SendAchievements();
                    _sendAchievementsOnNextLogin = false;
                }

                if (_sendScoresOnNextLogin)
                {
                    SendScores();
                    _sendScoresOnNextLogin = false;
                }
            }
            else
            {
                UpdatePlayer();
            }            
        }

        /*This helps to throtle the checkups either if we lost connection to the timeout is short to try to reconnect us asap, if we are logged the timeout is longer*/
        void SetNextTimeOut()
        {
            // For example, at realtime 12.0 with no cached ID the next check is due at 12.5; with
            // an ID cached it is due at 17.0.
            if (string.IsNullOrEmpty(_playerID))
            {
                _nextPlayerChangedCheck = (Time.realtimeSinceStartup + 0.5f);
            }
            else
            {
                _nextPlayerChangedCheck = (Time.realtimeSinceStartup + 5);
            }
        }
        #region Friends

        #endregion

        #region Profile

        /// <summary>
        /// A one-shot gate: once the due time passes it becomes float.MaxValue. Later calls do
        /// nothing until something lowers _askPlayerProfileTime again.
        /// </summary>
        public void UpdatePlayer()
        {
            if (Time.realtimeSinceStartup > _askPlayerProfileTime)
            {
                _askPlayerProfileTime = float.MaxValue;
                DoRetrievePlayerProfile();
            }
        }

        private void DoRetrievePlayerProfile()
        {
        }
        #endregion

        #region Leaderboards

       /// <summary>
       /// One pending score fetch, pairing a leaderboard type from the data asset with a scope.
       /// </summary>
       private class ScoreRequest
        {
            public string LeaderboardType;
            public LeaderboardScopes Scope;


            public ScoreRequest(string leaderboardType, LeaderboardScopes scope)
            {
                this.LeaderboardType = leaderboardType;
                this.Scope = scope;
            }
        }

        /// <summary>
        /// Used as a stack: the last element is fetched next. A success removes the request in
        /// flight and asks for the new last element, and a failure leaves it in place for the retry.
        /// </summary>
        private List<ScoreRequest> _wantedLeaderboardScores = new List<ScoreRequest>();
        private ScoreRequest _inFlightScoreRequest = null;
        /// <summary>
        /// Replaces the queue with a Friends and then a Global request for every configured
        /// leaderboard. With leaderboards A and B the queue is [A-Friends, A-Global, B-Friends,
        /// B-Global], fetched from the end: B-Global, B-Friends, A-Global, A-Friends.
        /// </summary>
        public void RetrieveAllLeaderboardScores()
        {
            // The due time is reset only when the queue was empty. A non-empty queue means a chain
            // of success callbacks is already draining it.
            if (_wantedLeaderboardScores.Count == 0)
            {
                _askScoresTime = 0;
            }

            _wantedLeaderboardScores.Clear();

            foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
            {
                _wantedLeaderboardScores.Add(new ScoreRequest(leaderboard.Type, LeaderboardScopes.Friends));
                _wantedLeaderboardScores.Add(new ScoreRequest(leaderboard.Type, LeaderboardScopes.Global));
            }      
        }
        /// <summary>
        /// Adds one request unless the same type and scope is already queued, and uses the same
        /// rule for the due time. A new request goes at the end, so it is fetched next after the
        /// one in flight.
        /// </summary>
        public void RetrieveLeaderboardScores(string type, LeaderboardScopes scope)
        {
            if (_wantedLeaderboardScores.Count == 0)
            {
                _askScoresTime = 0;
            }
            if (_wantedLeaderboardScores.Find(l => l.LeaderboardType == type && l.Scope == scope) == null)
            {
                _wantedLeaderboardScores.Add(new ScoreRequest(type, scope));
            }
           
        }


        /// <summary>
        /// An unknown type resolves to an empty ID. The call asks for the top 25 all-time entries
        /// from the public or the social collection.
        /// </summary>
        void DoRetrieveLeaderboardScores(string type, LeaderboardScopes scope)
        {
            string id;
            GetLeaderboardInfoFromType(type, out id);

            GoogleGamesBinding.DoLoadTopScores(id, GoogleGamesBinding.TimeSpan.ALL_TIME, (scope == LeaderboardScopes.Global) ? GoogleGamesBinding.LeaderboardCollection.PUBLIC : GoogleGamesBinding.LeaderboardCollection.SOCIAL, 25,true);                   
        }

        /// <summary>
        /// True only if the data asset is loaded, the type is configured, and the ID chosen by
        /// _useReleaseIDs is non-empty.
        /// </summary>
        public bool LeaderboardExists(string type)
        {
            bool result = false;

            if (_gamePlatformServicesData != null)
            {
               GamePlatformServicesData.Leaderboard leaderboard = _gamePlatformServicesData.Leaderboards.Find(l => l.Type == type);

                if (leaderboard != null)
                {
                    string id = leaderboard.GetId(_useReleaseIDs);
                    result = !string.IsNullOrEmpty(id);
                }
            }

            return result;
        }

        /// <summary>
        /// Reverse of GetLeaderboardInfoFromType; the first entry whose current ID matches wins.
        /// </summary>
        public bool GetLeaderboardInfoFromId(string id, out string type)
        {
            if (_gamePlatformServicesData != null)
            {                
                foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
                {
                    if (id == leaderboard.GetId(_useReleaseIDs))
                    {
                        type = leaderboard.Type;
                        return true;
                    }
                }
            }

            type = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns true for the first entry with a matching type, even when its configured ID is
        /// empty. ReportScore therefore checks the ID, not the return value.
        /// </summary>
        public bool GetLeaderboardInfoFromType(string type, out string id)
        {
            if (_gamePlatformServicesData != null)
            {
                foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
                {
                    if (leaderboard.Type == type)
                    {
                        id = leaderboard.GetId(_useReleaseIDs);
                        return true;
                    }
                }
            }

            id = string.Empty;
            return false;
        }

        /// <summary>
        /// A configured type always yields a cached leaderboard, creating an empty one if needed.
        /// An unknown type yields null.
        /// </summary>
        public GamePlatformLeaderboard GetLeaderboard(string type)
        {
            string id;
            if (GetLeaderboardInfoFromType(type, out id))
            {
                return GetLeaderboardById(id);
            }

            return null;
        }

        /// <summary>
        /// Find-or-create. Every caller gets a shared instance per ID, and unknown IDs are added to
        /// the cache.
        /// </summary>
        private GamePlatformLeaderboard GetLeaderboardById(string id)
        {
            GamePlatformLeaderboard leaderboard = _leaderboards.Find(l => l.LeaderboardId == id);
            if (leaderboard == null)
            {
                leaderboard = new GamePlatformLeaderboard();
                leaderboard.LeaderboardId = id;
                _leaderboards.Add(leaderboard);
            }

            return leaderboard;
        }

        void OnRetrieveLeaderboardsSuccessCallback()
        {
        }

        /// <summary>
        /// Only logs; no retry time is set for leaderboard metadata.
        /// </summary>
        void OnRetrieveLeaderboardsFailedCallback(string message)
        {
            Logger.Log("GamePlatformServicesManager - OnLeaderboardsFailedCallback:" + message);
        }
       
      

        /// <summary>
        /// Fires one fetch when due and sets the due time to float.MaxValue first. The remaining
        /// queued requests are chained by OnRetrieveScoresSuccessCallback, not by Update.
        /// </summary>
        private void UpdateScores()
        {
            if (Time.realtimeSinceStartup > _askScoresTime)
            {
                _askScoresTime = float.MaxValue;
                if (_wantedLeaderboardScores.Count > 0)
                {
                    RetrieveNextLeaderboardScores();
                }
            }
           
        }

        /// <summary>
        /// Requests the last queued entry without removing it; the success callback removes it.
        /// Returns false when the queue is empty.
        /// </summary>
        private bool RetrieveNextLeaderboardScores()
        {
            if (_wantedLeaderboardScores.Count > 0)
            {
                _inFlightScoreRequest = _wantedLeaderboardScores[_wantedLeaderboardScores.Count - 1];
                DoRetrieveLeaderboardScores(_inFlightScoreRequest.LeaderboardType, _inFlightScoreRequest.Scope);
                return true;
            }


            return false;
        }

        /// <summary>
        /// Submits every stored best score by leaderboard ID, then empties the map. When not logged
        /// it keeps the map and sets a flag so Update sends it after sign-in.
        /// </summary>
        public void SendScores()
        {
            if (IsLogged)
            {                
                foreach (KeyValuePair<string, long> keypair in _scoresToPost)
                {                   
                    GoogleGamesBinding.DoSubmitScore(keypair.Key, keypair.Value);
                }

                _scoresToPost.Clear();
            }
            else
            {
                _sendScoresOnNextLogin = true;
            }
        }

        /// <summary>
        /// An unknown type passes an empty ID to the binding.
        /// </summary>
        public void ShowLeaderboardScreen(string type)
        {
            string id;
            GetLeaderboardInfoFromType(type, out id);
            GoogleGamesBinding.DoShowSingleLeaderboard(id);
        }

        /// <summary>
        /// Only stores the score; nothing is sent until SendScores. For the same leaderboard,
        /// reports of 120 and then 90 keep 120, and a later 150 replaces it. Types without a
        /// non-empty ID are ignored without a log.
        /// </summary>
        public void ReportScore(string type, long score)
        {
            string id;
            GetLeaderboardInfoFromType(type, out id);

            if (!string.IsNullOrEmpty(id))
            {
                if (!_scoresToPost.ContainsKey(id) || score > _scoresToPost[id])
                {
                    _scoresToPost[id] = score;
                }
            }
        }

        

        /// <summary>
        /// Removes the request that just finished, requests the next one, and then notifies
        /// listeners. The notice fires even when the queue is now empty.
        /// </summary>
        void OnRetrieveScoresSuccessCallback()
        {
            if (_inFlightScoreRequest != null)
            {
                _wantedLeaderboardScores.Remove(_inFlightScoreRequest);
                _inFlightScoreRequest = null;
            }

            RetrieveNextLeaderboardScores();

            if (OnScoresLoaded != null)
            {
                OnScoresLoaded();
            }
        }

        /// <summary>
        /// The failed request stays at the end of the queue, so Update retries the same type and
        /// scope 5 seconds later.
        /// </summary>
        void OnRetrieveScoresFailedCallback(string message)
        {
            Logger.Log("GamePlatformServicesManager - OnRetrieveScoresFailedCallback:" + message);
            _askScoresTime = Time.realtimeSinceStartup + _kScoresRetryTime;
        }
        #endregion



        #region Achievements 
        /// <summary>
        /// Both paths call the same binding load, whose result arrives in
        /// GoogleOnAchievementsLoaded. Progression is only requested after one description load has
        /// succeeded, and each due time is cleared once the request is made.
        /// </summary>
        private void UpdateAchievements()
        {
            if (Time.realtimeSinceStartup > _askAchievementsDescriptionTime)
            {
                DoRetrieveAchievementDescriptions();
                _askAchievementsDescriptionTime = float.MaxValue;
            }

            if (Time.realtimeSinceStartup > _askAchievementsProgressTime && _receivedAchievementsDescription)
            {
                DoRetrieveAchievementProgression();                

                _askAchievementsProgressTime = float.MaxValue;
            }
        }
        /// <summary>
        /// Only marks the load as due. It happens on the next Update in which the player is logged.
        /// </summary>
        public void RetrieveAchievementDescriptions()
        {
            _askAchievementsDescriptionTime = 0;
        }

        private void DoRetrieveAchievementDescriptions()
        {
            GoogleGamesBinding.DoLoadAchievements();

        }

        /// <summary>
        /// Also schedules descriptions when none have been received yet, because the progression
        /// request is blocked until they are.
        /// </summary>
        public void RetrieveAchievementProgression()
        {
            if (!_receivedAchievementsDescription)
            {
                RetrieveAchievementDescriptions();
            }

            _askAchievementsProgressTime = 0;
        }

        private void DoRetrieveAchievementProgression()
        {
            GoogleGamesBinding.DoLoadAchievements();
        }

        /// <summary>
        /// For each queued server ID that is configured and whose cached achievement is flagged
        /// unlocked, it calls DoUnlockAchievement. The whole queue is then cleared, so entries that
        /// did not qualify are discarded too. Increments are never submitted as step counts here.
        /// </summary>
        public void SendAchievements()
        {
            if (IsLogged)
            {
                if (_achievementsToPost.Count > 0)
                {
                    foreach (KeyValuePair<string, int> keypair in _achievementsToPost)
                    {
                        GamePlatformServicesData.AchievementData data = GetAchievementDataByServerId(keypair.Key);
                        if (data != null)
                        {                       
                            GamePlatformAchievement achievement = GetAchievement(keypair.Key);
                            if (achievement != null && achievement.IsUnlocked)
                            {
                                GoogleGamesBinding.DoUnlockAchievement(keypair.Key);
                            }                        
                        }
                    }               

                    _achievementsToPost.Clear();
                }
            }
            else
            {
                _sendAchievementsOnNextLogin = true;
            }

            // Runs whether or not the player is logged. It marks and announces achievements that
            // are flagged unlocked but not yet unlocked locally.
            foreach (GamePlatformAchievement achievement in _achievements)
            {
                if (achievement != null && achievement.IsUnlocked && !achievement.IsUnlockedLocally())
                {
                    achievement.UnlockLocally();

                    if (OnAchievementUnlockedLocally != null)
                    {
                        OnAchievementUnlockedLocally(achievement);
                    }
                }
            }
        }

        public void ShowAchievementsScreen()
        {
            GoogleGamesBinding.DoShowAllAchievements();
        }     

        /// <summary>
        /// currentProgress is an absolute count, not a delta. For incremental achievements the
        /// increment over the cached CompletionSteps is queued and the cache is updated. For
        /// example, with total 10 and cached 3, reporting 7 queues 4 and sets the ratio to 0.7.
        /// Reporting 12 afterwards is clamped to 10, queues 3 more and flags it unlocked. Nothing
        /// happens if the achievements have not been loaded yet.
        /// </summary>
        public void ReportAchievementCounter(string localId, int currentProgress)
        {
            string id;
            int stepsTotal;
            GetAchievementInfoFromLocalId(localId, out id, out stepsTotal);


             if (!string.IsNullOrEmpty(id))
            {
                // The new absolute progress is compared with the queued increment for this ID.
                // When it is lower, the report is skipped.
                if (!_achievementsToPost.ContainsKey(id) || currentProgress >= _achievementsToPost[id])
                {
                    GamePlatformAchievement achievement = GetAchievement(id);
                    if (achievement != null)
                    {
                        if (achievement.CompletionStepsTotal > -1)
                        {
                            currentProgress = Mathf.Clamp(currentProgress, 0, achievement.CompletionStepsTotal);

                            if (currentProgress >= achievement.CompletionSteps)
                            {
                                int increment = currentProgress - achievement.CompletionSteps;

                                // Repeating the same progress gives an increment of 0, so nothing
                                // is queued. A full value can still flag the achievement unlocked
                                // below.
                                if (increment > 0)
                                {
                                    if (_achievementsToPost.ContainsKey(id))
                                    {
                                        _achievementsToPost[id] += increment;
                                    }
                                    else
                                    {
                                        _achievementsToPost[id] = increment;
                                    }

                                    achievement.CompletionSteps = currentProgress;
                                    achievement.CompletionRatio = (float)achievement.CompletionSteps / achievement.CompletionStepsTotal;
                                }
                            }

                            if (currentProgress >= achievement.CompletionStepsTotal)
                            {
                                achievement.IsUnlocked = true;
                            }
                        }
                        else
                        {
                            _achievementsToPost[id] = 1;
                            achievement.CompletionSteps = 1;
                            achievement.CompletionRatio = 1;
                            achievement.IsUnlocked = true;
                        }
                    }                    
                }
            }
            else
            {
                // Reached when the local ID is unknown or its server ID is empty for the current
                // ID set.
                Logger.Log("WARNING! The achievement with the local ID " + localId + " could not found its server ID");
            }
        }

        /// <summary>
        /// Same rule as LeaderboardExists: true only for a configured local ID with a non-empty
        /// server ID.
        /// </summary>
        public bool AchievementExists(string localId)
        {
            bool result = false;

            if (_gamePlatformServicesData != null)
            {
                 GamePlatformServicesData.AchievementData achievement = _gamePlatformServicesData.Achievements.Find(a => a.LocalID == localId);              

                 if (achievement != null)
                 {
                     string id = achievement.GetServerId(_useReleaseIDs);
                     result = !string.IsNullOrEmpty(id);
                 }                
            }

            return result;
        }

        /// <summary>
        /// Linear scan comparing against each entry's current server ID; id must not be null
        /// because Equals is called on it.
        /// </summary>
        public GamePlatformServicesData.AchievementData GetAchievementDataByServerId(string id)
        {           
            if (_gamePlatformServicesData != null)
            {
                foreach (GamePlatformServicesData.AchievementData achievement in _gamePlatformServicesData.Achievements)
                {
                    if (id.Equals(achievement.GetServerId(_useReleaseIDs)))
                    {
                        return achievement;
                    }

                }
            }

            return null;
        }

        /// <summary>
        /// Returns the local ID and configured ProgressCounters for a server ID, or empty and 0
        /// with false when there is no match.
        /// </summary>
        public bool GetAchievementInfoFromServerId(string id, out string localId, out int progressCounters)
        {          
            if (_gamePlatformServicesData != null)
            {
                foreach (GamePlatformServicesData.AchievementData achievement in _gamePlatformServicesData.Achievements)
                {
                    if (id == achievement.GetServerId(_useReleaseIDs))
                    {
                        localId = achievement.LocalID;
                        progressCounters = achievement.ProgressCounters;
                        return true;
                    }

                }
            }

            localId = string.Empty;
            progressCounters = 0;
            return false;
        }

        /// <summary>
        /// Matches on LocalID and returns the server ID for the current ID set. That ID can be
        /// empty even when this returns true.
        /// </summary>
        public bool GetAchievementInfoFromLocalId(string localId, out string serverId, out int progressCounters)
        {
            if (_gamePlatformServicesData != null)
            {
                foreach (GamePlatformServicesData.AchievementData achievement in _gamePlatformServicesData.Achievements)
                {
                    if (achievement.LocalID.Equals(localId))
                    {
                        serverId = achievement.GetServerId(_useReleaseIDs);
                        progressCounters = achievement.ProgressCounters;
                        return true;
                    }

                }
            }

            serverId = string.Empty;
            progressCounters = 0;
            return false;
        }



        /// <summary>
        /// Marks descriptions as received, which unblocks progression requests in
        /// UpdateAchievements, and then hands listeners the shared cache.
        /// </summary>
        void OnRetrieveAchievementDescriptionsSuccessCallback()
        {
            Logger.Log("GamePlatformServicesManager - OnRetrieveAchievementDescriptionsSuccessCallback");
            _receivedAchievementsDescription = true;
            if (OnAchievementDescriptionsLoaded != null)
            {
                OnAchievementDescriptionsLoaded(_achievements);
            }
        }

        /// <summary>
        /// The next logged-in Update retries the description load 10 seconds later.
        /// </summary>
        void OnRetrieveAchievementDescriptionsFailedCallback(string message)
        {
            _askAchievementsDescriptionTime = Time.realtimeSinceStartup + _kAchievementsRetryTime;
            Logger.Log("GamePlatformServicesManager - OnRetrieveAchievementDescriptionsFailedCallback:" + message);
        }

        void OnRetrieveAchievementProgressSuccessCallback()
        {
            Logger.Log("GamePlatformServicesManager - OnRetrieveAchievementProgressSuccessCallback");

            if (OnAchievementProgressLoaded != null)
            {
                OnAchievementProgressLoaded(_achievements);
            }
        }

        /// <summary>
        /// Retries progression 10 seconds later. It still needs _receivedAchievementsDescription to
        /// be true before it fires.
        /// </summary>
        void OnRetrieveAchievementProgressFailedCallback(string message)
        {
            _askAchievementsProgressTime = Time.realtimeSinceStartup + _kAchievementsRetryTime;
            Logger.Log("GamePlatformServicesManager - OnRetrieveAchievementProgressFailedCallback:" + message);
        }

        /// <summary>
        /// Searches the cache by server identifier; it returns null before the first successful
        /// load or for an unknown ID.
        /// </summary>
        public GamePlatformAchievement GetAchievement(string id)
        {
            foreach (GamePlatformAchievement achievement in _achievements)
            {
                if (achievement.Identifier == id)
                {
                    return achievement;
                }
            }

            return null;
        }

       
        #endregion


        #region Google Plus
        /// <summary>
        /// One load response serves both descriptions and progression. A failure schedules retries
        /// for both, and a success rebuilds the whole cache and raises both success callbacks. Both
        /// descriptions are set to the same text.
        /// </summary>
        void GoogleOnAchievementsLoaded(int statusCode, List<GoogleAchievement> achievements)
        {
            Logger.Log("GamePlatformServicesManager - GoogleOnAchievementsLoaded - Status Code:" + statusCode);
            if (statusCode != GamesClientStatusCode.CommonStatusCode.SUCCESS)
            {
                OnRetrieveAchievementDescriptionsFailedCallback("Status Code:" + statusCode);
                OnRetrieveAchievementProgressFailedCallback("Status Code:" + statusCode);
            }
            else
            {
                _achievements.Clear();

                foreach (GoogleAchievement achievementInfo in achievements)
                {
                    GamePlatformAchievement achievement= new GamePlatformAchievement();
                    achievement.Identifier = achievementInfo.GetAchievementId();
                    achievement.Title = achievementInfo.GetName();
                    achievement.UnachievedDescription = achievementInfo.GetDescription();
                    achievement.AchievedDescription = achievementInfo.GetDescription();

                    if (achievementInfo.GetAchievementType() == Achievement.TYPE_INCREMENTAL)
                    {
                        // The float cast avoids integer division: 3 of 10 steps gives 0.3 rather
                        // than 0.
                        achievement.CompletionRatio = (float)achievementInfo.GetCurrentSteps() / achievementInfo.GetTotalSteps();
                    }
                    else
                    {
                        // Non-incremental achievements get a ratio of only 1 or 0, depending on
                        // whether they are unlocked.
                        achievement.CompletionRatio = achievementInfo.IsUnlocked() ? 1 : 0;
                    }
                   
                    achievement.CompletionSteps = achievementInfo.GetCurrentSteps();

                    




                    
                    GamePlatformServicesData.AchievementData achievementData = GetAchievementDataByServerId(achievement.Identifier);
                    if (achievementData != null)
                    {
                        // The total comes from the configured ProgressCounters, not from the
                        // service. Achievements that are not configured keep the default total.
                        achievement.CompletionStepsTotal =  achievementData.ProgressCounters;
                    }

                    achievement.IsUnlocked = achievementInfo.IsUnlocked() ;
                    achievement.IsHidden = achievementInfo.IsHidden();
                    achievement.LastReportedDate = GetDateTimeFromGoogleTimeStamp(achievementInfo.GetLastUpdatedTimestamp());
                    if (achievement.IsUnlocked)
                    {
                        achievement.UnlockedDate = GetDateTimeFromGoogleTimeStamp(achievementInfo.GetLastUpdatedTimestamp());
                    }
                                        
	                // Copies the configured point value using the same ID match as
	                // GetAchievementDataByServerId; the first match wins.
	                foreach (GamePlatformServicesData.AchievementData achievementActions in _gamePlatformServicesData.Achievements)
	                {
	                    if (achievementInfo.GetAchievementId() == achievementActions.GetServerId(_useReleaseIDs))
	                    {
	                        achievement.PointValue = achievementActions.Points;
	                        break;
	                    }	                    
	                }

                    _achievements.Add(achievement);
                }

                OnRetrieveAchievementDescriptionsSuccessCallback();
                OnRetrieveAchievementProgressSuccessCallback();
            }
        }

        /// <summary>
        /// Sets titles on cached leaderboards, creating entries for IDs not seen before. A failure
        /// is only logged.
        /// </summary>
        void GoogleOnLeaderboardMetadataLoaded(int statusCode, List<GoogleLeaderboard> leaderboards)
        {
            Logger.Log("GamePlatformServicesManager - GoogleOnLeaderboardMetadataLoaded - Status Code:" + statusCode);
            if (statusCode != GamesClientStatusCode.CommonStatusCode.SUCCESS)
            {
                OnRetrieveLeaderboardsFailedCallback("Status Code:" + statusCode);
            }
            else
            {
                foreach (GoogleLeaderboard gl in leaderboards)
                {
                    GamePlatformLeaderboard l = GetLeaderboardById(gl.GetLeaderboardId());
					l.Title = gl.GetDisplayName();        
                }

                OnRetrieveLeaderboardsSuccessCallback();
            }
           
        }

        /// <summary>
        /// Treats the response as belonging to the request last sent. It ignores the
        /// response when no request is queued or sent. Unless the response names no leaderboard,
        /// the target score list is cleared and refilled; then the success callback advances the queue.
        /// </summary>
        void GoogleOnLeaderboardScoresLoaded(int statusCode, List<GoogleLeaderboard> leaderboards, List<GoogleLeaderboardScore> leaderboardsScores, int arg4)
        {
            Logger.Log("GamePlatformServicesManager - GoogleOnLeaderboardScoresLoaded - Status Code:" + statusCode);
            if (statusCode != GamesClientStatusCode.CommonStatusCode.SUCCESS )
            {
                OnRetrieveScoresFailedCallback("Status Code:" + statusCode);
            }
            else
            {
                if (_wantedLeaderboardScores.Count == 0 || _inFlightScoreRequest == null)
                {
                    return;
                }

                GoogleLeaderboard leaderboardInfo = (leaderboards != null && leaderboards.Count > 0) ? leaderboards[0] : null;
                if (leaderboardInfo == null)
                {
                    OnRetrieveScoresSuccessCallback();
                    return;
                }
                GamePlatformLeaderboard leaderboard = GetLeaderboardById(leaderboardInfo.GetLeaderboardId());

                // Global requests fill Scores and Friends requests fill FriendsScore, both on the
                // same cached leaderboard.
                List<GamePlatformScore> scores = (_inFlightScoreRequest.Scope == LeaderboardScopes.Global) ? leaderboard.Scores : leaderboard.FriendsScore;

                scores.Clear();

                foreach (GoogleLeaderboardScore leaderboardInfoScore in leaderboardsScores)
                {
                    GamePlatformScore score = new GamePlatformScore();
                    score.FormattedValue = leaderboardInfoScore.GetDisplayScore();
                    score.Value = leaderboardInfoScore.GetRawScore();
                    score.Date = GetDateTimeFromGoogleTimeStamp(leaderboardInfoScore.GetTimestampMillis());
                    score.PlayerId = leaderboardInfoScore.GetScoreHolder().GetPlayerId();
                    score.Rank = (int) leaderboardInfoScore.GetRank();
                    // IsFriend is always false, even for results from the social collection.
                    score.IsFriend = false;
                    score.Alias = leaderboardInfoScore.GetScoreHolderDisplayName();            

                    scores.Add(score);
                }

                OnRetrieveScoresSuccessCallback();
            }
        }

        /// <summary>
        /// Adds the milliseconds to the Unix epoch in UTC; for example, 86400000 gives midnight UTC
        /// on 2 January 1970. A value of -1 returns default(DateTime) instead.
        /// </summary>
        DateTime GetDateTimeFromGoogleTimeStamp(long timestamp)
        {
            // Google time stamps are millis and not tick based like .Net    
            if (timestamp == -1)
            {
                return default(DateTime);
            }
           return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timestamp);
        }
        #endregion
    }
