/*
 * Shows the out-of-time screen when a course ends unfinished and routes the player to retry or
 * leave. SetVisible(true) notifies GameManager, logs the finish to analytics, stops sound effects
 * and plays the lose music. It also rotates the survival tip and schedules the continue button
 * three seconds later, while SetVisible(false) lifts the pause. OnRetry and OnQuit both hide the
 * screen first, then request a game-flow transition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EliminatedScreenMenu : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key holding the 1-based index of the next survival tip to show.
    /// </summary>
    private const string kTipIndex = "Survival_Tip_Index";

    public GameObject IgnoreBtn;
    public GameObject ContinueBtn;
    public GameObject CourseOfTheDayOutOfTime;
    public UILabel TipOfTheDay;

    private float _timer = 0f;
    private bool _isVisible = false;
    private int _numSurvivalTips = 0;

    private GameManager _gm;

    void Awake()
    {
        if(CourseOfTheDayOutOfTime != null)
        {
            CourseOfTheDayOutOfTime.SetActive(false);
        }

        _gm = GameManager.Instance;
    }

    /// <summary>
    /// called every frame to keep the energy drink button hidden while this screen is shown
    /// </summary>
    void Update()
    {
        if(this.gameObject.activeSelf && _gm.ConsumableUI.EnergyDrinkButton != null)
        {
            _gm.ConsumableUI.EnergyDrinkButton.SetActive(false);
        }
    }


	public void SetVisible(bool isVisible)
	{
        _isVisible = isVisible;

		if (isVisible)
		{
            CameraManager.Instance.HideHammer();
            gameObject.SetActive(true);
			_gm.OnEliminated();

            // ShowQuitButton checks _isVisible when it fires, so hiding the screen within the
            // three seconds keeps the button hidden.
            _gm.TimedCallbackService.AddNewTimedCallback(ShowQuitButton, 3f, false);

            // logging event
            CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
            string levelTag = courseData.ToString();

            // Course data whose string form equals this literal is logged as a course-of-the-day
            // finish keyed by weekday, and every other course is logged under its tag.
            if(levelTag == "S0E0C0")
            {
                AnalyticManager.Instance.SendCotdFinishedEvent(System.DateTime.Now.DayOfWeek, "out_of_time");
            }
            else 
            {
                AnalyticManager.Instance.SendLevelFinishedEvent(levelTag, "out_of_time");
            }
            

            List<AudioObject> playingSfxAudioObjects = AudioController.GetPlayingAudioObjectsInCategory("SFX", false);
            
            foreach(AudioObject audioObjSfx in playingSfxAudioObjects)
            {
                audioObjSfx.Stop();
            }

            AudioController.PlayMusic("MU_Lose");

            if (IgnoreBtn != null)
            {
                NGUITools.SetActive(IgnoreBtn, false);
            }

            if (TipOfTheDay != null)
            {
                // Shows the stored tip, then saves the next index, wrapping from the tip count
                // back to 1. With 5 tips, index 3 becomes 4 and index 5 becomes 1. The localized
                // tip count must be a positive integer string for Convert.ToInt32 and the modulo.
                int tipIdx = PlayerPrefs.GetInt(kTipIndex, 1);
                TipOfTheDay.text = Localization.Get("Survival_Tip_" + tipIdx);

                _numSurvivalTips = System.Convert.ToInt32(Localization.Get("UI_Number_Of_Survival_Tips"));
                tipIdx = ((tipIdx) % _numSurvivalTips) + 1;
                PlayerPrefs.SetInt(kTipIndex, tipIdx);  
            }

            // The continue button starts hidden and appears only through the timed callback above.
            ContinueBtn.SetActive(false);
        }
		else
		{
            CheckLevelUp();
            gameObject.SetActive(false);
			TimeScaleManager.Instance.SetPause(false);
		}

        // Sent on both showing and hiding, with the current collected ring count.
        AnalyticManager.Instance.SendCurrencyChangedEvent(null, "coins_collected", RingsManager.Instance.GetCollectedRingsCount());
    }

    public void ShowCourseOfTheDayOutOfTime()
    {
        if (CourseOfTheDayOutOfTime != null)
        {
            CourseOfTheDayOutOfTime.SetActive(true);
        }
    }

    private void ShowQuitButton()
    {
        if(_isVisible && ContinueBtn != null)
        {
            ContinueBtn.SetActive(true);
        }
    }


    public void OnRetry()
    {
        SetVisible(false);

        _gm.CourseInProgress = true;

        UnityService<GameFlowService>.Instance.RequestRefreshTransition(GameContextSystem.ContextGroupUid.Main);
    }

    public void OnQuit()
    {
        SetVisible(false);

        // Leaving course of the day clears the current course data before returning to its menu;
        // a try of a created course returns to the course menu.
        // Other modes go to the main menu until CheckIfPlayed(1, 1, 1) is true, and to episode
        // select after that.
        if (_gm.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            CourseGeneratorManager.Instance.CurrentCourseData = null;
            UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
        }
        else if (_gm.CurrentMode == GameManager.GameMode.CourseEditorTry)
        {
            CourseMenuComponent.EndTry();
        }
        else
        {
            bool gameProgress = GameProgressManager.Instance.CheckIfPlayed(1, 1, 1);
            if (!gameProgress)
            {
                UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
            }
            else
            {
              UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.EpisodeSelectMenu);
            }  
        }
    }

    public void OnIgnore()
    {
        
    }

    void CheckLevelUp()
    {
        List<GoalBase> newlyAchievedGoals = _gm.GetCompletedGoals();
        if (newlyAchievedGoals.Count > 0)
        {
            newlyAchievedGoals.Clear();
        }
    }
}
