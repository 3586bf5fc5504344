/*
 * Drives the results screen shown after a course: it animates the earned stars one at a time, adds
 * up coin rewards and the beat-a-friend bonus, refunds energy spread over the stars, and records
 * progress, goals, achievements and leaderboard scores. The owner calls PreActivate and then
 * ActiveTally(true). PostActivate then queues timed callbacks that run in a fixed order: stars,
 * rewards, goals, achievements, streak, save, continue button. Tween-finished callbacks chain the
 * star, coin and level-up animations. The first continue press reveals rankings, goals and retry
 * buttons, and a second press leaves the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using static Demonware;

public class TallyScreenMenu : MonoBehaviour
{
	/// <summary>
	/// Assigned only in PreActivate, so PreActivate has to run before ActiveTally, PostActivate or
	/// Update touch it.
	/// </summary>
	private GameManager _gameManager;
	
    [SerializeField]
	private GameObject ConfirmationRestartPopup = null;

    [SerializeField]
    private RankingUI RankingUI = null;

    [SerializeField]
    private GameObject CompletedTitle = null;

    [SerializeField]
    private GameObject StarGroup = null;
    [SerializeField]
    private UITweener[] EndResultStars = null;
    /// <summary>
    /// Queue of star widgets still to animate; the head is removed each time a star animation
    /// finishes.
    /// </summary>
    private List<UITweener> _nextResultStarToActivate;
    /// <summary>
    /// One array of tweeners per earned star, indexed by star number minus one, so all tweens on a
    /// star play together.
    /// </summary>
    private UITweener[][] _nextResultStarTweens;
	/// <summary>
	/// All tweeners on BeatOpponentContainer; the first one's finish triggers the bonus coin award.
	/// </summary>
	private UITweener[] _beatOpponentTweener;
	private TweenScale _rewardStarsTweener;
	/// <summary>
	/// Coin value for each star position, already doubled when the player owns the coins doubler;
	/// filled by SetRewards.
	/// </summary>
	private int[] _CoinValuePerStar;
	/// <summary>
	/// Zero when the friend was not beaten, so no bonus is added in BeatAFriendAnimationDone.
	/// </summary>
	private int _BeatAFriendCoinValue;
	/// <summary>
	/// One-based count of stars whose animation has started; it selects the tween set, the coin
	/// value, the sound and which fireworks play.
	/// </summary>
	private int _currentStarAnimationCount;

    [SerializeField]
    private GameObject BottomBackground = null;
    [SerializeField]
    private GameObject ContinueButton = null;
    [SerializeField] 
    private GameObject TryAgainButton = null;
	[SerializeField] 
	private GameObject PayingTryAgainButton = null;
	[SerializeField]
	private UILabel PayingRetryLabel = null;
	
	[SerializeField]
	private GameObject CourseOfTheDayTimeLeft = null;

	public GameObject EnergySystem;

    [SerializeField]
    private GameObject SecondaryGoalsGroup = null;
    [SerializeField]
    private UIToggle FirstObjective = null;
    [SerializeField]
    private UIToggle SecondaryObjective = null;
    [SerializeField]
    private UILabel FirstObjectiveLabel = null;
    [SerializeField]
    private UILabel SecondaryObjectiveLabel = null;
    [SerializeField]
    private UILabel FirstObjectivePercentLabel = null;
    [SerializeField]
    private UILabel SecondaryObjectivePercentLabel = null;
    [SerializeField]
    private UILabel SkillDescriptionLabel = null;
    [SerializeField]
    private UILabel LevelLabel = null;
    private List<NextGoalToActivate> _nextGoalToActivate;

    [SerializeField]
    private GameObject RewardsGroup = null;
	[SerializeField]
	private UILabel RewardsStarsSoftCurrency = null;
	/// <summary>
	/// Running coin total shown on RewardsStarsSoftCurrency, reset to zero by SetRewards.
	/// </summary>
	private int _currentRewardTotal;

	[SerializeField]
	private GameObject BeatOpponentContainer = null;
	[SerializeField]
	private UILabel YouDefeatedTitleLabel = null;
	[SerializeField]
	private TweenColor LabelDefeatedColorAnimation = null;
	
	[SerializeField]
	private GameObject Swipe1 = null;
	[SerializeField]
	private GameObject Swipe2 = null;

    [SerializeField]
    private List<UITweener> LevelUpPositionAnimations = null;
    /// <summary>
    /// Direction of the level-up tween sequence: true plays the list forward, false plays it back
    /// in reverse order.
    /// </summary>
    private bool _playLevelUpAnimationFoward = true;
    /// <summary>
    /// Set when the forward or reverse pass has gone past the end of the list, telling
    /// LevelUpTweenPositionAnimationDone to switch phase instead of playing the next tween.
    /// </summary>
    private bool _levelUpTransitionDone = false;
    /// <summary>
    /// Index of the level-up tween being played; InitGoalsToAchieve sets it to -1 so the first
    /// forward step lands on 0.
    /// </summary>
    private int _currentLevelUpAnimationIndex = 0;

    [SerializeField]
    private ParticleSystem EndFireworkPrefab = null;
    private ParticleSystem[] _endFireworks;

    [SerializeField]
    private ParticleSystem EndBeatAnOpponentVFXPrefab = null;
    private ParticleSystem _endBeatAnOpponentVFX;

    /// <summary>
    /// Makes the continue action two-phase: the first press reveals the ranking view and the second
    /// leaves the screen.
    /// </summary>
    private bool _continuePressed;
	/// <summary>
	/// Set to 3 by SetStars before its switch, which lowers it for the timer states it lists.
	/// </summary>
	private int _starsCount = 3;
	
	/// <summary>
	/// Total energy refund for this result, paid out in parts as stars appear; zeroed once the
	/// remainder has been given.
	/// </summary>
	private int _energyToGiveBack = 0;
	/// <summary>
	/// Energy paid so far, so the final payout gives exactly the rest.
	/// </summary>
	private int _energyAlreadyGiven = 0;
	
	private List<GoalBase> _goalsToComplete;
	private List<GoalBase> _completedGoals;

    /// <summary>
    /// Paid retry item for the course of the day; stays null unless PostActivate found the
    /// remaining-time condition met, and ProceedTryAgain does nothing then.
    /// </summary>
    private StoreItem _retryItem = null;

    private bool _isCourseOfTheDay;

	/// <summary>
	/// Routes the Android back button to the same two-phase continue action as the button.
	/// </summary>
	void OnBackPressed(object sender, EventArgs e)
	{
		OnContinuePressed(sender);
	}
	/// <summary>
	/// Shows or hides the screen. Activation blocks saving, which star and beat-a-friend completion
	/// or continue turn back on; deactivation restores saving and removes the listeners added here
	/// and in PostActivate.
	/// </summary>
	public void ActiveTally(bool active)
	{
		if(active)
		{
			if(GameManager.ConnectedToInternet)
			{
				// An interstitial is shown only when online and the finished course number equals
				// the ad level set on ChartBoostManager.
				if(CourseGeneratorManager.Instance.CurrentCourseData != null && CourseGeneratorManager.Instance.CurrentCourseData.CourseNumber == ChartBoostManager.ShowAdAfterLevelXCompleted) 
				{
					ChartBoostManager.ShowInterstitial("OnLevelCompletion");
				}
			}

			SetRankingCallbacks(active);

			_gameManager.SaveEnabled = false;
			PostActivate();
		}
		else
		{
			_gameManager.SaveEnabled = true;
			_gameManager.RemoveCourseOfTheDayTimeListener(OnCourseOfTheDayTimeUp);
			AndroidBack.Instance.Unregister(OnBackPressed);
		}

		NGUITools.SetActive(gameObject, active);
	}
    /// <summary>
    /// Resets per-run state and the UI before activation: hides the currency bar, rankings and all
    /// end buttons, shows the title, stars and rewards, and builds fresh particle systems. Tutorial
    /// and course-of-the-day runs hide the energy display because they cost or refund no energy.
    /// </summary>
    public void PreActivate()
    {
        _continuePressed = false;

        _gameManager = GameManager.Instance;
        _isCourseOfTheDay = CourseDataHelper.GetCourseDataByCurrentMode().IsCourseOfTheDay();
        _retryItem = null;

		if(_gameManager != null && _gameManager.UIManager != null && _gameManager.UIManager.Currency != null)
		{
			NGUITools.SetActive(_gameManager.UIManager.Currency, false);
		}

        RankingUI.HideRanking();
        RankingUI.ClearRankings();
		// Clearing cached leaderboard data means the rankings shown later are fetched again for
		// this result.
		DemonwareManager.Instance.ClearLeaderBoardDataCache();

        _beatOpponentTweener = BeatOpponentContainer.GetComponents<UITweener>();
		_rewardStarsTweener = RewardsStarsSoftCurrency.GetComponent<TweenScale>();

        NGUITools.SetActive(BottomBackground, false);
        NGUITools.SetActive(ContinueButton, false);
        NGUITools.SetActive(TryAgainButton, false);
        NGUITools.SetActive(PayingTryAgainButton, false);
        NGUITools.SetActive(CourseOfTheDayTimeLeft, false);
        NGUITools.SetActive(CompletedTitle, true);
        NGUITools.SetActive(StarGroup, true);
        NGUITools.SetActive(RewardsGroup, true);
		NGUITools.SetActive(BeatOpponentContainer, false);

        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (courseData.IsTutoritalteVel() || courseData.IsCourseOfTheDay())
        {
            EnergySystem.SetActive(false);
        }

        CreateParticulesSystem();
        
        // The three star sounds are preloaded so they can play right when each star animates.
        SellariaAudioManager.Instance.PreLoad("AudioObjectEvent_TallyScreen_Star1");
		SellariaAudioManager.Instance.PreLoad("AudioObjectEvent_TallyScreen_Star2");
		SellariaAudioManager.Instance.PreLoad("AudioObjectEvent_TallyScreen_Star3");
    }

    /// <summary>
    /// Creates four stopped firework systems and one stopped beat-an-opponent effect; SetStars
    /// places them near the avatar and they play later in pairs as stars land.
    /// </summary>
    void CreateParticulesSystem()
    {
        _endFireworks = new ParticleSystem[4];
        Vector3 vector = Vector3.zero;
        Quaternion identity = Quaternion.identity;
        identity.x = -Mathf.PI / 2f;

        _endFireworks[0] = GameObject.Instantiate(EndFireworkPrefab, vector, identity) as ParticleSystem;
        _endFireworks[0].Stop();

        _endFireworks[1] = GameObject.Instantiate(EndFireworkPrefab, vector, identity) as ParticleSystem;
        _endFireworks[1].Stop();

        _endFireworks[2] = GameObject.Instantiate(EndFireworkPrefab, vector, identity) as ParticleSystem;
        _endFireworks[2].Stop();

        _endFireworks[3] = GameObject.Instantiate(EndFireworkPrefab, vector, identity) as ParticleSystem;
        _endFireworks[3].Stop();

        identity.x = -Mathf.PI / 2f;
        _endBeatAnOpponentVFX = GameObject.Instantiate(EndBeatAnOpponentVFXPrefab, vector, identity) as ParticleSystem;
        _endBeatAnOpponentVFX.Stop();
    }

    /// <summary>
    /// Starts the result sequence. The timed callbacks run in this order on purpose: SetRewards
    /// fills the coin table before any star finishes, since the first star only starts 0.25 s after
    /// SetStars, and InitGoalsToAchieve fills the goal list that CheckLevelUp uses on continue.
    /// </summary>
    public void PostActivate()
    {
		AndroidBack.Instance.Register(OnBackPressed);
		
        if (_gameManager != null)
        {
            _gameManager.CourseInProgress = false;

            TimedCallbackService timedCallbackService = _gameManager.TimedCallbackService;

            if(_isCourseOfTheDay)
            {
                _gameManager.AddCourseOfTheDayTimeListener(OnCourseOfTheDayTimeUp);
                // The paid retry item is looked up only when the remaining time is below the value
                // recorded when the course started; its hard-currency price is shown on the label.
                if (_gameManager.GetCourseOfTheDayRemainingTime() < _gameManager.TimeLeftWhenStartedCourseOfTheDay)
                {
                    _retryItem = CatalogManager.Instance.GetInGameMoneyItem("courseOfTheDay.retry");
                    if (_retryItem != null && PayingRetryLabel != null)
                    {
                        PayingRetryLabel.text = _retryItem.HardCurrencyPrice.ToString();
                    }
                }

                // Marks the course of the day as played before any result animation, whatever the
                // star count.
                SetCourseOfTheDayCompleted();
            }

			timedCallbackService.AddNewTimedCallback(SetStars, 0.1f, true, false);
			timedCallbackService.AddNewTimedCallback(SetRewards, 0.2f, true, false);
			timedCallbackService.AddNewTimedCallback(InitGoalsToAchieve, 0.5f, true, false);
			timedCallbackService.AddNewTimedCallback(CheckAvatarPlayedAchievement, 0.6f, true, false);
            timedCallbackService.AddNewTimedCallback(CheckConsecutiveCourseOfDayPeriodsPlayed, 0.7f, true, false);
			timedCallbackService.AddNewTimedCallback(AchievementManager.Instance.SaveAchievements, 0.9f, true, false);

            AnalyticManager.Instance.SendCurrencyChangedEvent(null, "coins_collected", RingsManager.Instance.GetCollectedRingsCount(), false);

            CameraManager.Instance.TransitionTo(CameraManager.CameraType.TallyScreenCamera, 0f, _gameManager.AvatarController, true);
            
			// The continue button appears after 1.5 s, once the earlier callbacks have run.
			timedCallbackService.AddNewTimedCallback(ShowContinueButton, 1.5f, true, false);      
            
        }
    }

    void ShowContinueButton()
    {
        NGUITools.SetActive(ContinueButton, true);
    }

    /// <summary>
    /// During the course of the day the paid retry is hidden once less than three minutes remain,
    /// for example at 0 days, 0 hours and 2 minutes.
    /// </summary>
    void Update()
    {
        if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            TimeSpan timeLeft = _gameManager.GetCourseOfTheDayRemainingTime();
            if (timeLeft.Days == 0 && timeLeft.Hours == 0 && PayingTryAgainButton != null && timeLeft.Minutes < 3 && PayingTryAgainButton.activeSelf)
            {
                NGUITools.SetActive(PayingTryAgainButton, false);
            }
        }
    }

	/// <summary>
	/// A per-avatar PlayerPrefs flag makes the character-played achievement advance once per
	/// avatar, not once per run.
	/// </summary>
	void CheckAvatarPlayedAchievement()
	{
		string avatarName = _gameManager.SelectedAvatar.ReferenceName;
		int avatarPlayed = PlayerPrefs.GetInt(avatarName + "Played", 0);
		if(avatarPlayed < 1)
		{
			PlayerPrefs.SetInt(avatarName + "Played", 1);
			AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CharacterPlayer, 1);
		}
	}

    /// <summary>
    /// Places the effects around the avatar, turns the timer state into a star count, computes the
    /// energy refund and records progress. When at least one star was earned it queues the stars
    /// and starts the first after 0.25 s; with zero stars nothing animates.
    /// </summary>
    void SetStars()
    {
        _nextResultStarToActivate = new List<UITweener>();
        _currentStarAnimationCount = 0;
        _energyAlreadyGiven = 0;

        Vector3 charaPosition = _gameManager.AvatarController.transform.position;
        Vector3 emittersPosition = Vector3.zero;
        if (EndFireworkPrefab != null)
        {
            // Fireworks sit at fixed offsets from the avatar: for an avatar at x = 10 they land at
            // x = 8.8, 10, 11 and 11.8, at depths 1.1, 1.6, 1.6 and 1.
            emittersPosition.Set(charaPosition.x - 1.2f, charaPosition.y, 1.1f);
            _endFireworks[0].transform.position = emittersPosition;

            emittersPosition.Set(charaPosition.x, charaPosition.y, 1.6f);
            _endFireworks[1].transform.position = emittersPosition;

            emittersPosition.Set(charaPosition.x + 1f, charaPosition.y, 1.6f);
            _endFireworks[2].transform.position = emittersPosition;

            emittersPosition.Set(charaPosition.x + 1.8f, charaPosition.y, 1f);
            _endFireworks[3].transform.position = emittersPosition;
        }

        if (EndBeatAnOpponentVFXPrefab != null)
        {
            // The beat-an-opponent effect sits 1.8 to the right of the avatar at a fixed height of
            // 6.5 and depth 0.
            emittersPosition = charaPosition;
            emittersPosition.x += 1.8f;
            emittersPosition.y = 6.5f;
            emittersPosition.z = 0f;
            if (_endBeatAnOpponentVFX != null)
                _endBeatAnOpponentVFX.transform.position = emittersPosition;
        }

		TimerComponent.CourseTimerState star = _gameManager.UIManager.Timer.GetStarAmountState();
		_starsCount = 3;
		switch(star)
		{
			case TimerComponent.CourseTimerState.TwoStar:
				_starsCount = 2;
				break;
			case TimerComponent.CourseTimerState.OneStar:
				_starsCount = 1;
				break;
			case TimerComponent.CourseTimerState.NoStar:
				_starsCount = 0;
				break;
		}

        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (!courseData.IsTutoritalteVel() && !courseData.IsCourseOfTheDay())
        {
            // Energy is refunded only on normal courses, by an amount the energy system derives
            // from the star state.
            _energyToGiveBack = _gameManager.EnergySystem.GetRefillEnergyByStars(star);
        }

        if (_starsCount > 0)
        {
            // Only the first _starsCount entries of EndResultStars are used, so two stars animate
            // EndResultStars[0] and [1].
            _nextResultStarTweens = new UITweener[_starsCount][];
            for (int i = 0; i < _starsCount; ++i)
            {
                _nextResultStarToActivate.Add(EndResultStars[i]);
                _nextResultStarTweens[i] = _nextResultStarToActivate[i].GetComponents<UITweener>();
            }

            // The course of the day grants its rewards and remembers the stars; other modes record
            // the stars with the elapsed time in milliseconds and advance the star collector
            // achievement.
            if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
            {
                // Add rewards
                RewardsManager.Instance.AddRewardsForCourseOfTheDay(_starsCount);

                GameProgressManager.Instance.LastCourseOfTheDayStars = _starsCount;
            }
            else
            {
                long ellapsedTime = Convert.ToInt64(_gameManager.UIManager.Timer.GetElapsedTimeAsTimeSpan().TotalMilliseconds);
                GameProgressManager.Instance.AddProgress(courseData, _starsCount, ellapsedTime);
                AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.StarCollecter, _starsCount);
            }

            _gameManager.TimedCallbackService.AddNewTimedCallback(PlayNextEndResultStarAnimation, 0.25f, true, false);
        }
    }

    /// <summary>
    /// Refunds energy in steps as stars appear. Each step but the last gives an equal integer
    /// share, and the last gives what remains. With 10 energy and 3 stars, stars one and two give
    /// 10 / 3 = 3 each, making 6, and star three gives 10 - 6 = 4. Passing true also pays out
    /// everything left at once when continue is pressed early.
    /// </summary>
    void GiveBackEnergy(bool giveAllRemainingEnergy)
    {
        if (_energyToGiveBack > 0)
        {
            CharacterData selectedAvatar = _gameManager.SelectedAvatar;
            int refillToGive = 1;
            if (!giveAllRemainingEnergy)
            {
                refillToGive = _energyToGiveBack / _starsCount;
                _energyAlreadyGiven += refillToGive;
            }
            else
            {
                refillToGive = _energyToGiveBack - _energyAlreadyGiven;
                _energyToGiveBack = 0;
            }
            
            SkillSetManager.Instance.AdjustEnergyFor(selectedAvatar.ReferenceName, refillToGive);
        }
    }

    /// <summary>
    /// Called when a star's tween finishes. It drops that star from the queue, queues the next,
    /// adds the coin value for this star position and plays fireworks on the first and third star.
    /// With two stars: star 1 finishes, adds coin[0] and fires systems 0 and 3; star 2 finishes,
    /// adds coin[1], the queue is empty and the beat-a-friend animation is queued 0.5 s later.
    /// </summary>
    public void ResultStarAnimationDone()
    {
        if (_nextResultStarToActivate.Count > 0)
        {
            _nextResultStarToActivate.RemoveAt(0);
            _gameManager.TimedCallbackService.AddNewTimedCallback(PlayNextEndResultStarAnimation, 0.25f, true, false);
			if(_CoinValuePerStar.Length > 0)
			{
				// _currentStarAnimationCount was increased when this star started, so subtracting
				// one gives its zero-based reward index.
				_currentRewardTotal += _CoinValuePerStar[_currentStarAnimationCount - 1];
				PlayPrizeCurrencyTween();
				RewardsStarsSoftCurrency.text = _currentRewardTotal.ToString();
			}
            if (_currentStarAnimationCount == 1)
            {
                _endFireworks[0].Play();
                _endFireworks[3].Play();
            }
            else if (_currentStarAnimationCount == 3)
            {
                _endFireworks[1].Play();
                _endFireworks[2].Play();
            }

            if (_nextResultStarToActivate.Count == 0)
            {
                _gameManager.TimedCallbackService.AddNewTimedCallback(PlayBeatAFriendAnimation, 0.5f, true, false);
            }
        }
        else
        {
            // Reached when a finish arrives with nothing queued; it turns saving back on.
            _gameManager.SaveEnabled = true;
        }
    }

    /// <summary>
    /// Plays every tween on the beat-opponent panel and awards the bonus when the first one
    /// finishes; saving is turned back on here as the last step of the star sequence.
    /// </summary>
    void PlayBeatAFriendAnimation()
    {
        if (BeatOpponentContainer != null)
        {
			BeatOpponentContainer.SetActive(true);
            if (_beatOpponentTweener != null && _beatOpponentTweener.Length > 0)
            {
                for (int i = 0; i < _beatOpponentTweener.Length; ++i)
                {
                    _beatOpponentTweener[i].PlayForward();
                }

                _beatOpponentTweener[0].SetOnFinished(BeatAFriendAnimationDone);
            }
        }

        _gameManager.SaveEnabled = true;
    }

    /// <summary>
    /// Adds the beat-a-friend bonus to the shown total and plays the effect; when the friend was
    /// not beaten the value is zero and nothing changes.
    /// </summary>
    void BeatAFriendAnimationDone()
    {
		if(_BeatAFriendCoinValue > 0)
		{
			if (_endBeatAnOpponentVFX != null)
			{
                _endBeatAnOpponentVFX.Play();
			}
			_currentRewardTotal += _BeatAFriendCoinValue;
			PlayPrizeCurrencyTween();
			RewardsStarsSoftCurrency.text = _currentRewardTotal.ToString();
		}
    }

	/// <summary>
	/// Pops the coin label: the scale tween plays forward and PrizeSoftCurrencyTweenDone plays it
	/// back, so each award gives one grow-and-shrink pulse.
	/// </summary>
	void PlayPrizeCurrencyTween()
	{
		if(RewardsStarsSoftCurrency != null && _rewardStarsTweener != null)
		{
			_rewardStarsTweener.SetOnFinished(PrizeSoftCurrencyTweenDone);
			_rewardStarsTweener.PlayForward();
		}
	}
	
	public void PrizeSoftCurrencyTweenDone()
	{
		if(RewardsStarsSoftCurrency != null && _rewardStarsTweener != null)
		{
			_rewardStarsTweener.PlayReverse();
		}
	}

    /// <summary>
    /// Friend ranking data feeds the first-contestant check only in course-of-the-day mode; the
    /// listener is added on activation and removed on deactivation so it is never left registered.
    /// </summary>
    void SetRankingCallbacks(bool active)
    {
        if(_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay
            && RankingUI != null)
        {

            if(active)
            {
				RankingUI.AddFriendDataObtainedListener(SetIfFirstFriendsContestant);
            }
            else
            {
				RankingUI.RemoveFriendDataObtainedListener(SetIfFirstFriendsContestant);
            }
        }
    }

    void SetIfFirstWorldContestant(int playerRank, int nbRanks)
    {
        CheckIfFirstContestant(nbRanks);
    }

    /// <summary>
    /// A null entry list counts as zero ranks.
    /// </summary>
    void SetIfFirstFriendsContestant(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {        
        CheckIfFirstContestant(leaderboardEntries != null ? leaderboardEntries.Count : 0);
    }

    /// <summary>
    /// Decides whether the player is the first contestant of the last course of the day and stores
    /// it with the other record fields. It is true when either the course was not yet recorded as
    /// played and the leaderboard is empty, or it was played and holds exactly one entry, and the
    /// local time has reached the stored end ticks. Without a stored record it uses the manager's
    /// end date and writes a new record with count 1.
    /// </summary>
    void CheckIfFirstContestant(int nbRanks)
    {
        GameProgressManager.CourseOfTheDayPlayed lastCourseOfTheDayPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
        DateTime lastCourseOfTheDayEndDate = lastCourseOfTheDayPlayed != null ?
                                                new DateTime(lastCourseOfTheDayPlayed.EndTicks) :
                                                CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
        bool lastCourseOfTheDayIsPlayed = lastCourseOfTheDayPlayed != null ?
                                                GameProgressManager.Instance.CheckIfLastCourseOfTheDayIsPlayed(lastCourseOfTheDayEndDate) :
                                                false;

        long endTicks = lastCourseOfTheDayPlayed != null ?
                                                    lastCourseOfTheDayPlayed.EndTicks :
                                                    CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate().Ticks;
        DateTime serverTime = System.DateTime.Now;

        bool isFirstContestant = ((!lastCourseOfTheDayIsPlayed && nbRanks == 0) || (lastCourseOfTheDayIsPlayed && nbRanks == 1))
                                    && serverTime.Ticks >= endTicks ? true : false;

        if(lastCourseOfTheDayPlayed == null)
        {
            GameProgressManager.Instance.SetLastCourseOfTheDayPlayed(lastCourseOfTheDayEndDate, false, isFirstContestant, 1, true);
        }
        else
        {
            GameProgressManager.Instance.SetLastCourseOfTheDayPlayed(lastCourseOfTheDayEndDate, lastCourseOfTheDayPlayed.PrizeClaimed,
                                                                        isFirstContestant, lastCourseOfTheDayPlayed.CountPlayed, true);
        }
    }

    /// <summary>
    /// Writes the last-course-of-the-day record with its final flag set to true, keeping the stored
    /// prize, first-contestant and play-count values; with no record it creates one with prize
    /// unclaimed, not first and count 1.
    /// </summary>
    void SetCourseOfTheDayCompleted()
    {
        GameProgressManager.CourseOfTheDayPlayed lastCourseOfTheDayPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
        DateTime lastCourseOfTheDayEndDate = lastCourseOfTheDayPlayed != null ?
                                                new DateTime(lastCourseOfTheDayPlayed.EndTicks) :
                                                CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();

        if(lastCourseOfTheDayPlayed == null)
        {
            GameProgressManager.Instance.SetLastCourseOfTheDayPlayed(lastCourseOfTheDayEndDate, false, false, 1, true);
        }
        else
        {
            GameProgressManager.Instance.SetLastCourseOfTheDayPlayed(lastCourseOfTheDayEndDate, lastCourseOfTheDayPlayed.PrizeClaimed,
                                                                        lastCourseOfTheDayPlayed.FirstContestant, lastCourseOfTheDayPlayed.CountPlayed, true);
        }
    }

    /// <summary>
    /// Starts the next queued star: it refunds a share of energy, passing true for the last star so
    /// it gives the remainder, bumps the star counter and plays all of that star's tweens with the
    /// matching sound. With an empty queue it only turns saving back on.
    /// </summary>
    void PlayNextEndResultStarAnimation()
    {
        if (_nextResultStarToActivate.Count > 0)
        {
			GiveBackEnergy(_nextResultStarToActivate.Count == 1);
            ++_currentStarAnimationCount;

            int currentAnimIndex = _currentStarAnimationCount - 1;
            if (_nextResultStarTweens[currentAnimIndex] != null)
            {
                for (int i = 0; i < _nextResultStarTweens[currentAnimIndex].Length; ++i)
                {
                    _nextResultStarTweens[currentAnimIndex][i].PlayForward();
                }

                switch (_currentStarAnimationCount)
                {
                    case 1: SellariaAudioManager.PlayEvent("AudioObjectEvent_TallyScreen_Star1"); break;
                    case 2: SellariaAudioManager.PlayEvent("AudioObjectEvent_TallyScreen_Star2"); break;
                    case 3: SellariaAudioManager.PlayEvent("AudioObjectEvent_TallyScreen_Star3"); break;
                }
            }
        }
        else
        {
            _gameManager.SaveEnabled = true;
        }
    }

	/// <summary>
	/// Builds the coin table and the beat-a-friend bonus before the stars finish. The coins doubler
	/// doubles each value, so a 50-coin star shows 100.
	/// </summary>
	void SetRewards()
	{
		_currentRewardTotal = 0;
		
		if(RewardsStarsSoftCurrency != null && RewardsManager.Instance.StarsRewards != null)
		{
			_CoinValuePerStar = new int[RewardsManager.Instance.StarsRewards.Count];
			for(int i = 0; i < RewardsManager.Instance.StarsRewards.Count; ++i)
			{
				_CoinValuePerStar[i] = RewardsManager.Instance.StarsRewards[i].Coins;
				if(InventoryManager.Instance.GetHasCoinsDoubler())
				{
					_CoinValuePerStar[i] *= 2;
				}
			}
		}
		
		if(RewardsStarsSoftCurrency != null && RewardsManager.Instance.BeatingAFriendReward != null)
		{
			_BeatAFriendCoinValue = 0;
			// A zero-coin beat-a-friend reward is treated as a loss: the swipe visuals are hidden,
			// the defeated-by text is shown and the title colour tween gets its loss colour.
			// Otherwise the win text and colour are used, the bonus is stored and the
			// beat-a-friend goals and analytics are updated.
			if(RewardsManager.Instance.BeatingAFriendReward.Coins == 0)
			{
				NGUITools.SetActive(Swipe1, false);
				NGUITools.SetActive(Swipe2, false);
				YouDefeatedTitleLabel.text = Localization.Get("UI_TallyScreen_You_WereDefeatedBy");
				if(LabelDefeatedColorAnimation != null)
				{
					LabelDefeatedColorAnimation.to = new Color(1f, 0.09803922f, 0f, 1f);
				}
			}
			else
			{
				NGUITools.SetActive(Swipe1, true);
				NGUITools.SetActive(Swipe2, true);
				YouDefeatedTitleLabel.text = Localization.Get("UI_TallyScreen_You_Defeated");
				if(LabelDefeatedColorAnimation != null)
				{
					LabelDefeatedColorAnimation.to = new Color(1f, 0.78431374f, 0f, 1f);
				}
				_BeatAFriendCoinValue = RewardsManager.Instance.BeatingAFriendReward.Coins;
				if(InventoryManager.Instance.GetHasCoinsDoubler())
				{
					_BeatAFriendCoinValue *= 2;
				}

                SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.BeatAFriendTime, 1);
                SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.BeatAFriendTimeXTimes, 1);

                float timeResult = _gameManager.UIManager.Timer.GetElapsedTime();
                AnalyticManager.Instance.SendBeatFriendScoreEvent(CourseGeneratorManager.Instance.CurrentCourseData.ToString(), DemonwareManager.Instance.GetWorldOpponentTime().ToString(), timeResult.ToString());
			}
		}

        // The costume goal advances only when the costume index is above 1.
        if (_gameManager.SelectedCostume.Index > 1)
        {
            SecondaryGoalManager.Instance.AdvanceGoalProgression(GoalID.CompleteXRoundsWithACostume, 1);
        }
	}

    /// <summary>
    /// Fills the two objective rows from the goals to complete and hides the goals group until
    /// continue. Rows show only once CheckIfPlayed(1, 1, 1) is true. The percent is truncated, so
    /// progress 0.456 shows "45%", and 0 shows no text. The percent label is hidden for finished or
    /// one-time goals.
    /// </summary>
    void InitGoalsToAchieve()
    {
        _goalsToComplete = _gameManager.GetGoalsToComplete();
        _currentLevelUpAnimationIndex = -1;
        _playLevelUpAnimationFoward = true;
        _levelUpTransitionDone = false;
        _nextGoalToActivate = new List<NextGoalToActivate>();

        if (_goalsToComplete != null)
        {
            if (_goalsToComplete.Count > 0 && GameProgressManager.Instance.CheckIfPlayed(1, 1, 1))
            {
                FirstObjectiveLabel.text = _goalsToComplete[0].Description;
                FirstObjective.value = false;
                float progress0 = _goalsToComplete[0].GetProgression();
                int progressValue0 = (int)(progress0 * 100f);
                if (progressValue0 > 0)
                {
                    FirstObjectivePercentLabel.text = progressValue0 + "%";
                }
                else
                {
                    FirstObjectivePercentLabel.text = string.Empty;
                }
                if (progress0 >= 1f || _goalsToComplete[0].GetGoalType() == GoalBase.GoalType.OneTimeProgression)
                    NGUITools.SetActive(FirstObjectivePercentLabel.gameObject, false);
            }
            else
            {
                // If the first row is not shown, the second is cleared too.
                NGUITools.SetActiveChildren(FirstObjective.gameObject, false);
                NGUITools.SetActiveChildren(SecondaryObjective.gameObject, false);
            }

            if (_goalsToComplete.Count > 1 && GameProgressManager.Instance.CheckIfPlayed(1, 1, 1))
            {
                SecondaryObjectiveLabel.text = _goalsToComplete[1].Description;
                SecondaryObjective.value = false;
                float progress1 = _goalsToComplete[1].GetProgression();
                int progressValue1 = (int)(progress1 * 100f);
                if (progressValue1 > 0)
                {
                    SecondaryObjectivePercentLabel.text = progressValue1 + "%";
                }
                else
                {
                    SecondaryObjectivePercentLabel.text = string.Empty;
                }
                if(progress1 >= 1f || _goalsToComplete[1].GetGoalType() == GoalBase.GoalType.OneTimeProgression)
                    NGUITools.SetActive(SecondaryObjectivePercentLabel.gameObject, false);
            }
            else
            {
                NGUITools.SetActiveChildren(SecondaryObjective.gameObject, false);
            }
        }

        NGUITools.SetActive(SecondaryGoalsGroup, false);
    }

    /// <summary>
    /// Turns completed goals into queued level-ups for the two objective rows. The first completed
    /// goal shows level AvatarStartLevel + 1 and the second AvatarStartLevel + 2; the skill name is
    /// looked up at the shown level minus one. The first pass prefers the first row and the second
    /// pass prefers the second row, so with both goals done each row gets one entry.
    /// </summary>
    void CheckWhichGoalToActivate()
    {
        GoalBase goalCompleted = null;
        if (_goalsToComplete != null)
        {
            string avatarReferenceName = _gameManager.SelectedAvatar.ReferenceName;
            // There is probably a smarter way of doing this but since there are alos only 2 possible goals for each...
            bool isFirstGoal = false;
            if (_completedGoals.Count > 0)
            {                
                goalCompleted = _completedGoals.Find(x => x.GoalId == _goalsToComplete[0].GoalId);
                isFirstGoal = true;
                if (goalCompleted == null && _goalsToComplete.Count > 1)
                {
                    goalCompleted = _completedGoals.Find(x => x.GoalId == _goalsToComplete[1].GoalId);
                    isFirstGoal = false;
                }

                if (goalCompleted != null)
                {
                    NextGoalToActivate goalToActivate = new NextGoalToActivate();
                    int levelToShow = GameplayUI.AvatarStartLevel + 1;
                    goalToActivate.GoalToActivate = isFirstGoal ? FirstObjective : SecondaryObjective;
                    if (isFirstGoal)
                    {
                        NGUITools.SetActive(FirstObjectivePercentLabel.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(SecondaryObjectivePercentLabel.gameObject, false);
                    }
                    goalToActivate.LevelToShow = levelToShow;
                    goalToActivate.SkillName = SkillSetManager.Instance.GetSkillNameAtLevel(avatarReferenceName, levelToShow - 1);
                    _nextGoalToActivate.Add(goalToActivate);
                }

            }
            if (_completedGoals.Count > 1)
            {
                goalCompleted = _completedGoals.Find(x => x.GoalId == _goalsToComplete[1].GoalId);
                isFirstGoal = false;
                if (goalCompleted == null)
                {
                    goalCompleted = _completedGoals.Find(x => x.GoalId == _goalsToComplete[0].GoalId);
                    isFirstGoal = true;
                }
                if (goalCompleted != null)
                {
                    NextGoalToActivate goalToActivate = new NextGoalToActivate();
                    int levelToShow = GameplayUI.AvatarStartLevel + 2;
                    goalToActivate.GoalToActivate = isFirstGoal ? FirstObjective : SecondaryObjective;
                    if (isFirstGoal)
                    {
                        NGUITools.SetActive(FirstObjectivePercentLabel.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(SecondaryObjectivePercentLabel.gameObject, false);
                    }
                    goalToActivate.LevelToShow = levelToShow;
                    goalToActivate.SkillName = SkillSetManager.Instance.GetSkillNameAtLevel(avatarReferenceName, levelToShow - 1);
                    _nextGoalToActivate.Add(goalToActivate);
                }
            }
        }
    }

    /// <summary>
    /// Run on the first continue press: completed goals become level-up entries and the list is
    /// cleared so they are not counted again. Goals still unfinished have their progression reset.
    /// </summary>
    void CheckLevelUp()
    {
        _completedGoals = _gameManager.GetCompletedGoals();
        if (_completedGoals.Count > 0)
        {
            CheckWhichGoalToActivate();

            _completedGoals.Clear();
        }
        if (_goalsToComplete != null)
        {
            foreach (GoalBase goal in _goalsToComplete)
            {
                if (!goal.IsProgressDone())
                {
                    goal.ResetProgression();
                }
            }
        }
    }
    
    /// <summary>
    /// When the course-of-the-day time runs out, the paid retry and the time-left display are
    /// hidden.
    /// </summary>
    void OnCourseOfTheDayTimeUp()
    {
        if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            if(PayingTryAgainButton != null)
            {
                NGUITools.SetActive(PayingTryAgainButton, false);
            }
            if (CourseOfTheDayTimeLeft != null)
            {
                NGUITools.SetActive(CourseOfTheDayTimeLeft, false);
            }
        }
    }

    /// <summary>
    /// The first call shows the second phase: it pays the remaining energy, opens the ranking
    /// (friends view for the course of the day), shows the retry buttons, hides the star and reward
    /// panels, starts the level-up display, reports scores and switches the camera. Any later call
    /// leaves the screen and saves progress, inventory and game progress.
    /// </summary>
    void OnContinuePressed(object sender)
    {
        if (!_continuePressed)
        {
            _continuePressed = true;
			GiveBackEnergy(true);

            _gameManager.SaveEnabled = true;
            if (_endBeatAnOpponentVFX != null)
            {
                _endBeatAnOpponentVFX.Stop();
            }

            if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
            {
                GameProgressManager.CourseOfTheDayPlayed lastCourseOfTheDayPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
                RankingUI.ShowRanking(RankingUI.RankingPageView.FacebookFriendsScrollView, lastCourseOfTheDayPlayed.EndTicks);
            }
            else
            {
                RankingUI.ShowRanking(RankingUI.RankingPageView.None, 0);
            }

			// The ranking text is set on the next tick, after ShowRanking has run.
			_gameManager.TimedCallbackService.AddNewTimedCallback(ModifyServiceNotAvailableText, 0.01f, true, false);

            NGUITools.SetActive(BottomBackground, true);

            if(_isCourseOfTheDay)
            {
                NGUITools.SetActive(PayingTryAgainButton, true);
                NGUITools.SetActive(CourseOfTheDayTimeLeft, true);
            }
            else
			{
				// Activate / deactivate the Try Again button depending if the player has enough energy
				CharacterData selectedAvatar = _gameManager.SelectedAvatar;
				int costPerCourse = _gameManager.EnergySystem.GetCostPerCourse();
				bool hasEnoughEnergy = SkillSetManager.Instance.HasEnoughEnergy(selectedAvatar.ReferenceName, costPerCourse);
                // The free retry is offered only when the avatar has energy for another course.
                NGUITools.SetActive(TryAgainButton, hasEnoughEnergy);
            }
            NGUITools.SetActive(CompletedTitle, false);
            NGUITools.SetActive(StarGroup, false);
            NGUITools.SetActive(RewardsGroup, false);

            CheckLevelUp();

            CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
            // Tutorial levels hide the goals panel and the bottom bar; the level-up sequence runs
            // only when there are goals and tweens to play.
            if(courseData.IsTutoritalteVel())
            {
                NGUITools.SetActive(SecondaryGoalsGroup, false);
                NGUITools.SetActive(BottomBackground, false);
            }
            else if (_goalsToComplete != null && _goalsToComplete.Count > 0)
            {
                NGUITools.SetActive(SecondaryGoalsGroup, true);
                if(LevelUpPositionAnimations != null && LevelUpPositionAnimations.Count > 0)
                {
                    ActivateNextCompletedGoal();
                }
            }

            ReportScore();
            TallyScreenCamera tallyScreenCamera = CameraManager.Instance.CurrentCamera as TallyScreenCamera;
            if (tallyScreenCamera != null)
            {
                tallyScreenCamera.SetSecondMode();
            }
            AnalyticManager.Instance.SendStarsScoreEvent(_starsCount, CourseGeneratorManager.Instance.CurrentCourseData.ToString());
            //Level_End_Victory CUE
            CourseData cd = CourseGeneratorManager.Instance.CurrentCourseData;
            if (_starsCount > 0)
            {                 
                SellariaAudioManager.StopEvent("AudioObjectEvent_Level_End_Loser");
                AnalyticManager.Instance.SendLevelFinishedEvent(cd.ToString());
            }
            else
            
            {        
                SellariaAudioManager.StopEvent("AudioObjectEvent_Level_End_Victory");
            }
            AudioController.PlayMusic("MU_Level1_Intro");
        }
        else
        {         
            if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
            {
                CourseGeneratorManager.Instance.CurrentCourseData = null;
                _gameManager.RemoveCourseOfTheDayTimeListener(OnCourseOfTheDayTimeUp);
                UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
            }
            else
            {
                CourseGeneratorManager.Instance.SelectNextCourse();
                ActiveTally(false);
                UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.EpisodeSelectMenu);
            }            
            // Pending timed callbacks are dropped before leaving so none of the animations above
            // fire on the next screen.
            _gameManager.TimedCallbackService.RemoveAllTimedCallback();
            SecondaryGoalManager.Instance.SaveProgression();
            InventoryManager.Instance.WriteToFile();
            GameProgressManager.Instance.WriteToFile(false);
        }
    }
    
	/// <summary>
	/// Puts the run time into the ranking's service-not-available message as minutes and two-digit
	/// seconds, so 83 seconds becomes "1:23".
	/// </summary>
	void ModifyServiceNotAvailableText()
	{
		TimeSpan ellapsedTimeSpan = _gameManager.UIManager.Timer.GetElapsedTimeAsTimeSpan();
		String ellapsedTime = string.Format("{0}:{1:00}", ellapsedTimeSpan.Minutes, ellapsedTimeSpan.Seconds);
		
		String messageToDisplay = string.Format(Localization.Get("UI_Ranking_World_Description1"), ellapsedTime);
		RankingUI.SetServiceNotAvailableText(messageToDisplay);
	}
	
    void OnTryAgainPressed(object sender)
    {
        if(_isCourseOfTheDay)
        {
            ProceedTryAgain();
        }
        else
        {
            ProceedTryAgain();
        }
    }

    public void OnConfirmTryAgain()
    {
        ProceedTryAgain();
    }

    public void OnCancelTryAgain()
    {
        NGUITools.SetActive(ConfirmationRestartPopup, false);
    }

    /// <summary>
    /// Course-of-the-day retries go through the store with the paid retry item and only when that
    /// item was loaded. Other retries take one course's energy cost when the avatar has enough,
    /// except on tutorial levels, mark the course in progress, close the screen and ask the game
    /// flow to refresh.
    /// </summary>
    void ProceedTryAgain()
    {
        if(_isCourseOfTheDay)
        {
            if (_gameManager.GetCourseOfTheDayRemainingTime() < _gameManager.TimeLeftWhenStartedCourseOfTheDay
                    && _retryItem != null)
            {
                float price = (float)_retryItem.HardCurrencyPrice;
                if (price <= InventoryManager.Instance.GetTotalHardCurrency())
                {                   
                    CatalogManager.Instance.ShowConfirmPurchase(_retryItem, StoreItem.CurrencyType.HardCurrency);
                }
                else
                {
                    CatalogManager.Instance.PurchaseItem(_retryItem, StoreItem.CurrencyType.HardCurrency, "CotD_retry_purchased", true);
                }
            }
        }
        else
        {
            CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
            if (!courseData.IsTutoritalteVel())
            {
                bool hasEnoughEnergy = SkillSetManager.Instance.HasEnoughEnergy(GameManager.Instance.SelectedAvatar.ReferenceName, GameManager.Instance.EnergySystem.GetCostPerCourse());
                if (hasEnoughEnergy)
                {
                    SkillSetManager.Instance.AdjustEnergyFor(GameManager.Instance.SelectedAvatar.ReferenceName, -GameManager.Instance.EnergySystem.GetCostPerCourse());
                }

            }
            _gameManager.CourseInProgress = true;
            ActiveTally(false);
            UnityService<GameFlowService>.Instance.RequestRefreshTransition(GameContextSystem.ContextGroupUid.Main);
        }
    }

    /// <summary>
    /// Tracks consecutive course-of-the-day days in PlayerPrefs and advances the in-a-row
    /// achievement once per new streak length from 1 to 10. COTDLastCounterSent remembers the
    /// highest length already sent, so reaching length 2 after 1 was sent advances it and stores 2.
    /// </summary>
    void CheckConsecutiveCourseOfDayPeriodsPlayed()
    {
        if(_gameManager.CurrentMode != GameManager.GameMode.CourseOfTheDay)
        {
            return;
        }

		DateTime now = DateTime.UtcNow;
		DayOfWeek day = now.DayOfWeek;
		int currentDay = (int)day;
		// Saturday is mapped to 0, the same as Sunday, so weekend days share one value and Friday
		// (5) has one next day.
		if(day == DayOfWeek.Saturday)
		{
			currentDay = 0;
		}

		int lastPlayedDay = PlayerPrefs.GetInt("COTDLastPlayed", -1);
		
		PlayerPrefs.SetInt("COTDLastPlayed", currentDay);
		
		// The first play ever starts the streak at 1 and sends the first step once.
		if(lastPlayedDay < 0)
		{
			PlayerPrefs.SetInt("COTDLastPlayedCounter", 1);

			int COTDPlayed1Time = PlayerPrefs.GetInt("COTDPlayed1Time", 0);
			int COTDLastCounterSent = PlayerPrefs.GetInt("COTDLastCounterSent", 0);

			if(COTDPlayed1Time == 0 && COTDLastCounterSent == 0)
			{
				PlayerPrefs.SetInt("COTDPlayed1Time", 1);

				// sent for the first time
				// update day counter
				PlayerPrefs.SetInt("COTDLastCounterSent", 1);
				AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CompleteCourseOfDayInRow, 1);
			}
		}
		else
		{
			int diffDay = currentDay - lastPlayedDay;
			// A difference of 1 is the next day; -5 covers Friday (5) to the weekend (0). A
			// difference of 0, the same day, changes nothing.
			if(diffDay == 1 || diffDay == -5)
			{
				int lastPlayedCounter = PlayerPrefs.GetInt("COTDLastPlayedCounter", 0);
				lastPlayedCounter++;
	
				PlayerPrefs.SetInt("COTDLastPlayedCounter", lastPlayedCounter);

				// Consecutive days played
				if(lastPlayedCounter == 3)
				{
					int COTDPlayed3Times = PlayerPrefs.GetInt("COTDPlayed3Times", 0);
					if(COTDPlayed3Times < 1)
					{
						PlayerPrefs.SetInt("COTDPlayed3Times", 1);
					}
				}
				else if(lastPlayedCounter == 10)
				{
					int COTDPlayed10Times = PlayerPrefs.GetInt("COTDPlayed10Times", 0);
					if(COTDPlayed10Times < 1)
					{
						PlayerPrefs.SetInt("COTDPlayed10Times", 1);
					}
				}

				int lastCounterSent = PlayerPrefs.GetInt("COTDLastCounterSent", 0);
				// The achievement advances only when the streak is exactly one past the last
				// length sent; after a reset the streak has to climb past the old length before it
				// advances again.
				if(lastPlayedCounter >= 1 && lastPlayedCounter <= 10 && (lastPlayedCounter - lastCounterSent) == 1)
				{
					// consecutive days in a roll is new to the player
					// update be sent
					AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.CompleteCourseOfDayInRow, 1);
					// sent for the first time
					// update day counter
					PlayerPrefs.SetInt("COTDLastCounterSent", lastPlayedCounter);
				}		
			}
			else if(diffDay < 0 || diffDay > 1)
			{
				// Reset consecutive days counter
				PlayerPrefs.SetInt("COTDLastPlayedCounter", 1);
			}
		}
	}

    /// <summary>
    /// Submits the run time to a leaderboard. The Fable mode also reports total stars to the
    /// platform services and Demonware and uses the course's own leaderboard. The course of the day
    /// uses the last course-of-the-day leaderboard. Other modes keep -1 and submit nothing.
    /// </summary>
    void ReportScore()
    {
        int leaderboardId = -1;
        float score = _gameManager.UIManager.Timer.GetElapsedTime();

        if (_gameManager.CurrentMode == GameManager.GameMode.Gameplay)
        {
            GamePlatformServicesManager.Instance.ReportScore("STARS_TOTAL", GameProgressManager.Instance.GetTotalStarsCount());
            GamePlatformServicesManager.Instance.SendScores();
            CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
            int courseNumber = CoursesManager.Instance.GetTotalCourseNumber(courseData);
            Demonware.DW_UpdateStarNumber(GameProgressManager.Instance.GetTotalStarsCount(), courseNumber);
            DemonwareManager.Instance.SetHeroHighestLevel(courseNumber);
            leaderboardId = courseData.GetLeaderboardId();
        }
        else if (_gameManager.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            leaderboardId = CourseOfTheDayManager.Instance.GetLastCourseOfTheDayLeaderboardId();
        }

        if (leaderboardId != -1)
        {
            Demonware.DW_UpdateLeaderboardScore(leaderboardId, score);
        }
    }

    /// <summary>
    /// Tween-finished callback that drives the level-up state machine. While a pass is running it
    /// plays the next tween. After the forward pass it waits 1 s and starts the reverse pass. After
    /// the reverse pass it starts the next queued goal, if any.
    /// </summary>
    public void LevelUpTweenPositionAnimationDone()
    {
        if (!_levelUpTransitionDone)
        {
            DoLevelUpAnimation();
        }
        else if (!_playLevelUpAnimationFoward)
        {
            _levelUpTransitionDone = false;
            _gameManager.TimedCallbackService.AddNewTimedCallback(PlayReverseLevelUpAnimation, 1.0f, true, false);
        }
        else
        {
            if (_nextGoalToActivate.Count > 0)
            {
                _levelUpTransitionDone = false;
                _gameManager.TimedCallbackService.AddNewTimedCallback(ActivateNextCompletedGoal, 0.033f, true, false);
            }
        }
    }

    /// <summary>
    /// Plays the next tween forward, with the level-up sound on the first. Past the end it marks
    /// the pass done, flips to reverse and calls back in 0.5 s.
    /// </summary>
    void PlayForwardLevelUpAnimation()
    {
        ++_currentLevelUpAnimationIndex;
        if (_currentLevelUpAnimationIndex < LevelUpPositionAnimations.Count)
        {
            if (LevelUpPositionAnimations[_currentLevelUpAnimationIndex] != null)
            {
                LevelUpPositionAnimations[_currentLevelUpAnimationIndex].PlayForward();
                if (_currentLevelUpAnimationIndex == 0)
                    SellariaAudioManager.PlayEvent("AudioObjectEvent_TallyScreen_LevelUp");
            }
        }
        else
        {
            _levelUpTransitionDone = true;
            _playLevelUpAnimationFoward = false;
            _gameManager.TimedCallbackService.AddNewTimedCallback(LevelUpTweenPositionAnimationDone, 0.5f, true, false);
        }
    }

    /// <summary>
    /// Plays the tweens back from the last one down. Below index 0 it marks the pass done, flips to
    /// forward and calls back in 0.5 s.
    /// </summary>
    void PlayReverseLevelUpAnimation()
    {
        --_currentLevelUpAnimationIndex;
        if (_currentLevelUpAnimationIndex > -1)
        {
            if (LevelUpPositionAnimations[_currentLevelUpAnimationIndex] != null)
            {
                LevelUpPositionAnimations[_currentLevelUpAnimationIndex].PlayReverse();
            }
        }
        else
        {
            _levelUpTransitionDone = true;
            _playLevelUpAnimationFoward = true;
            _gameManager.TimedCallbackService.AddNewTimedCallback(LevelUpTweenPositionAnimationDone, 0.5f, true, false);
        }
    }

    /// <summary>
    /// Ticks the goal's toggle, shows its level and skill with " +1", removes it from the queue and
    /// starts the level-up tweens 0.5 s later.
    /// </summary>
    void ActivateNextCompletedGoal()
    {
        if (_nextGoalToActivate.Count > 0)
        {
            _nextGoalToActivate[0].GoalToActivate.value = true;

            if (LevelLabel != null)
            {
                LevelLabel.text = _nextGoalToActivate[0].LevelToShow.ToString();
            }
            if (SkillDescriptionLabel != null)
            {
                SkillDescriptionLabel.text = _nextGoalToActivate[0].SkillName + " +1";
            }

            _nextGoalToActivate.RemoveAt(0);

            _gameManager.TimedCallbackService.AddNewTimedCallback(DoLevelUpAnimation, 0.5f, true, false);
        }
    }

    void DoLevelUpAnimation()
    {
        if (_playLevelUpAnimationFoward)
        {
            PlayForwardLevelUpAnimation();
        }
        else
        {
            PlayReverseLevelUpAnimation();
        }
    }

    /// <summary>
    /// One queued level-up: the objective toggle to tick, and the level and skill name to show.
    /// </summary>
    private class NextGoalToActivate
    {
        public UIToggle GoalToActivate;
        public string SkillName;
        public int LevelToShow;
    }
}
