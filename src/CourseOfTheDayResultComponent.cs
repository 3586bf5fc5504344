/*
 * Runs the screen for yesterday's results. On entry it sets the mode, shows the grand prize from
 * the cached yesterday friend count, requests friend rankings and fills stars only when the last
 * course was played the day before. When friend data arrives, it is stored in fields, the prize is
 * recomputed and the first-rank check may open the first-among-friends popup. Otherwise
 * ProceedWithFacebookFriends runs at once, checking for an unclaimed first-contestant prize and
 * filling the winner and challenger slots. After the popup, that work resumes from the popup's
 * leaving listener or on regaining focus. A saved next-eligible date in PlayerPrefs limits how
 * often the popup appears.
 */
using static Demonware;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CourseOfTheDayResultComponent : BaseMenuComponent<CourseOfTheDayResultMenu>
{
    /// <summary>
    /// Kept so that ProceedWithFacebookFriends can fill the slots after the popup closes, when the
    /// callback's arguments are gone.
    /// </summary>
    private IList<LeaderboardReadBuffer> _facebookLeaderboardEntries;
    private LeaderboardReadBuffer _facebookPlayerEntry;

    /// <summary>
    /// True from requesting the first-among-friends popup until the deferred work runs. While true,
    /// ShowFriendsLeaderboard does not proceed immediately.
    /// </summary>
    private bool _firstAmongFriendsPopupCalled;

    public CourseOfTheDayResultComponent()
        : base(new GameFlowSystem.ContextComponent.ActionTaskCount(0, 0, 2, 1, 1, 1), GameFlowSystem.ContextRunScope.eRunWhenActive)
    {

    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0:
                return (base.Enter(aActionTaskUid));
            case 1:
                GameManager.Instance.CurrentMode = GameManager.GameMode.CourseOfYesterday;

                // Cleared on every entry so a flag left from an earlier visit cannot trigger the
                // deferred work on focus.
                _firstAmongFriendsPopupCalled = false;

                if (_menu.GrandPrizeLabel != null)
                {
                    // This count was cached by an earlier friends-data callback;
                    // ShowFriendsLeaderboard overwrites it and the label when fresh data arrives.
                    int friendCount = GameManager.Instance.CachedNumberOfFriendsForYesterdayCourseOfTheDay;
                    Reward reward = CourseOfTheDayManager.Instance.GetTotalCourseOfTheDayReward(friendCount);
                    _menu.GrandPrizeLabel.text = InventoryManager.Instance.GetHasCoinsDoubler() ? (reward.Coins * 2).ToString() : reward.Coins.ToString();
                }

                if (_menu.Rankings != null)
                    _menu.Rankings.ShowRanking(RankingUI.RankingPageView.FacebookFriendsScrollView, 0);

                FillStars();
                return Domain.DoneTaskHandle;
            default:
                throw new InvalidOperationException("Invalid action task uid.");
        }
    }

    #region Button bindings

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnBackPressed);

        _menu.ContinuePressed += OnContinuePressed;
        _menu.BackPressed += OnBackPressed;
        _menu.TodaysPressed += OnTodaysPressed;
        _menu.FriendsTabPressed += OnFriendsTabPressed;
        _menu.WorldTabPressed += OnWorldTabPressed;

        UnityService<GameFlowService>.Instance.OnStoreRequested += StoreResquested;
        UnityService<GameFlowService>.Instance.OnStoreEndRequested += StoreEnded;

        if (_menu.Rankings != null)
        {
            _menu.Rankings.AddFriendDataObtainedListener(ShowFriendsLeaderboard);
            _menu.Rankings.AddWorldDataObtainedListener(ShowWorldLeaderboard);
        }

        // The popup's leaving callback resumes the deferred claim check and slot filling.
        CourseOfTheDayFirstAmongFacebookFriends.AddOnLeavingListener(ProceedWithFacebookFriends);
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnBackPressed);

        _menu.ContinuePressed -= OnContinuePressed;
        _menu.BackPressed -= OnBackPressed;
        _menu.TodaysPressed -= OnTodaysPressed;
        _menu.FriendsTabPressed -= OnFriendsTabPressed;
        _menu.WorldTabPressed -= OnWorldTabPressed;

        UnityService<GameFlowService>.Instance.OnStoreRequested -= StoreResquested;
        UnityService<GameFlowService>.Instance.OnStoreEndRequested -= StoreEnded;

        if (_menu.Rankings != null)
        {
            _menu.Rankings.RemoveFriendDataObtainedListener(ShowFriendsLeaderboard);
            _menu.Rankings.RemoveWorldDataObtainedListener(ShowWorldLeaderboard);
        }

        CourseOfTheDayFirstAmongFacebookFriends.RemoveOnLeavingListener(ProceedWithFacebookFriends);
    }

    #endregion

    #region Button callbacks
    // Overrides

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.CourseOfTheDayResult;
    }

    protected override GameFlowSystem.TaskHandle Focus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Register(OnBackPressed);

        SetSentiveWidgetActive(true);

        // If the leaving listener already ran ProceedWithFacebookFriends, the flag is false and
        // this is skipped. Clearing it first keeps a second focus from repeating the work.
        if (_firstAmongFriendsPopupCalled)
        {
            _firstAmongFriendsPopupCalled = false;
            ProceedWithFacebookFriends();
        }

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

    private void SetSentiveWidgetActive(bool state)
    {
        NGUITools.SetActive(_menu.Rankings.gameObject, state);
    }

    // Menu buttons

    private void OnContinuePressed(object sender, EventArgs e)
    {
        // Ending the context before requesting the transition takes the player back to today's
        // challenge screen.
        UnityService<GameFlowService>.Instance.RequestEndCourseOfTheDayContext();
        UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        GameManager.Instance.SelectDefaultAvatar();
        UnityService<GameFlowService>.Instance.RequestEndCourseOfTheDayContext();
    }

    private void OnTodaysPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
    }

    private void OnFriendsTabPressed(object sender, EventArgs e)
    {
        // Both tabs call ToggleStandings, which reads the view the rankings widget currently shows
        // rather than the tab pressed.
        ToggleStandings();
    }

    private void OnWorldTabPressed(object sender, EventArgs e)
    {
        ToggleStandings();
    }

    protected override void Run(float deltaTime)
    {
        ShowConnected(GameManager.IsConnectedToSocial && DemonwareManager.Instance.IsFacebookConnected);
    }

    #endregion

    #region Leaderboard methods

    private void ShowFriendsLeaderboard(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        if (leaderboardEntries != null)
        {
            _facebookLeaderboardEntries = leaderboardEntries;
            _facebookPlayerEntry = playerEntry;

            // One entry is taken as the player: five entries give four friends. The result is
            // cached for the next visit's grand prize and for the popup.
            int friendNumber = _facebookLeaderboardEntries.Count - 1;
            GameManager.Instance.CachedNumberOfFriendsForYesterdayCourseOfTheDay = friendNumber;
            if (_menu.GrandPrizeLabel != null)
            {
                Reward reward = CourseOfTheDayManager.Instance.GetTotalCourseOfTheDayReward(friendNumber);
                _menu.GrandPrizeLabel.text = InventoryManager.Instance.GetHasCoinsDoubler() ? (reward.Coins * 2).ToString() : reward.Coins.ToString();
            }

            // Must run before the flag test below, because it may set the flag and open the popup.
            CheckFirstRankAmongFriends(_facebookLeaderboardEntries, _facebookPlayerEntry);

            if (!_firstAmongFriendsPopupCalled)
            {
                ProceedWithFacebookFriends();
            }
        }
    }

    /// <summary>
    /// The flag is cleared before the claim check. The slots are filled only if friend data has
    /// already been received.
    /// </summary>
    private void ProceedWithFacebookFriends()
    {
        _firstAmongFriendsPopupCalled = false;
        CheckClaims();

        if (_facebookLeaderboardEntries != null)
        {
            ShowFriendsLeaderboardEntries(_facebookLeaderboardEntries, _facebookPlayerEntry);
        }
    }

    private void ShowWorldLeaderboard(int playerRank, int nbRanks)
    {
        ShowWorldLeaderboardEntries();
    }

    private void CheckFirstRankAmongFriends(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        // Only rank 1 with a non-null entry qualifies; every other case still refreshes the saved
        // date below.
        if (playerEntry != null && playerEntry.Rank == 1)
        {
            if (leaderboardEntries != null)
            {
                // The friend count is handed to the popup before it is requested. Each qualifying
                // callback also sets the FirstRank pref, even when the popup is not shown; the
                // Competitor achievement advances by one only when the popup is requested.
                CourseOfTheDayFirstAmongFacebookFriends.NumberOfFriends = GameManager.Instance.CachedNumberOfFriendsForYesterdayCourseOfTheDay;
                PlayerPrefs.SetInt("FirstRank", 1);
                String stringDate = PlayerPrefs.GetString("LastFirstRankAmongFriends", null);
                if (string.IsNullOrEmpty(stringDate))
                {
                    AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.Competitor, 1);
                    SetFirstAmongFriendsDate();
                    _firstAmongFriendsPopupCalled = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstAmongFacebookFriends);
                }
                else
                {
                    DateTime now = DateTime.Now;
                    DateTime dateToCompare;
                    // A date that no longer parses, e.g. after the device's date format changed, reads as
                    // DateTime.MinValue, so it counts as passed.
                    DateTime.TryParse(stringDate, out dateToCompare);
                    // The popup opens only once the saved date has passed, and a new date is saved
                    // at the same moment, so it cannot reopen before then.
                    if (now >= dateToCompare)
                    {
                        AchievementManager.Instance.AdvanceAchievementGroup(AchievementGroupId.Competitor, 1);
                        SetFirstAmongFriendsDate();
                        _firstAmongFriendsPopupCalled = true;
                        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstAmongFacebookFriends);
                    }
                }
            }
        }
        else
        {
            SetFirstAmongFriendsDate();
        }
    }

    /// <summary>
    /// Saves the next eligible moment as noon of the following day, or Monday noon when today is
    /// Saturday. For example, Saturday 18:00 gives Monday 12:00 and Wednesday 09:00 gives Thursday
    /// 12:00. Save flushes it at once because both screens read this key.
    /// </summary>
    private void SetFirstAmongFriendsDate()
    {
        DateTime now = DateTime.Now;
        DateTime dateToSet = new DateTime(now.Year, now.Month, now.Day, 12, 0, 0);
        if (dateToSet.DayOfWeek == DayOfWeek.Saturday)
        {
            dateToSet = dateToSet.AddDays(2);
        }
        else
        {
            dateToSet = dateToSet.AddDays(1);
        }
        PlayerPrefs.SetString("LastFirstRankAmongFriends", dateToSet.ToString());

        PlayerPrefs.Save();
    }

    private void CheckClaims()
    {
        GameProgressManager.CourseOfTheDayPlayed lastPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
        if (lastPlayed != null)
        {
            DateTime previousCourseEnded = CourseOfTheDayManager.Instance.GetPreviousCourseOfTheDayEndDate();
            // Same conditions as the menu screen's prize check, but without the social-enabled
            // test, and it opens the prize popup instead of the result screen.
            if (lastPlayed.EndTicks <= previousCourseEnded.Ticks && lastPlayed.FirstContestant && !lastPlayed.PrizeClaimed)
            {
                UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseOfTheDay_FirstContestantPrize);
            }
        }
    }

    private void ShowFriendsLeaderboardEntries(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        // Both callers pass only a non-null list. An empty list resets the screen to the no-winner
        // state.
        if (leaderboardEntries.Count > 0)
        {
            FillEntries(leaderboardEntries, playerEntry);
        }
        else
        {
            FillEmptyEntries();
        }
    }

    private void ShowWorldLeaderboardEntries()
    {
    }

    /// <summary>
    /// All stars are cleared first. They are then filled from LastCourseOfTheDayStars only when the
    /// last course ended the day before, with Sunday counted as Monday. For example, a Tuesday end
    /// viewed on Wednesday gives 3−2=1, and a Saturday end viewed on Sunday gives 1−6=−5; both
    /// fill.
    /// </summary>
    private void FillStars()
    {
        if (_menu.WorldStarsRanking != null)
        {
            for (int i = 0; i < _menu.WorldStarsRanking.Length; i++)
            {
                _menu.WorldStarsRanking[i].IsFull = false;
            }

            GameProgressManager.CourseOfTheDayPlayed lastPlayed = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();
            if (lastPlayed != null)
            {
                // EndTicks is read as a DateTime tick count.
                DateTime previousDate = new DateTime(lastPlayed.EndTicks);
                DateTime now = DateTime.Now;
                DayOfWeek day = now.DayOfWeek;
                if (day == DayOfWeek.Sunday)
                {
                    day = DayOfWeek.Monday;
                }
                int diff = (int)day - (int)previousDate.DayOfWeek;
                if ((diff == 1 || diff == -5) && (now.Date - previousDate.Date).TotalDays < 7)
                {
                    int lastStars = GameProgressManager.Instance.LastCourseOfTheDayStars;
                    for (int i = 0; i < lastStars && i < _menu.WorldStarsRanking.Length; i++)
                    {
                        _menu.WorldStarsRanking[i].IsFull = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rows are marked as the player's by reference equality with playerEntry. Row 0 is filled only
    /// when a winner picture widget exists.
    /// </summary>
    private void FillEntries(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        // slot 0 -> winner, 1-2 -> challengers
        LeaderboardReadBuffer winnerEntry = leaderboardEntries[0];
        if (winnerEntry != null)
        {
            if (_menu.WinnerPicture != null)
            {
                Texture2D winnerProfilePic = DemonwareManager.Instance.GetFriendPicture(winnerEntry.FriendIndex);
                _menu.WinnerPicture.mainTexture = winnerProfilePic;

                _menu.FriendsRank[0].SetData(winnerEntry, (winnerEntry == playerEntry));
            }

            if (_menu.WinnerName != null)
            {
                _menu.WinnerName.text = winnerEntry.Nickname;
            }
        }

        // With a single entry, both challenger rows are hidden; with two, only the third row is
        // hidden.
        if (_menu.FriendsRank[1] != null && leaderboardEntries.Count > 1)
        {
            _menu.FriendsRank[1].SetData(leaderboardEntries[1], (leaderboardEntries[1] == playerEntry));
        }
        else
        {
            NGUITools.SetActive(_menu.FriendsRank[1].gameObject, false);
            NGUITools.SetActive(_menu.FriendsRank[2].gameObject, false);
        }

        if (_menu.FriendsRank[2] != null && leaderboardEntries.Count > 2)
        {
            _menu.FriendsRank[2].SetData(leaderboardEntries[2], (leaderboardEntries[2] == playerEntry));
        }
        else
        {
            NGUITools.SetActive(_menu.FriendsRank[2].gameObject, false);
        }
    }

    /// <summary>
    /// Shows the default picture and an " N/A " name and hides all three rank rows.
    /// </summary>
    private void FillEmptyEntries()
    {
        if (_menu.WinnerPicture != null)
        {
            _menu.WinnerPicture.mainTexture = _menu.DefaultWinnerPicture;
        }

        if (_menu.FriendsRank[0] != null)
        {
            NGUITools.SetActive(_menu.FriendsRank[0].gameObject, false);
        }

        if (_menu.WinnerName != null)
        {
            _menu.WinnerName.text = " N/A ";
        }

        if (_menu.FriendsRank[1] != null)
        {
            NGUITools.SetActive(_menu.FriendsRank[1].gameObject, false);
        }

        if (_menu.FriendsRank[2] != null)
        {
            NGUITools.SetActive(_menu.FriendsRank[2].gameObject, false);
        }
    }

    #region Render methods

    private void ShowConnected(bool state)
    {
        NGUITools.SetActive(_menu.ConnectedPart.gameObject, state);
        NGUITools.SetActive(_menu.NotConnectedPart.gameObject, !state);
    }

    /// <summary>
    /// Friends view shows only the friends standing, world view shows only the world standing, and
    /// any other view hides both.
    /// </summary>
    private void ToggleStandings()
    {
        switch (_menu.Rankings.GetCurrentRankingView())
        {
            case RankingUI.RankingPageView.FacebookFriendsScrollView:
                NGUITools.SetActive(_menu.FriendsStanding, true);
                NGUITools.SetActive(_menu.WorldCourseStanding, false);
                break;
            case RankingUI.RankingPageView.WorldRanking:
                NGUITools.SetActive(_menu.FriendsStanding, false);
                NGUITools.SetActive(_menu.WorldCourseStanding, true);
                break;
            default:
                NGUITools.SetActive(_menu.FriendsStanding, false);
                NGUITools.SetActive(_menu.WorldCourseStanding, false);
                break;
        }
    }

    #endregion

    #endregion
}
