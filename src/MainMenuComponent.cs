/*
 * Drives the main menu screen. It routes the menu's buttons to game-flow transitions, and on each
 * active frame it decides whether the daily or weekend challenge results alert should appear. Run
 * calls IsResultPending, which reads the day the alert was last shown from PlayerPrefs and asks
 * CheckIfResultsAreIn. A positive answer sets _isThereCourseOfTheDayResult, and a later frame
 * raises the ResultsAreIn popup once the daily reward panel is hidden. CheckIfResultsAreIn also
 * lights the exclamation mark and reads _now, so it sees the time captured by the latest Run.
 */
using static GameContextSystem;
using GameFlowSystem;
using System;
using UnityEngine;

public class MainMenuComponent : BaseMenuComponent<MainMenu>
{
    /// <summary>
    /// Set by IsResultPending and consumed by Run; while it is true, Run stops re-checking and only
    /// waits for the moment to raise the results popup.
    /// </summary>
    bool _isThereCourseOfTheDayResult;
    /// <summary>
    /// Sampled at the start of every Run; IsResultPending and CheckIfResultsAreIn compare against
    /// it, so a call from a button handler uses the time of the last frame.
    /// </summary>
    System.DateTime _now;

    /// <summary>
    /// Runs only while the context is active, so the per-frame results polling stops when the menu
    /// is not active.
    /// </summary>
    public MainMenuComponent() :  base(new ContextComponent.ActionTaskCount(0, 0, 2, 1, 1, 1),  ContextRunScope.eRunWhenActive) {}

    /// <summary>
    /// Uid 0 runs the base menu setup; uid 1 clears an exclamation mark left from a previous visit,
    /// so Run must light it again; any other uid throws.
    /// </summary>
    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0: return base.Enter(aActionTaskUid);
            case 1:
                if (_menu.CourseOfTheDayExclamationMark != null && _menu.CourseOfTheDayExclamationMark.gameObject.activeSelf)
                    _menu.CourseOfTheDayExclamationMark.gameObject.SetActive(false);
                return Domain.DoneTaskHandle;
            default: throw new InvalidOperationException("Invalid action task uid");
        }
    }

    protected override TaskHandle Focus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Register(OnQuitPressed);

        if(_menu.LblCourseOfTheDay != null)
        {
            // A challenge whose end date falls on a Monday is titled as the weekend challenge; any
            // other end weekday gets the course-of-the-day title.
            if(CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate().DayOfWeek == DayOfWeek.Monday)
            {
                _menu.LblCourseOfTheDay.text = Localization.Get("UI_WeekendChallenge_Title").ToUpper();
            }
            else
            {
                _menu.LblCourseOfTheDay.text = Localization.Get("UI_CourseOfTheDay_Title").ToUpper();
            }
        }

        _menu.RefreshFacebook();
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Unfocus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnQuitPressed);
        return Domain.DoneTaskHandle;
    }

    protected override void Run(float aDeltaTime)
    {
        _now = System.DateTime.Now;

        if (_isThereCourseOfTheDayResult)
        {
            // With no daily reward panel the pending result is dropped without a popup; otherwise
            // the alert waits until that panel is inactive.
            if (_menu.DailyReward != null)
            {
                if (!_menu.DailyReward.gameObject.activeSelf)
                {
                    if (_menu.CourseOfTheDayExclamationMark != null && !_menu.CourseOfTheDayExclamationMark.gameObject.activeSelf)
                        _menu.CourseOfTheDayExclamationMark.gameObject.SetActive(true);

                    // Stores the show time as current-culture DateTime text, which IsResultPending
                    // parses back, so the alert is not raised again until a later calendar day.
                    PlayerPrefs.SetString("ShownResultInToday", _now.ToString());
                    _isThereCourseOfTheDayResult = false;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.ResultsAreIn);
                }
            }
            else
            {
                _isThereCourseOfTheDayResult = false;
            }
        }
        else
        {
            // With nothing pending, the mark is hidden every frame, and IsResultPending may switch
            // it back on through CheckIfResultsAreIn within the same frame.
            if (_menu.CourseOfTheDayExclamationMark != null && _menu.CourseOfTheDayExclamationMark.gameObject.activeSelf)
                _menu.CourseOfTheDayExclamationMark.gameObject.SetActive(false);

            IsResultPending();
        }
    }

    protected override void BindButtons()
    {
        AndroidBack.Instance.Register(OnQuitPressed);
        _menu.PlayPressed += OnPlayPressed;
        _menu.CompetePressed += OnCompetePressed;
        _menu.CourseCreatorPressed += OnCourseCreatorPressed;
        _menu.OptionsPressed += OnOptionsPressed;
        _menu.InformationPressed += OnInformationPressed;
        _menu.StorePressed += OnStorePressed;
        _menu.CourseOfTheDayPressed += OnCourseOfTheDayPressed;

        // FromLegal is a one-shot static flag: it is cleared before the Information popup is
        // reopened, so later binds do not reopen it.
        if (LegalMenuComponent.FromLegal)
        {
            LegalMenuComponent.FromLegal = false;
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.InformationMenu);
        }
    }

    protected override void UnbindButtons()
    {
        AndroidBack.Instance.Unregister(OnQuitPressed);
        _menu.PlayPressed -= OnPlayPressed;
        _menu.CompetePressed -= OnCompetePressed;
        _menu.CourseCreatorPressed -= OnCourseCreatorPressed;
        _menu.OptionsPressed -= OnOptionsPressed;
        _menu.InformationPressed -= OnInformationPressed;
        _menu.StorePressed -= OnStorePressed;
        _menu.CourseOfTheDayPressed -= OnCourseOfTheDayPressed;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.MainMenu;
    }

    private void OnPlayPressed(object sender, EventArgs e)
    {
        GameManager gameManager = GameManager.Instance;
        gameManager.CourseInProgress = true;

        // Players who have not played course 1,1,1 go straight into that course as SurferPirateBoy
        // with costume 1; everyone else goes to episode selection. CourseInProgress is set true
        // either way.
        if (!GameProgressManager.Instance.CheckIfPlayed(1, 1, 1))
        {
            UserPreferencesManager.Instance.SelectedAvatar = "SurferPirateBoy";
            UserPreferencesManager.Instance.SelectedCostume = 1;
            gameManager.SelectDefaultAvatar();
            gameManager.CurrentMode = GameManager.GameMode.Gameplay;
            CoursesManager.Instance.LoadCourse(1, 1, 1);
            UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.Gameplay);
        }
        else
            UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.EpisodeSelectMenu);
    }

    private void OnCompetePressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CompeteMenu);
    }

    private void OnCourseCreatorPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CourseCreatorMenu);
    }

    private void OnOptionsPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.OptionsMenu);
    }

    private void OnInformationPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.InformationMenu);
    }

    private void OnStorePressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store);
    }

    private void OnCourseOfTheDayPressed(object sender, EventArgs e)
    {
        // Opens the results screen when results are in, otherwise the challenge screen itself.
        if (CheckIfResultsAreIn())
            UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDayResult);
        else
            UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
    }

    /// <summary>
    /// Nothing stored yet copies the results check into the flag. Otherwise the flag is refreshed
    /// only when the stored day is earlier than today, compared by year, then month, then day. For
    /// example, a stored day 5 and a current day 6 of the same month re-arm the check, while a
    /// value from earlier today leaves the flag untouched.
    /// </summary>
    void IsResultPending()
    {
        string s = PlayerPrefs.GetString("ShownResultInToday", string.Empty);
        bool resultsAreIn = CheckIfResultsAreIn();

        if (string.IsNullOrEmpty(s))
        {
            _isThereCourseOfTheDayResult = resultsAreIn;
        }
        else
        {
            System.DateTime result;
            // A value that no longer parses, e.g. after the device's date format changed, counts
            // as empty.
            if (!System.DateTime.TryParse(s, out result))
            {
                _isThereCourseOfTheDayResult = resultsAreIn;
                return;
            }

            if (_now.Year > result.Year)
            {
                _isThereCourseOfTheDayResult = resultsAreIn;
            }
            else if (_now.Year == result.Year && _now.Month > result.Month)
            {
                _isThereCourseOfTheDayResult = resultsAreIn;
            }
            else if (_now.Year == result.Year && _now.Month == result.Month && _now.Day > result.Day)
            {
                _isThereCourseOfTheDayResult = resultsAreIn;
            }
        }
    }

    /// <summary>
    /// Reads SawResultToday. An empty value means the results were not seen, and a value from today
    /// means they were.
    /// </summary>
    bool IsAlreadySawResults()
    {
        string s = PlayerPrefs.GetString("SawResultToday", string.Empty);

        if (string.IsNullOrEmpty(s))
        {
            return false;
        }
        else
        {
            System.DateTime dateNow = System.DateTime.Now;
            System.DateTime result = System.DateTime.Parse(s);

            //IF A NEW DAY IS COMING
            if (dateNow.Year > result.Year || (dateNow.Year == result.Year && dateNow.Month > result.Month) || (dateNow.Year == result.Year && dateNow.Month == result.Month && dateNow.Day > result.Day))
            {
                //IF TODAY IS SATURDAY
                if (dateNow.DayOfWeek == System.DayOfWeek.Saturday)
                {
                    dateNow.AddDays(1);
                }

                //DIFFERENCE BETWEEN DATES
                System.DayOfWeek dayNow = dateNow.DayOfWeek;
                System.DayOfWeek dayOfLastResult = result.DayOfWeek;
                // Weekday numbers run from Sunday 0 to Saturday 6. A difference of 1 (e.g. Tuesday
                // 2 after Monday 1) or -5 (e.g. Monday 1 after Saturday 6) counts as not seen, and
                // any other difference counts as seen. For example, Thursday 4 after Monday 1
                // gives 3.
                int daysDifference = (int)dayNow - (int)dayOfLastResult;

                if (daysDifference == -5 || daysDifference == 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Results count as in only when all of these hold: a social connection exists, Facebook status
    /// is ready, a last challenge exists and was played, and the results were not seen. The current
    /// weekday must also equal the challenge end weekday, at hour 12 or later. For example, an end
    /// on Sunday checked at Sunday 13:00 gives true, but Sunday 11:00 or Monday gives false. A true
    /// result also shows the exclamation mark.
    /// </summary>
    bool CheckIfResultsAreIn()
    {
        if (GameManager.IsConnectedToSocial && DemonwareManager.Instance.IsFacebookStatusReady)
        {
            GameProgressManager.CourseOfTheDayPlayed courseOfTheDayInfo = GameProgressManager.Instance.GetLastCourseOfTheDayPlayed();

            if (courseOfTheDayInfo == null)
            {
                return false;
            }

            bool isCotdPlayed = GameProgressManager.Instance.CheckIfLastCourseOfTheDayIsPlayed(courseOfTheDayInfo.EndTicks);
            bool isAlreadySawResults = IsAlreadySawResults();

            if (isCotdPlayed && !isAlreadySawResults)
            {
                // EndTicks is converted directly into a DateTime, and only its weekday is used
                // below.
                System.DateTime endDateCOTD = new System.DateTime(courseOfTheDayInfo.EndTicks);

                //IF THE TIME LIMIT IS THE SAME AS THE CURRENT DAY AND WE ARE IN OR AFTER NOON WE SHOW THE POPUP
                System.DayOfWeek dayNow = _now.DayOfWeek;
                System.DayOfWeek dayOfCotdEnd = endDateCOTD.DayOfWeek;
                int daysDifference = (int)dayNow - (int)dayOfCotdEnd;

                if (daysDifference == 0 && _now.Hour >= 12)
                {
                    if (_menu.CourseOfTheDayExclamationMark != null)
                        _menu.CourseOfTheDayExclamationMark.gameObject.SetActive(true);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// On the main menu, Android back opens the quit confirmation popup instead of leaving
    /// directly.
    /// </summary>
    private void OnQuitPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.QuitGame);
    }
}
