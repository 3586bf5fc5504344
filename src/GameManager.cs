/*
 * Acts as the scene-wide hub for a course run, reached through the static Instance set in Awake.
 * Update polls network reachability and Demonware state, forces a garbage collection on a timer
 * while a course or flyby is showing, and saves at most one dirty manager per frame on other
 * screens. Course-ended, eliminated, out-of-time and avatar-spawned listeners are kept here and
 * fired by the matching On* methods. The course-of-the-day time keeper calls back when time runs
 * out, and the elimination screen is then shown or held back until no menu is covering the course.
 * Checkpoint snapshots capture the timer, consumable counts and ghost so they can be put back
 * later.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Other scripts reach this component through Instance, so only one should exist in a scene; the
/// last one to run Awake wins, and OnDestroy clears Instance back to null.
/// </summary>
public class GameManager : MonoBehaviour
{
    // singleton instance
    /// <summary>
    /// Controls the different aspects of gameplay.
    /// </summary>
    public static GameManager Instance;
    // special handling for internet connections
    public static bool ConnectedToInternet
    {
        // Refreshed every frame in Update from Application.internetReachability, so it is only as
        // current as the last frame.
        get; private set;
    }
    public static bool IsConnectedToSocial
    {
        // True only when Demonware reports a connection (returns 1) and the device also has
        // network reachability.
        get; private set;
    }

    public static bool WasConnectedToInternet
    {
        get; private set;
    }

    /// <summary>
    /// Awake starts both cached friend counts at 1 rather than 0.
    /// </summary>
    public int CachedNumberOfFriendsForTodayCourseOfTheDay { get; set; }
    public int CachedNumberOfFriendsForYesterdayCourseOfTheDay { get; set; }

    // energy system
    public EnergySystemManager EnergySystem { get; private set; }

    // connection to UI
    /// <summary>
    /// Reference to the UI Manager.
    /// </summary>
    public GameplayUI UIManager;

    /// <summary>
    /// Reference to the Consumable UI.
    /// </summary>
    public ConsumableUI ConsumableUI;

    /// <summary>
    /// The editor manager.
    /// </summary>
    public CourseEditor CourseEditorManager;

    /// <summary>
    /// The GameMode that determines what elements are enabled.
    /// </summary>
    public GameMode CurrentMode;

    /// <summary>
    /// Been in course when course of the day out of time
    /// </summary>
    private bool _postponeEliminationScreen;

    /// <summary>
    /// Reference to the current screen.
    /// </summary>
    public ScreenName CurrentScreen
    {
        get { return _currentScreen; }
        // Each assignment moves the old value into _previousScreen, so assigning the same screen
        // twice makes PreviousScreen equal CurrentScreen.
        set
        {
            _previousScreen = _currentScreen;
            _currentScreen = value;
        }
    }

    public ScreenName PreviousScreen
    {
        get { return _previousScreen; }
        private set { }
    }

    private ScreenName _currentScreen, _previousScreen;

    // timekeepers
    private CourseOfTheDayTimeKeeper _courseOfTheDayTimeKeeper;

    // the ghost
    public GhostComponent Ghost;

    // Timed Callbacks
    public TimedCallbackService TimedCallbackService;

    // Checkpoint Confetti
    public GameObject CheckpointConfetti;
    public GameObject CheckpointConfettiForest;

    // Info about the game
    /// <summary>
    /// Reference to the current avatar.
    /// </summary>
    public AvatarController AvatarController
    {
        get { return _avatarController; }
        // Assigning a non-null controller fires the avatar-spawned listeners right away; assigning
        // null clears the reference without notifying anyone.
        set
        {
            _avatarController = value;
            if (_avatarController != null)
            {
                if (_onAvatarSpawnedDelegate != null)
                {
                    _onAvatarSpawnedDelegate();
                }
            }
        }
    }

    private AvatarController _avatarController;

    /// <summary>
    /// Reference to the selected avatar.
    /// </summary>
    public CharacterData SelectedAvatar
    {
        get { return _selectedAvatar; }
        set { _selectedAvatar = value; }
    }

    private CharacterData _selectedAvatar;

    /// <summary>
    /// Reference to the selected costume.
    /// </summary>
    public CostumeData SelectedCostume
    {
        get { return _selectedCostume; }
        set { _selectedCostume = value; }
    }

    private CostumeData _selectedCostume;

    private bool _useMouseInputs = false;

    // local checkpoint snapshot
    public CheckpointSnapshotInfo GetLastCheckpointSnapshot()
    {
        // Returns the live snapshot object rather than a copy, so later calls to
        // OnCheckpointEntered overwrite what a caller is holding.
        return _lastCheckpointSnapshot;
    }

    // Delegates
    private bool _needToGoInPauseMenu;
    public delegate void OnAvatarSpawnedDelegate();

    public void AddAvatarSpawnedListener(OnAvatarSpawnedDelegate listener)
    {
        _onAvatarSpawnedDelegate += listener;
    }
    public void RemoveAvatarSpawnedListener(OnAvatarSpawnedDelegate listener)
    {
        _onAvatarSpawnedDelegate -= listener;
    }

    public delegate void OnCourseEndedDelegate();
    public delegate void OnEliminatedDelegate();
    public delegate void OnOutOfTimeDelegate();
    /// <summary>
    /// Save delay counter read in Update; saving runs only once it drops below zero, and nothing in
    /// the shown code resets it after that except IncreaseFrameToWaitUntilSaveAgain.
    /// </summary>
    private int _framesToWaitUntilSavingAgain = 0;


    /// <summary>
    /// The list check keeps each listener from being registered twice, so EndCourseTriggered runs
    /// once per listener.
    /// </summary>
    public void AddCourseEndedListener(IOnEndCourse listener)
    {
        if (!_onCourseEndedDelegate.Contains(listener)) {
            _onCourseEndedDelegate.Add(listener);
        }
    }
    public void RemoveCourseEndedListener(IOnEndCourse listener)
    {
        if (_onCourseEndedDelegate.Contains(listener)) {
            _onCourseEndedDelegate.Remove(listener);
        }
    }

    public void AddEliminatedListener(OnEliminatedDelegate listener)
    {
        _onEliminatedDelegate += listener;
    }
    public void RemoveEleminatedListener(OnEliminatedDelegate listener)
    {
        _onEliminatedDelegate -= listener;
    }

    public void AddOutOfTimeListener(OnOutOfTimeDelegate listener)
    {
        _onOutOfTimeDelegate += listener;
    }
    public void RemoveOutOfTimeListener(OnOutOfTimeDelegate listener)
    {
        _onOutOfTimeDelegate -= listener;
    }


    /// <summary>
    /// These forward to the time keeper built in Awake, so calling them before Awake has run would
    /// hit a null keeper.
    /// </summary>
    public void AddCourseOfTheDayTimeListener(CourseOfTheDayTimeKeeper.OnTimeUpHandler callback)
    {
        _courseOfTheDayTimeKeeper.AddTimeUpListener(callback);
    }
    public void RemoveCourseOfTheDayTimeListener(CourseOfTheDayTimeKeeper.OnTimeUpHandler callback)
    {
        _courseOfTheDayTimeKeeper.RemoveTimeUpListener(callback);
    }


    /// <summary>
    /// Time left when the player clicked on a course of the day
    /// </summary>
    public TimeSpan TimeLeftWhenStartedCourseOfTheDay { get; set; }


    private OnAvatarSpawnedDelegate _onAvatarSpawnedDelegate;
    private List<IOnEndCourse> _onCourseEndedDelegate;
    private OnEliminatedDelegate _onEliminatedDelegate;
    private OnOutOfTimeDelegate _onOutOfTimeDelegate;

    /// <summary>
    /// Holds the time scale from before the app lost focus, so OnApplicationFocus can put it back
    /// when focus returns.
    /// </summary>
    private float _oldTimeScale = 1;

    public bool CourseInProgress { get; set; }

    public GameObject Environment;

    // frame rate tracking for performance
    private int _targetFrameRate;

    public bool UseMouseInputs {
        get {
            return _useMouseInputs;
        }
    }


    [Serializable]
    public class CheckpointSnapshotInfo {
        public float elapsedTime;
        public TimeSpan timeSpan;
        public TimerComponent.CourseTimerState starAmountState;
        public Vector3 ghostPosition;
        public float ghostElapsedTime;
        public int energyDrinkQuantity;
        public int teleportQuantity;
        public int takeTwoQuantity;
    }
    /// <summary>
    /// Starts with all default values, so restoring before any checkpoint was entered puts back
    /// zero times and zero counts.
    /// </summary>
    private CheckpointSnapshotInfo _lastCheckpointSnapshot = new CheckpointSnapshotInfo();

    public enum GameMode
    {
        Gameplay = 0,
        CourseEditor = 1,
        CourseEditorTry = 2,
        CourseOfTheDay = 3,
        CourseOfYesterday = 4,
    }
    public enum ConsumableType { None = 0, EnergyDrink = 1, Rewind, Teleport, TakeTwo }

    public enum ScreenName
    {
        Flyby = 0,
        Course = 1,
        Store = 2,
        EpisodeSelect = 3,
        Unknown = 4,
    }

    /// <summary>
    /// Initialize the class.
    /// </summary>
    void Awake()
    {
        // Other Awake and Start methods may read Instance, so it is set before anything else.
        Instance = this;
        _courseOfTheDayTimeKeeper = new CourseOfTheDayTimeKeeper();
        // OnDestroy removes this same listener from the keeper.
        _courseOfTheDayTimeKeeper.AddTimeUpListener(OnCourseOfTheDayOutOfTime);

        _onCourseEndedDelegate = new List<IOnEndCourse>(5);

        // live on 30 fps - or as close as you can get to it
        Application.targetFrameRate = kTargetFrameRate; // 30
        // The rate is read back from Application rather than copied from the constant, and it sets
        // how many ticks make up a GC period.
        _targetFrameRate = Application.targetFrameRate;

        _goalsToComplete = new List<GoalBase>();
        _completedGoals = new List<GoalBase>();

        // internet
        ConnectedToInternet = false;
        IsConnectedToSocial = false;
        WasConnectedToInternet = false;

        _postponeEliminationScreen = false;

        // screens
        CurrentScreen = ScreenName.Unknown;
        PreviousScreen = ScreenName.Unknown;

        CachedNumberOfFriendsForTodayCourseOfTheDay = 1;
        CachedNumberOfFriendsForYesterdayCourseOfTheDay = 1;

        _needToGoInPauseMenu = false;

        // Paired with the unsubscribe in OnDestroy; when the store flow ends, OnStoreContextEnd
        // asks for the pause menu.
        UnityService<GameFlowService>.Instance.OnStoreEndRequested += OnStoreContextEnd;

        CourseInProgress = false;

        WidgetsAcceptInputs = true;

        _currentTick = 0;

        SaveEnabled = true;

        // Captures the starting time scale so a focus loss before any pause still has a value to
        // restore.
        _oldTimeScale = Time.timeScale;
    }


    /// <summary>
    /// Initial setup.
    /// </summary>
    void Start()
    {
        // Runs in Start, after every Awake, so CharactersManager and UserPreferencesManager have
        // had their own Awake first.
        SelectDefaultAvatar();
        AchievementManager.Instance.Init();
        AnalyticManager.Instance.StartSession();
        // add listeners
        SecondaryGoalManager.Instance.AddGoalUnlockListener(OnCompletedGoal);

        // energy system
        EnergySystem = new EnergySystemManager();
        EnergySystem.SetSkillSetManager(SkillSetManager.Instance);
    }

    private const int kTargetFrameRate = 30;
    private const int kGCEveryNSeconds = 100;
    private const int kBestSkillMaxLevel = 20;
    private int _currentTick;
    public bool SaveEnabled { get; set; }

    public bool WidgetsAcceptInputs { get; set; }

	private List<GoalBase> _goalsToComplete;
	private List<GoalBase> _completedGoals;

    /// <summary>
    /// Updates the game.
    /// </summary>
    void Update()
    {
        // Any reachability, carrier or wifi, counts as connected.
        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        ConnectedToInternet = connected;
        IsConnectedToSocial = Demonware.DW_IsConnected() == 1 && connected;

        bool mayGC = true;

        // With a 30 fps target the GC period is 30 * 100 = 3000 ticks, about 100 seconds of
        // frames.
        _currentTick++;
        // On the course and flyby screens saving is blocked, and a full collection runs every 3000
        // ticks (for example at tick 3000), after which the counter restarts at 0.
        if (CurrentScreen == ScreenName.Course || CurrentScreen == ScreenName.Flyby) {
            mayGC = false;

            if ((_currentTick % (_targetFrameRate * kGCEveryNSeconds)) == 0) {
                _currentTick = 0;

                System.GC.Collect();
            }
        }

        // Off the course screens the counter still climbs, and it wraps once it passes 3000 so it
        // cannot grow without bound.
        if (_currentTick > (_targetFrameRate * kGCEveryNSeconds)) {
            _currentTick = 0;
        }

        // Only one manager is written per frame, in this priority order, which spreads file writes
        // across frames; a lower item waits until every higher one no longer needs saving.
        if (SaveEnabled && mayGC) {
            if (_framesToWaitUntilSavingAgain < 0) {
                UnlockablesManager unlockManager = UnlockablesManager.Instance;
                if (unlockManager.NeedToSaveCharacters) {
                    unlockManager.WriteCharactersToFile();
                }
                else if (unlockManager.NeedToSaveCostumes) {
                    unlockManager.WriteCostumesToFile();
                }
                else if (InventoryManager.Instance.NeedToSave) {
                    InventoryManager.Instance.WriteToFile();
                }
                else if (SecondaryGoalManager.Instance.NeedToSave) {
                    SecondaryGoalManager.Instance.SaveProgression();
                }
                else if (GameProgressManager.Instance.NeedToSave) {
                    GameProgressManager.Instance.WriteToFile(false);
                }
                else if (SkillSetManager.Instance.NeedToSave) {
                    SkillSetManager.Instance.SaveSkills();
                }
                else if (TutorialManager.Instance.NeedToSave) {
                    TutorialManager.Instance.SaveTutorials();
                }
                else if (AchievementManager.Instance.NeedToSave) {
                    AchievementManager.Instance.SaveAchievements();
                }
            }
            else {
                // After IncreaseFrameToWaitUntilSaveAgain sets 2, the counter goes 2 to 1 to 0 to
                // -1 over three frames, and the fourth frame saves; it only counts down on frames
                // where saving is allowed.
                _framesToWaitUntilSavingAgain--;
            }
        }

        // The keeper's Update is where the time-up callback OnCourseOfTheDayOutOfTime gets fired.
        _courseOfTheDayTimeKeeper.Update();

        if (CourseInProgress) {
            if (CurrentMode == GameMode.CourseOfTheDay) {

                // A postponed elimination is shown only on the course screen with the flyby, pause
                // and options menus present and hidden and the store hidden; until then the flag
                // stays set and this is checked again every frame.
                if (_postponeEliminationScreen &&
                    CurrentScreen == ScreenName.Course &&
                    UIManager.FlyByMenu != null && !UIManager.FlyByMenu.gameObject.activeSelf &&
                    UIManager.PauseMenu != null && !UIManager.PauseMenu.gameObject.activeSelf &&
                    UIManager.OptionsMenu != null && !UIManager.OptionsMenu.gameObject.activeSelf &&
                    !UIManager.Store.activeSelf) {
                    _postponeEliminationScreen = false;
                    ActivateEliminationScreenByCOTDOutOfTime();
                }
            }
            else if (_postponeEliminationScreen) {
                _postponeEliminationScreen = false;
            }
        }
        else if (_postponeEliminationScreen) {
            _postponeEliminationScreen = false;
        }
        
    }

    /// <summary>
    /// Writes every dirty manager in a single call, ignoring SaveEnabled and the frame delay that
    /// govern the gradual saving in Update.
    /// </summary>
    public void TrySaveGameState() {

        UnlockablesManager unlockManager = UnlockablesManager.Instance;
        
        if (unlockManager.NeedToSaveCharacters)
        {
            unlockManager.WriteCharactersToFile();
        }

        if (unlockManager.NeedToSaveCostumes)
        {
            unlockManager.WriteCostumesToFile();
        }

        if (InventoryManager.Instance.NeedToSave) {
            InventoryManager.Instance.WriteToFile();

        }

        if (SecondaryGoalManager.Instance.NeedToSave) {
            SecondaryGoalManager.Instance.SaveProgression();

        }

        if (GameProgressManager.Instance.NeedToSave) {
            GameProgressManager.Instance.WriteToFile(false);
        }

        if (SkillSetManager.Instance.NeedToSave) {
            SkillSetManager.Instance.SaveSkills();
        }

        if (TutorialManager.Instance.NeedToSave) {
            TutorialManager.Instance.SaveTutorials();

        }

        if (AchievementManager.Instance.NeedToSave) {
            AchievementManager.Instance.SaveAchievements();
        }


    }
    
    /// <summary>
    /// Get the time remaining for "course of the day" or "course of yesterday"
    /// </summary>
    /// <returns></returns>
    public TimeSpan GetCourseOfTheDayRemainingTime()
    {
        return _courseOfTheDayTimeKeeper.GetRemainingTime();
    }

    public string GetCourseOfTheDayFormattedRemainingTime()
    {
        return _courseOfTheDayTimeKeeper.GetFormattedTimeRemaining();
    }

    /// <summary>
    /// Updates after the Update call.
    /// </summary>
    void LateUpdate()
    {
        // Runs after all Update calls, so a pause requested by the store flow this frame takes
        // effect in the same frame.
        NeedToGoPause();
    }

    public void NeedToGoPause() {
        // The flag stays set while UIManager is null, so the pause is retried on each later
        // LateUpdate until the UI exists.
        if (_needToGoInPauseMenu && Instance.UIManager != null) {
            _needToGoInPauseMenu = false;

            Instance.UIManager.Pause();
        }
    }

    void OnDestroy()
    {
        // remove listeners for time keeper
        _courseOfTheDayTimeKeeper.RemoveTimeUpListener(OnCourseOfTheDayOutOfTime);

        UnityService<GameFlowService>.Instance.OnStoreEndRequested -= OnStoreContextEnd;

        SecondaryGoalManager.Instance.RemoveGoalUnlockListener(OnCompletedGoal);

        Instance = null;
    }


	private void OnApplicationPause(bool isPaused) {
		// Orientation settings are reapplied whenever the app pauses or resumes.
		CheckAutoRotation();
	}

	private void OnApplicationFocus(bool hasFocus) {
		Logger.Log("Has Focus: " + hasFocus);
		// Losing focus stores the current time scale and freezes the game at 0; regaining focus
		// restores the stored value.
		if (hasFocus) {
			Time.timeScale = _oldTimeScale;
		}
		else {
			_oldTimeScale = Time.timeScale;
			Time.timeScale = 0f;
		}

		CheckAutoRotation();
	}

	private void CheckAutoRotation() {
		// Left landscape is always allowed, while right landscape follows the Android system
		// auto-rotation setting.
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight =  AndroidNative.IsAutoRotationEnabled();
		Screen.orientation = ScreenOrientation.AutoRotation;
	}

    public void IncreaseFrameToWaitUntilSaveAgain() {
        // Makes Update skip three frames where saving is allowed before it writes again.
        _framesToWaitUntilSavingAgain = 2;
    }

    private void OnStoreContextEnd() {
        // Only a request is recorded here; LateUpdate opens the pause menu.
        if (Instance.UIManager != null) {
            _needToGoInPauseMenu = true;
        }
    }

    public void ToggleUseMouseInputs() {
        _useMouseInputs = !_useMouseInputs;
    }


    public void PlayLevelMusic() {
        // Course number picks the round event: 1 or lower gives Round1, 2 gives Round2, and
        // anything higher, for example 5, gives Round3; with no current course data Round1 is
        // used.
        if (CourseGeneratorManager.Instance.CurrentCourseData != null) {
            int courseNumber = CourseGeneratorManager.Instance.CurrentCourseData.CourseNumber;

            if (courseNumber <= 1) {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Start_Round1");
            }
            else if (courseNumber == 2) {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Start_Round2");
            }
            else {
                SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Start_Round3");
            }
        }
        else {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Level_Start_Round1");
        }
    }

    public void StopIntroMusic() {
        // Uses the same course-number mapping as PlayLevelMusic, but stops the intro events
        // instead.
        if (CourseGeneratorManager.Instance.CurrentCourseData != null) {
            int courseNumber = CourseGeneratorManager.Instance.CurrentCourseData.CourseNumber;

            if (courseNumber <= 1) {
                SellariaAudioManager.StopEvent("AudioObjectEvent_Level_Intro_Round1");
            }
            else if (courseNumber == 2) {
                SellariaAudioManager.StopEvent("AudioObjectEvent_Level_Intro_Round2");
            }
            else {
                SellariaAudioManager.StopEvent("AudioObjectEvent_Level_Intro_Round3");
            }
        }
        else {
            SellariaAudioManager.StopEvent("AudioObjectEvent_Level_Intro_Round1");
        }
    }

    public void ResetGoals()
	{
        // Needs SelectedAvatar to be set, because monitoring is keyed by the avatar's reference
        // name.
        SecondaryGoalManager.Instance.MonitorPlayerGoals(SelectedAvatar.ReferenceName);
		_goalsToComplete.Clear();
		_completedGoals.Clear();

        // The fresh objective goals from the secondary goal manager become the goals for this run,
        // and the completed list starts empty.
        _goalsToComplete.AddRange(SecondaryGoalManager.Instance.GetNextObjectiveGoals());
	}

	public List<GoalBase> GetGoalsToComplete()
	{
        // Cleaning and status updates run only when goals exist; an empty list is returned
        // unchanged.
        if (_goalsToComplete.Count > 0) {
            CheckToCleanGoalsToComplete();
            SecondaryGoalManager.Instance.UpdateStatus(_goalsToComplete);
        }

		return _goalsToComplete;
	}

    private void CheckToCleanGoalsToComplete() {

        SkillSetManager.SkillAttributes skillAttributes = SkillSetManager.Instance.GetSkillsAttributes(SelectedAvatar.ReferenceName);

        // Once the avatar reaches level 20 or above, unfinished goals are dropped and only ones
        // with full progression are kept.
        if (skillAttributes.AvatarLevel >= kBestSkillMaxLevel) {

            // Walks backward so RemoveAt does not shift items that are still to be checked.
            for (int i = _goalsToComplete.Count - 1; i > -1; i--) {

                if (_goalsToComplete[i].GetProgression() < 1f) {
                    _goalsToComplete.RemoveAt(i);
                }
            }
        }

    }

	public List<GoalBase> GetCompletedGoals()
	{
		return _completedGoals;
	}

    private void OnCompletedGoal(GoalBase goal) {
        // Called by SecondaryGoalManager through the listener added in Start, once for each goal
        // that unlocks.
        _completedGoals.Add(goal);

        // increase player's coins - by the amount earned
        int coinsReceived = goal.CoinValue;

        // add coins
        InventoryManager.Instance.AdjustSoftCurrency(coinsReceived, null, "secondary_goal_completed", true, false);

        // 2x coins if this has been purchased
        if (InventoryManager.Instance.GetHasCoinsDoubler()) {
            coinsReceived *= 2;
        }

        // throw value in level bar
        UIManager.PushLevelUp((int)coinsReceived);

        // determine if in a tutorial
        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        // Assumes current course data is present when a goal completes.
        bool isTutorial = courseData.IsTutoritalteVel();

        // only show if this isn't the tutorial
        if (!isTutorial) {
            UIManager.ShowLevelUp();
        }
    }


// Delegate Calls
    public void OnEndCourse()
    {
        CourseInProgress = false;

        if (_onCourseEndedDelegate.Count > 0) {
            // The listener count is read once, before the loop, and each listener gets
            // EndCourseTriggered in the order it was added.
            int length = _onCourseEndedDelegate.Count;
            for (int listenerLoop = 0; listenerLoop < length; listenerLoop++) {
                _onCourseEndedDelegate[listenerLoop].EndCourseTriggered();
            }
        }
    }

    public void OnEliminated()
    {
        // The course is marked over before listeners run, so they already see CourseInProgress as
        // false.
        CourseInProgress = false;

        if (_onEliminatedDelegate != null)
        {
            _onEliminatedDelegate();
        }
    }

    public void OnOutOfTime()
    {
        if (_onOutOfTimeDelegate != null)
        {
            // The avatar's pending wipeout callback is cancelled first so it cannot fire after
            // time has run out; this happens only when someone is listening.
            TimedCallbackService.RemoveTimedCallback(
                AvatarController.OnWipeout);
            
            _onOutOfTimeDelegate();
        }
    }

    
    /// <summary>
    /// Called when the course of the day runs out of time; shows or postpones the elimination screen.
    /// </summary>
    public void OnCourseOfTheDayOutOfTime() 
    {
        // Outside a running course-of-the-day course, time running out only clears any pending
        // elimination.
        if (CourseInProgress) {
            if (Instance.CurrentMode == GameMode.CourseOfTheDay) {

                // player has been playing for awhile
                if (_courseOfTheDayTimeKeeper.GetRemainingTime() < TimeLeftWhenStartedCourseOfTheDay) {

                    // Menu is open - wait for it to stop running
                    if (UIManager.PauseMenu.gameObject.activeSelf ||
                        UIManager.OptionsMenu.gameObject.activeSelf ||
                        UIManager.Store.gameObject.activeSelf ||
                        UIManager.FlyByMenu.gameObject.activeSelf) {
                        _postponeEliminationScreen = true;
                    }
                    else {

                        // EpisodeSelect has no case, so running out of time on that screen neither
                        // shows nor postpones the screen.
                        switch (CurrentScreen) {
                            case ScreenName.Course:
                                ActivateEliminationScreenByCOTDOutOfTime();
                                break;

                            // postpone decision about whether
                            // to show eliminated screen
                            case ScreenName.Flyby:
                            case ScreenName.Store:
                            case ScreenName.Unknown:
                                _postponeEliminationScreen = true;
                                break;
                        }
                    }
                }

            }
            else {
                _postponeEliminationScreen = false;
            }
        }
        else {
            _postponeEliminationScreen = false;
        }
    }

    /// <summary>
    /// Shows the elimination screen when the course of the day is out of time.
    /// </summary>
    private void ActivateEliminationScreenByCOTDOutOfTime() {

        // The check on the eliminated screen's active state keeps a second call from notifying
        // listeners and toggling the UI again.
        if (UIManager != null && !UIManager.EliminatedScreen.gameObject.activeSelf) {

            //clear then send called methods to delegate
            if (_onEliminatedDelegate != null)
            {
                // Eliminated listeners are fired here directly; CourseInProgress is not changed
                // the way OnEliminated changes it.
                _onEliminatedDelegate();
                
            }

            // Set Stuff inactive
            if (UIManager.Currency != null) {
                UIManager.Currency.SetActive(false);    
            }

            // Assumes the ConsumableUI reference is assigned, unlike the null-checked Currency and
            // HUD.
            if (ConsumableUI.gameObject.activeSelf) {
                ConsumableUI.gameObject.SetActive(false);
            }

            if (UIManager.HUD != null) {
                UIManager.HUD.SetActive(false);
            }

            // Activate Eliminated
            if (UIManager.EliminatedScreen != null)
            {
                // Shows the eliminated screen together with its course-of-the-day out-of-time
                // part.
                UIManager.EliminatedScreen.SetVisible(true);
                UIManager.EliminatedScreen.CourseOfTheDayOutOfTime.SetActive(true);
            }


        }

    }


    public void OnCheckpointEntered() {
        // Overwrites the single stored snapshot, so only the most recent checkpoint can be
        // restored.
        TimerComponent timerComponent = UIManager.Timer;
        _lastCheckpointSnapshot.elapsedTime = timerComponent.GetElapsedTime();
        _lastCheckpointSnapshot.timeSpan = timerComponent.GetTimeSpan();
        _lastCheckpointSnapshot.starAmountState = timerComponent.GetStarAmountState();

        InventoryManager inventoryManagerInstance = InventoryManager.Instance;
        // Without an inventory manager, the consumable counts keep their values from the previous
        // snapshot.
        if (inventoryManagerInstance != null) {
            _lastCheckpointSnapshot.energyDrinkQuantity = inventoryManagerInstance.GetEnergyDrinkQty();
            _lastCheckpointSnapshot.teleportQuantity = inventoryManagerInstance.GetTeleportQty();
            _lastCheckpointSnapshot.takeTwoQuantity = inventoryManagerInstance.GetTakeTwoQty();
        }

        if (Ghost) {
            _lastCheckpointSnapshot.ghostPosition = Ghost.CachedTransform.position;
            GhostDistanceTime ghostTime = Ghost.GetCurrentDistanceTime();
            // The ghost's elapsed time is saved only when it has a current distance time;
            // otherwise the earlier value stays.
            if (ghostTime != null) {
                _lastCheckpointSnapshot.ghostElapsedTime = Ghost.GetCurrentDistanceTime().ElapsedTime;
            }
        }
    }


    public void RestoreLastCheckpointSnapshot() {

        // The timer gets the whole snapshot and restores its own fields from it.
        UIManager.Timer.RestoreCheckpointTime(_lastCheckpointSnapshot);

        InventoryManager inventoryManagerInstance = InventoryManager.Instance;

        if (inventoryManagerInstance != null) {
            // Only counts that dropped since the checkpoint are topped up; gains are kept. For
            // example, 3 drinks at the checkpoint and 1 now gives +2, while 4 now gives -1 and no
            // change.
            int deltaEDQty = (_lastCheckpointSnapshot.energyDrinkQuantity - inventoryManagerInstance.GetEnergyDrinkQty());
            int deltaTPQty = (_lastCheckpointSnapshot.teleportQuantity - inventoryManagerInstance.GetTeleportQty());
            int deltaTTQty = (_lastCheckpointSnapshot.takeTwoQuantity - inventoryManagerInstance.GetTakeTwoQty());

            if (deltaEDQty > 0) {
                inventoryManagerInstance.AdjustEnergyDrink(deltaEDQty, true);
            }

            if (deltaTPQty > 0) {
                inventoryManagerInstance.AdjustTeleport(deltaTPQty, true);
            }

            if (deltaTTQty > 0) {
                inventoryManagerInstance.AdjustTakeTwo(deltaTTQty, true);
            }
        }

        if (Ghost) {
            // Moves the ghost back to where it was and rewinds its time, so it lines up with the
            // restored timer.
            Ghost.CachedTransform.position = _lastCheckpointSnapshot.ghostPosition;
            GhostDistanceTime ghostTime = Ghost.GetCurrentDistanceTime();
            if (ghostTime != null) {
                ghostTime.ElapsedTime = _lastCheckpointSnapshot.ghostElapsedTime;
            }
        }
    }


    public void SelectDefaultAvatar() 
    {
        // Uses the saved avatar preference, falling back to a fixed character name when that
        // lookup returns null.
        _selectedAvatar = CharactersManager.Instance.GetCharacter(UserPreferencesManager.Instance.SelectedAvatar);
        if (_selectedAvatar == null) {
            _selectedAvatar = CharactersManager.Instance.GetCharacter("SurferPirateBoy");
        }
        // The costume comes from the chosen character using the saved costume preference, so the
        // fallback character also gets a costume looked up by that same preference.
        _selectedCostume = _selectedAvatar.GetCostume(UserPreferencesManager.Instance.SelectedCostume); 
    }

}
