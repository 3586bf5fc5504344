/*
 * Runs the screen for today's challenge. On entry it marks whether today's course was already
 * played, picks the challenge character and costume, generates the seeded course, fills stars,
 * retry price and grand prize, and asks the rankings widget for friend standings. When friend data
 * arrives, the grand prize is recomputed from the real friend count and up to three checks run in
 * order; each later check is skipped once an earlier one has requested the result screen. Focus,
 * unfocus and store open or close turn the button colliders and the rankings on or off together.
 * Play either starts the run or goes through the retry purchase.
 */
using static Demonware;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CourseOfTheDayMenuComponent : BaseMenuComponent<CourseOfTheDayMenu>
{
    /// <summary>
    /// Set in Initialize. It decides whether stars are filled or cleared, which objects are hidden,
    /// whether Play starts or retries, and which first-contestant popup applies.
    /// </summary>
    private bool _hasAlreadyPlayed;
    /// <summary>
    /// Set to true whenever the result screen transition is requested and never cleared on this
    /// instance, so a later friend-data callback also skips the prize-claim and first-contestant
    /// checks.
    /// </summary>
    private bool _resultScreenShown;

    /// <summary>
    /// Fetched once here and possibly null; when null, the retry label is left alone and pressing
    /// Play after having played does nothing but activate the environment.
    /// </summary>
    private StoreItem _retryItem;

    public CourseOfTheDayMenuComponent()
        : base(new GameFlowSystem.ContextComponent.ActionTaskCount(0, 0, 2, 1, 1, 1), GameFlowSystem.ContextRunScope.eRunWhenActive)
    {
        _retryItem = CatalogManager.Instance.GetInGameMoneyItem("courseOfTheDay.retry");
    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            // Task 0 is delegated to the base class; task 1 does all of this screen's setup, and
            // any other uid throws.
            case 0:
                return (base.Enter(aActionTaskUid));
            case 1:
                // The interstitial is cached only outside the day's first session and while
                // online, and only if it is not already cached.
                if (!ChartBoostManager.IsFirstSessionOfTheDay && GameManager.ConnectedToInternet)
                {
                    if (!ChartBoostManager.HasCachedInterstitial("OnGameLoad"))
                    {
                        ChartBoostManager.CacheInterstitial("OnGameLoad");
                    }
                }

                bool fbConnected = DemonwareManager.Instance.SocialEnabled;

                // The yesterday's results button is shown only when social features are enabled.
                NGUITools.SetActive(_menu.BtnYesterdaysResult, fbConnected);

                // Initialize sets the game mode, avatar and costume before the course is generated
                // from the course-of-the-day seed.
                Initialize();
                CourseGeneratorManager.Instance.GenerateRandomCourse(SeedGenerator.GetCourseOfTheDaySeed());

                if (_menu.Rankings != null)
                {
                    // The resulting friend list reaches ShowFriendsLeaderboardEntries through the
                    // listener added in BindButtons.
                    _menu.Rankings.ShowRanking(RankingUI.RankingPageView.FacebookFriendsScrollView, 0);
                }

                return Domain.DoneTaskHandle;

            default:
                throw new InvalidOperationException("Invalid action task uid");
        }
    }

    private void ShowConnected(bool state)
    {
        NGUITools.SetActive(_menu.ConnectedPart.gameObject, state);
        NGUITools.SetActive(_menu.NotConnectedPart.gameObject, !state);
    }

    /// <summary>
    /// On each run tick, the connected part is shown only when both social and Facebook are
    /// connected; otherwise the not-connected part is shown.
    /// </summary>
    protected override void Run(float deltaTime)
    {
        ShowConnected(GameManager.IsConnectedToSocial && DemonwareManager.Instance.IsFacebookConnected);
    }

    private void Initialize()
    {
        // Today counts as played when the last recorded course matches the current course's end
        // date; ShowStars and the labels below read this flag, so it must be set first.
        _hasAlreadyPlayed = GameProgressManager.Instance.CheckIfLastCourseOfTheDayIsPlayed(CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate());
        _menu.HideObjects(_hasAlreadyPlayed);

        ShowStars();

        GameManager.Instance.CurrentMode = GameManager.GameMode.CourseOfTheDay;
        GameManager.Instance.SelectedAvatar = CourseOfTheDayManager.Instance.GetCourseOfTheDayCharacter();
        GameManager.Instance.SelectedCostume = CourseOfTheDayManager.Instance.GetCourseOfTheDayCostume();

        // Must follow the two assignments above, because both labels read SelectedAvatar and
        // SelectedCostume.
        SetCharacterLabels();
        SetScreenTitleLabel();

        if (_retryItem != null && _menu.LblRetry != null)
            _menu.LblRetry.text = _retryItem.HardCurrencyPrice.ToString();

        if (_menu.LblGrandPrize != null)
        {
            // Uses the friend count cached by an earlier friends-data callback, so the figure can
            // be stale until ShowFriendsLeaderboardEntries recomputes it. With the doubler, a
            // 500-coin reward shows as "1000".
            Reward reward = CourseOfTheDayManager.Instance.GetTotalCourseOfTheDayReward(GameManager.Instance.CachedNumberOfFriendsForTodayCourseOfTheDay);
            _menu.LblGrandPrize.text = InventoryManager.Instance.GetHasCoinsDoubler() ? (reward.Coins * 2).ToString() : reward.Coins.ToString();
        }
    }

    /// <summary>
    /// Both parameters are ignored. The result screen is requested only when a course was recorded,
    /// the previous course has ended, and the saved next-eligible date is missing or has passed.
    /// </summary>
    private void CheckFirstRankAmongFriends(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        GameProgressManager.CourseOfTheDayPlayed lastPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
        if (lastPlayed == null)
        {
            return;
        }

        DateTime previousCourseEnded = CourseOfTheDayManager.Instance.GetPreviousCourseOfTheDayEndDate();
        DateTime now = DateTime.Now;
        if (now >= previousCourseEnded)
        {
            // This date is written by the result screen's SetFirstAmongFriendsDate with
            // DateTime.ToString, so it parses in the same culture. A missing value counts as
            // eligible.
            string stringDate = PlayerPrefs.GetString("LastFirstRankAmongFriends", null);
            if (string.IsNullOrEmpty(stringDate))
            {
                _resultScreenShown = true;
                UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDayResult);
            }
            else
            {
                DateTime dateToCompare;
                // A date that no longer parses, e.g. after the device's date format changed, reads as
                // DateTime.MinValue, so it counts as passed.
                DateTime.TryParse(stringDate, out dateToCompare);
                if (now >= dateToCompare)
                {
                    _resultScreenShown = true;
                    UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDayResult);
                }
            }
        }
    }

    /// <summary>
    /// Requests the result screen when the player was first contestant and has not claimed the previous course's prize.
    /// </summary>
    private void CheckYesterdayPrizeClaimed()
    {
        if (DemonwareManager.Instance.SocialEnabled)
        {
            GameProgressManager.CourseOfTheDayPlayed lastPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
            DateTime previousCourseEnded = CourseOfTheDayManager.Instance.GetPreviousCourseOfTheDayEndDate();
            // The record must be a first-contestant entry with an unclaimed prize, ending no later
            // than the previous course's end, so it belongs to a finished course rather than
            // today's.
            if (lastPlayed != null && lastPlayed.FirstContestant && !lastPlayed.PrizeClaimed && lastPlayed.EndTicks <= previousCourseEnded.Ticks)
            {
                _resultScreenShown = true;
                UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDayResult);
            }
        }
    }

    protected override GameFlowSystem.TaskHandle Focus(uint aActionTaskUid)
    {
        // BindButtons also registers this handler, so focus and unfocus pair with it on every
        // focus change.
        AndroidBack.Instance.Register(OnBackPressed);

        SetSentiveWidgetActive(true);

        return Domain.DoneTaskHandle;
    }

    protected override GameFlowSystem.TaskHandle Unfocus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnBackPressed);

        SetSentiveWidgetActive(false);

        return Domain.DoneTaskHandle;
    }

    private void StoreResquested()
    {
        SetSentiveWidgetActive(false);
    }

    private void StoreEnded()
    {
        SetSentiveWidgetActive(true);
    }

    /// <summary>
    /// The buttons stay visible but stop taking touches while their colliders are off; the rankings
    /// object is hidden outright.
    /// </summary>
    private void SetSentiveWidgetActive(bool state)
    {
        SetButtonsActive(state);
        if (_menu.Rankings != null)
            NGUITools.SetActive(_menu.Rankings.gameObject, state);
    }

    #region Button bindings

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);

        _menu.BackPressed += OnBackPressed;
        _menu.PlayPressed += OnPlayPressed;
        _menu.CharacterPressed += OnCharacterPressed;
        _menu.YesterdayPressed += OnYesterdayPressed;

        UnityService<GameFlowService>.Instance.OnStoreRequested += StoreResquested;
        UnityService<GameFlowService>.Instance.OnStoreEndRequested += StoreEnded;

        if (_menu.Rankings != null)
        {
            _menu.Rankings.AddFriendDataObtainedListener(ShowFriendsLeaderboardEntries);
            _menu.Rankings.AddWorldDataObtainedListener(ShowWorldLeaderboardEntries);
        }

        // Binding also starts this screen's tutorial group each time the buttons are bound.
        TutorialManager.Instance.StartGroupTutorial(TutorialManager.TutorialGroupIDs.GroupCourseOfTheDay, true);
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);

        _menu.BackPressed -= OnBackPressed;
        _menu.PlayPressed -= OnPlayPressed;
        _menu.CharacterPressed -= OnCharacterPressed;
        _menu.YesterdayPressed -= OnYesterdayPressed;

        UnityService<GameFlowService>.Instance.OnStoreRequested -= StoreResquested;
        UnityService<GameFlowService>.Instance.OnStoreEndRequested -= StoreEnded;

        if (_menu.Rankings != null)
        {
            _menu.Rankings.RemoveFriendDataObtainedListener(ShowFriendsLeaderboardEntries);
            _menu.Rankings.RemoveWorldDataObtainedListener(ShowWorldLeaderboardEntries);
        }
    }

    #endregion

    #region Button callbacks
    // Overrides

    protected override GameObject GetWrapperObject()
    {
        // Returns null when no MenuManager exists.
        return MenuManager.Instance ? MenuManager.Instance.CourseOfTheDayMenu : null;
    }

    // Menu buttons

    private void OnBackPressed(object sender, EventArgs e)
    {
        // Initialize replaced the selected avatar with the challenge character, so leaving
        // restores the default before the context ends.
        GameManager.Instance.SelectDefaultAvatar();
        UnityService<GameFlowService>.Instance.RequestEndCourseOfTheDayContext();
    }

    private void OnPlayPressed(object sender, EventArgs e)
    {
        GameManager gameManager = GameManager.Instance;

        // Start
        if (!_hasAlreadyPlayed)
        {
            gameManager.CourseInProgress = true;
            gameManager.TimeLeftWhenStartedCourseOfTheDay = GameManager.Instance.GetCourseOfTheDayRemainingTime();

            UnityService<GameFlowService>.Instance.RequestEndCourseOfTheDayContext();
            UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
        }
        // Retry
        else if (_retryItem != null)
        {
            // When affordable, the player gets a confirmation dialog and the progress flags are
            // left unset here. Otherwise the flags are set and PurchaseItem is called directly
            // with its own tracking name.
            float price = _retryItem.HardCurrencyPrice;

            // Can afford it?
            if (price <= InventoryManager.Instance.GetTotalHardCurrency())
            {
                CatalogManager.Instance.ShowConfirmPurchase(_retryItem, StoreItem.CurrencyType.HardCurrency);
            }
            else
            {
                gameManager.CourseInProgress = true;
                gameManager.TimeLeftWhenStartedCourseOfTheDay = GameManager.Instance.GetCourseOfTheDayRemainingTime();
                CatalogManager.Instance.PurchaseItem(_retryItem, StoreItem.CurrencyType.HardCurrency, "CotD_retry_purchased", true);
            }
        }

        // Runs on every Play press, whichever branch above ran.
        if (GameManager.Instance.Environment)
        {
            GameManager.Instance.Environment.SetActive(true);
        }
    }

    private void OnCharacterPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CharacterSelectMenu);
    }

    private void OnYesterdayPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDayResult);
    }

    #endregion

    #region Render methods

    private void SetButtonsActive(bool active)
    {
        // A null or empty button array is skipped, so no collider is touched.
        if (_menu.Buttons != null && _menu.Buttons.Length > 0)
        {
            foreach (GameObject button in _menu.Buttons)
            {
                button.collider.enabled = active;
            }
        }
    }

    private void SetCharacterLabels()
    {
        if (_menu.LblCharacterName != null)
        {
            _menu.LblCharacterName.text = GameManager.Instance.SelectedAvatar.FullName;
        }

        // The portrait comes from the costume's store item icon; if no item is found, the sprite
        // keeps its previous image.
        StoreItem item = CatalogManager.Instance.GetInGameMoneyItem(GameManager.Instance.SelectedCostume.StoreId);
        if (item != null)
        {
            if (_menu.AvatarSprite != null)
            {
                _menu.AvatarSprite.spriteName = item.IconSpriteName;
                _menu.AvatarSprite.MakePixelPerfect();
            }
        }
    }

    private void SetScreenTitleLabel()
    {
        if (_menu.LblScreenTitle != null)
        {
            // A course ending on a Monday gets the weekend challenge title; every other end day
            // gets the daily title.
            switch (CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate().DayOfWeek)
            {
                case DayOfWeek.Monday:
                    _menu.LblScreenTitle.text = Localization.Get("UI_WeekendChallenge_Title");
                    break;
                default:
                    _menu.LblScreenTitle.text = Localization.Get("UI_CourseOfTheDay_Title");
                    break;
            }
        }
    }

    #endregion

    #region Leaderboard methods

    private void ShowFriendsLeaderboardEntries(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        if (leaderboardEntries != null)
        {
            // One entry is taken as the player, so four entries means three friends. The count is
            // cached for Initialize and for the grand prize.
            int friendNumber = leaderboardEntries.Count - 1;
            GameManager.Instance.CachedNumberOfFriendsForTodayCourseOfTheDay = friendNumber;

            if (_menu.LblGrandPrize != null)
            {
                Reward reward = CourseOfTheDayManager.Instance.GetTotalCourseOfTheDayReward(friendNumber);
                _menu.LblGrandPrize.text = InventoryManager.Instance.GetHasCoinsDoubler() ? (reward.Coins * 2).ToString() : reward.Coins.ToString();
            }

            // Order matters: each later check runs only if no earlier one requested the result
            // screen.
            CheckFirstRankAmongFriends(leaderboardEntries, playerEntry);

            if (!_resultScreenShown)
            {
                CheckYesterdayPrizeClaimed();
            }

            if (!_resultScreenShown)
            {
                // Receives the full entry count, not friendNumber, so the popup fires only when
                // the list is completely empty.
                CheckIfFirstContestant(leaderboardEntries.Count);
            }
        }
    }

    private void ShowWorldLeaderboardEntries(int playerRank, int nbRanks)
    {
    }

    /// <summary>
    /// If the player has played today with an unclaimed first-contestant prize, the prize popup
    /// opens. If they have not played and nobody is on the board, the first-contestant popup opens.
    /// This also applies when there is no record at all.
    /// </summary>
    private void CheckIfFirstContestant(int leaderboardEntries)
    {
        GameProgressManager.CourseOfTheDayPlayed lastlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();

        if (lastlayed != null)
        {
            if (_hasAlreadyPlayed)
            {
                if (lastlayed.FirstContestant && !lastlayed.PrizeClaimed)
                {
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstContestantPrize);
                }
            }
            else if (leaderboardEntries == 0)
            {
                UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstContestant);
            }
        }
        else if (leaderboardEntries == 0)
        {
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstContestant);
        }
    }

    /// <summary>
    /// If today was played but is not completed, the stars keep whatever state they already had.
    /// Filling stops at the array length when the saved star count is larger.
    /// </summary>
    private void ShowStars()
    {
        int starCount = _menu.StarsRanking.Length;

        if (_hasAlreadyPlayed)
        {
            if (GameProgressManager.Instance.IsTodaysCourseIsCompleted())
            {
                int lastStars = GameProgressManager.Instance.LastCourseOfTheDayStars;

                for (int i = 0; i < lastStars && i < starCount; i++)
                {
                    _menu.StarsRanking[i].IsFull = true;
                }
            }
        }
        else
        {
            for (int i = 0; i < starCount; i++)
            {
                _menu.StarsRanking[i].IsFull = false;
            }
        }
    }

    #endregion
}
