/*
 * Drives the in-game pause popup as a context component. Enter binds to the shared PauseMenu
 * widget, sets which buttons are visible, fills the goal panel and saves inventory and goal
 * progress. Leave hides the popup and undoes every subscription and camera setting. Button
 * handlers close the popup, open the options popup, jump to the store, or switch to a confirmation
 * panel. That panel's Yes action depends on the _confirmationMode stored by whichever of Quit or
 * Restart opened it. The two static flags record whether the pause was left for the shop, and
 * every other handler resets them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameFlowSystem;

public class PauseMenuComponent : ContextComponent
{
    /// <summary>
    /// Selects what the shared Yes button does. NONE is the field's default value, and pressing Yes
    /// in that mode does nothing.
    /// </summary>
    enum ConfirmationMode
    {
        NONE,
        QUIT,
        RESTART
    }
	
    /// <summary>
    /// Cached in Enter from the UI manager, and every handler and Leave use this same instance, so
    /// Enter must run before any of them.
    /// </summary>
    PauseMenu _pauseMenu;

	/// <summary>
	/// Set by UpdateObjective. Zero means the all-goals-done marker is showing, so ShowConfirmation
	/// hides it and HideConfirmation brings it back around the confirmation panel.
	/// </summary>
	int _NumberOfGoalsToComplete;
	
    /// <summary>
    /// Written by OnQuitPressed or OnRestartPressed just before the confirmation panel opens, and
    /// read by OnConfirmYesPressed.
    /// </summary>
    ConfirmationMode _confirmationMode;
		
    public PauseMenuComponent() :
    base(new ActionTaskCount(aStack: 1, aQueue: 1), ContextRunScope.eRunWhenActive)
    {
        // Nothing to do.
    }

    /// <summary>
    /// Set to true only by OnShopPressed, and every other button handler resets both to false. They
    /// are static, so their values outlive this component instance.
    /// </summary>
    public static bool PauseGoToShop = false;
    public static bool PauseToOtherMenu = false;
	
    /// <summary>
    /// Listeners are added here and removed one for one in Leave. A handler added in one place but
    /// not removed in the other would keep firing after the menu closes, or fire twice on the next
    /// pause.
    /// </summary>
    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        CameraManager.Instance.OnPopup(true);
		
		// init popup
		_pauseMenu = GameManager.Instance.UIManager.PauseMenu;
		
		// register listeners
		_pauseMenu.ResumePressed += OnResumePressed;
		_pauseMenu.RestartPressed += OnRestartPressed;
		_pauseMenu.OptionsPressed += OnOptionsPressed;
		_pauseMenu.QuitPressed += OnQuitPressed;
		_pauseMenu.ConfirmYesPressed += OnConfirmYesPressed;
		_pauseMenu.ConfirmNoPressed += OnConfirmNoPressed;
		_pauseMenu.ShopPressed += OnShopPressed;
		
        // Initialize status
        var courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        // Course of the Day never offers Restart. Other modes show it only when the selected
        // avatar can pay the per-course energy cost, or on a tutorial level, which ProceedRestart
        // does not charge.
        if (GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            // hide button Restart
            if (_pauseMenu.BtnRestart != null)
                _pauseMenu.BtnRestart.gameObject.SetActive(false);
        }
        else
        {
            // see if player has enough energy
            if (_pauseMenu.BtnRestart != null)
            {
                GameManager gameManager = GameManager.Instance;
                CharacterData avatar = gameManager.SelectedAvatar;
                int cost = gameManager.EnergySystem.GetCostPerCourse();
                bool hasEnoughEnergy = SkillSetManager.Instance.HasEnoughEnergy(avatar.ReferenceName, cost);
                    
				_pauseMenu.BtnRestart.gameObject.SetActive(hasEnoughEnergy || courseData.IsTutoritalteVel());
            }
        }
		
		// state
		if (_pauseMenu.OptionsButton != null)
		{
			// Tutorial levels hide the options button; other levels show it.
			NGUITools.SetActive(_pauseMenu.OptionsButton, !courseData.IsTutoritalteVel());
		}
				
        CameraManager.Instance.HideHammer();
		
		// update objective panel
		NGUITools.SetActive(_pauseMenu.ConfirmPopup.gameObject, false);
		_pauseMenu.PopupObjective.SetActive(true);
		UpdateObjective();
		
        // Log
        InventoryManager.Instance.WriteToFile();
		// Goal progress is saved on every pause, right after the inventory is written, and both
		// happen before the menu is activated.
		SecondaryGoalManager.Instance.SaveProgression();
        
        // Activate
        NGUITools.SetActive(_pauseMenu.gameObject, true);

        // Register additional listeners
        AndroidBack.Instance.Register(OnBackPressed);

        // Reconfigure HookUICam
        MonoBehaviour camHook = HookManager.Instance.GetHook("HookUICam");
        // Multi-touch on the UI camera is off while the menu is open and is turned back on in
        // Leave. A missing hook or UICamera component is skipped without error.
        if (camHook != null)
        {
            UICamera camUI = camHook.GetComponent<UICamera>();
            if (camUI != null)
            {
                camUI.allowMultiTouch = false;
            }
        }
		
        return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Besides undoing Enter, this clears GameplayUI.RequestPause so the Course of the Day
    /// countdown resumes. It also turns widget input back on, which ProceedQuit or ProceedRestart
    /// may have turned off.
    /// </summary>
    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        // Deactivate
        NGUITools.SetActive(_pauseMenu.gameObject, false);

        // Unregister listeners
		_pauseMenu.ResumePressed -= OnResumePressed;
		_pauseMenu.RestartPressed -= OnRestartPressed;
		_pauseMenu.OptionsPressed -= OnOptionsPressed;
		_pauseMenu.QuitPressed -= OnQuitPressed;
		_pauseMenu.ConfirmYesPressed -= OnConfirmYesPressed;
		_pauseMenu.ConfirmNoPressed -= OnConfirmNoPressed;
		_pauseMenu.ShopPressed -= OnShopPressed;

        // Unregister additional listeners
        AndroidBack.Instance.Unregister(OnBackPressed);

        // Resume our CourseOfTheDay countdown
        GameplayUI.RequestPause = false;
        
        // Reconfigure HookUICam
        MonoBehaviour camHook = HookManager.Instance.GetHook("HookUICam");
        if (camHook != null)
        {
            UICamera camUI = camHook.GetComponent<UICamera>();
            if (camUI != null)
            {
                camUI.allowMultiTouch = true;
            }
        }
        GameManager.Instance.WidgetsAcceptInputs = true;

        return Domain.DoneTaskHandle;
    }

    void OnResumePressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = false;
        PauseGoToShop = false;
        ClosePauseMenu();
    }

    /// <summary>
    /// On a tutorial level the restart happens at once, with no confirmation and no energy cost.
    /// Otherwise this only opens the confirmation panel, and ProceedRestart runs after Yes.
    /// </summary>
    void OnRestartPressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = false;
        PauseGoToShop = false;
        var courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (courseData.IsTutoritalteVel())
        {
            CheckLevelUp();

            ClosePauseMenu();
            
            GameManager.Instance.CourseInProgress = true;

            // The Main group refresh is requested only after the popup end has been requested and
            // CourseInProgress is set.
            UnityService<GameFlowService>.Instance.RequestRefreshTransition(GameContextSystem.ContextGroupUid.Main);
        }
        else
        {
            // Request switching to confirmation panel
            _confirmationMode = ConfirmationMode.RESTART;

            string title = Localization.Get("UI_PauseMenu_RestartText_Title");
            string description = Localization.Get("UI_PauseMenu_RestartText_Description");
            _pauseMenu.ConfirmPopup.SetPopupData(title, description);
            
            // Show confirmation
            ShowConfirmation();
        }
    }

    void OnOptionsPressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = false;
        PauseGoToShop = false;
        // Notify menu controller
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.PauseMenuOptions);
    }

    /// <summary>
    /// The Android back key opens the quit confirmation when it is hidden and acts as No when it is
    /// showing, so back presses alone never quit directly.
    /// </summary>
    void OnBackPressed(object sender, EventArgs e)
    {
        if (_pauseMenu.ConfirmPopup.gameObject.activeSelf == false)
            OnQuitPressed(sender, e);
        else
            OnConfirmNoPressed(sender, e);
    }

    /// <summary>
    /// Builds the confirmation text by mode. Outside Course of the Day, a tutorial level gets a
    /// null description, and any other level gets the standard quit text, but only when
    /// LblConfirmText exists; otherwise the description stays empty.
    /// </summary>
    void OnQuitPressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = false;
        PauseGoToShop = false;
        // Request switching to confirmation panel
        _confirmationMode = ConfirmationMode.QUIT;

        string title = Localization.Get("UI_PauseMenu_QuitText_Title");
        string desc = string.Empty;
        if (GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            // Check if this is the first time we did COTD. If not, explain the player that next time he will need to use his drink
            bool isPayingRetry = GameProgressManager.Instance.GetCourseOfTheDayPlayedCount() > 1;
            // A played count of 2 or more takes this branch and formats the text with the retry
            // item's hard-currency price; if that catalog item is missing, the description stays
            // empty. A count of 1 uses the first-play text instead.
            if (isPayingRetry)
            {
                StoreItem retryItem = CatalogManager.Instance.GetInGameMoneyItem("courseOfTheDay.retry");
                if (retryItem != null)
                {
                    string format = Localization.Get("UI_PauseMenu_COTDPayingQuitText");
                    desc = string.Format(format, retryItem.HardCurrencyPrice);
                }
            }
            else
            {
                desc = Localization.Get("UI_PauseMenu_COTDQuitText");
            }
        }
        else
        {
            // set confirm text
            var courseData = CourseGeneratorManager.Instance.CurrentCourseData;
            if (_pauseMenu.LblConfirmText != null)
            {
                if (courseData.IsTutoritalteVel())
                    desc = null;
                else
                    desc = Localization.Get("UI_PauseMenu_QuitText_Description");
            }
        }
        _pauseMenu.ConfirmPopup.SetPopupData(title, desc);

        // Show confirmation
        ShowConfirmation();
    }

    /// <summary>
    /// Dispatches on the mode saved when the panel opened.
    /// </summary>
    void OnConfirmYesPressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = false;
        PauseGoToShop = false;
        switch (this._confirmationMode)
        {
            case ConfirmationMode.QUIT:
                ProceedQuit();
                break;
            case ConfirmationMode.RESTART:
                ProceedRestart();
                break;
        }
    }

    /// <summary>
    /// Turns off input and removes pending timed callbacks before closing the popup, so nothing
    /// scheduled during play runs during the transition. Course of the Day clears CurrentCourseData
    /// and returns to its own menu; a try of a created course returns to the course menu. Other
    /// modes go to the main menu when CheckIfPlayed(1, 1, 1) is false, and to episode select
    /// otherwise.
    /// </summary>
    void ProceedQuit()
    {
        // Disable inputs
        GameManager.Instance.WidgetsAcceptInputs = false;
        CameraManager.Instance.HideHammer();
        GameManager.Instance.TimedCallbackService.RemoveAllTimedCallback();
        
        CheckLevelUp();

        ClosePauseMenu();
        if (GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            CourseGeneratorManager.Instance.CurrentCourseData = null;
            UnityService<GameFlowService>.Instance.RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay);
        }
        else if (GameManager.Instance.CurrentMode == GameManager.GameMode.CourseEditorTry)
            CourseMenuComponent.EndTry();
		else
		{
            if (!GameProgressManager.Instance.CheckIfPlayed(1, 1, 1))
    			UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
            else
    			UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.EpisodeSelectMenu);
		}
    }

    /// <summary>
    /// Uses the same shutdown order as ProceedQuit, then charges the selected avatar
    /// GetCostPerCourse energy unless the course is a tutorial. This matches the check Enter used
    /// to decide whether Restart was shown; for example, a cost of 5 becomes AdjustEnergyFor(name,
    /// -5).
    /// </summary>
    void ProceedRestart()
    {
        // Disable inputs
        GameManager.Instance.WidgetsAcceptInputs = false;
        CameraManager.Instance.HideHammer();
        GameManager.Instance.TimedCallbackService.RemoveAllTimedCallback();
        
        CheckLevelUp();

        ClosePauseMenu();
        
        // decrease energy point
        var courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (!courseData.IsTutoritalteVel())
        {
            SkillSetManager.Instance.AdjustEnergyFor(
                GameManager.Instance.SelectedAvatar.ReferenceName,
                -GameManager.Instance.EnergySystem.GetCostPerCourse());
        }
        
        GameManager.Instance.CourseInProgress = true;

        UnityService<GameFlowService>.Instance.RequestRefreshTransition(GameContextSystem.ContextGroupUid.Main);
    }

    /// <summary>
    /// Swaps the goal panel for the confirmation panel. It hides the all-goals-done marker only in
    /// the zero-goals case, because that is the only case where UpdateObjective shows it.
    /// </summary>
    void ShowConfirmation()
    {
		if (_NumberOfGoalsToComplete == 0 && _pauseMenu.AllGoalsDone != null) 
			NGUITools.SetActive(_pauseMenu.AllGoalsDone, false);
		
		_pauseMenu.PopupObjective.SetActive(false);
        NGUITools.SetActive(_pauseMenu.ConfirmPopup.gameObject, true);

        GameManager.Instance.WidgetsAcceptInputs = true;
    }

    void OnConfirmNoPressed(object sender, EventArgs e)
    {
        HideConfirmation();
    }

    /// <summary>
    /// Exact reverse of ShowConfirmation. _confirmationMode is left as it was, and the next Quit or
    /// Restart overwrites it.
    /// </summary>
    void HideConfirmation()
    {
        NGUITools.SetActive(_pauseMenu.ConfirmPopup.gameObject, false);

        _pauseMenu.PopupObjective.SetActive(true);
        if (_NumberOfGoalsToComplete == 0 && _pauseMenu.AllGoalsDone != null)
            NGUITools.SetActive(_pauseMenu.AllGoalsDone, true);
		
        GameManager.Instance.WidgetsAcceptInputs = true;
    }

    /// <summary>
    /// Sets both flags, ends the popup context, then issues the store transition from a timed
    /// callback 0.01 seconds later. This way the end request and the store request are made on
    /// separate calls instead of back to back.
    /// </summary>
    void OnShopPressed(object sender, EventArgs e)
    {
        PauseToOtherMenu = true;
        PauseGoToShop = true;
		
        // return to previous context
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);

        GameManager.Instance.TimedCallbackService.AddNewTimedCallback(TransitionToShop, 0.01f, false, false);
    }

    /// <summary>
    /// Runs once from the timed callback and turns widget input back on after the store request.
    /// </summary>
    void TransitionToShop()
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store);

        GameManager.Instance.WidgetsAcceptInputs = true;
    }
	
    /// <summary>
    /// Shared exit for resume, tutorial restart, quit and restart. It releases the camera popup
    /// state set in Enter, then asks the flow service to end the Popup context group.
    /// </summary>
    void ClosePauseMenu()
    {
        CameraManager.Instance.OnPopup(false);
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

	/// <summary>
	/// Fills up to two goal rows from GetGoalsToComplete, in list order. With no goals, both rows
	/// are hidden and the all-goals-done marker is shown. On a tutorial course, or when no course
	/// data is found for the current mode, both rows are hidden and nothing else is filled.
	/// </summary>
	void UpdateObjective()
	{
		List<GoalBase> goalsToComplete = GameManager.Instance.GetGoalsToComplete();
		_NumberOfGoalsToComplete = goalsToComplete.Count;
		
		if (goalsToComplete.Count > 0)
		{
			var courseData = CourseDataHelper.GetCourseDataByCurrentMode();
			bool isTutorial = (courseData == null || courseData.IsTutoritalteVel());
			
			if (_pauseMenu.AllGoalsDone != null) 
				NGUITools.SetActive(_pauseMenu.AllGoalsDone, false);
			
			if (isTutorial)
			{
				if (_pauseMenu.GroupGoal1 != null) 
					_pauseMenu.GroupGoal1.SetActive(false);
				if (_pauseMenu.GroupGoal2 != null) 
					_pauseMenu.GroupGoal2.SetActive(false);
				return;
			}
			
			if (goalsToComplete.Count >= 1)
			{
				if (_pauseMenu.GroupGoal1 != null) 
					_pauseMenu.GroupGoal1.SetActive(true);
				
				if (_pauseMenu.LblGoal1 != null)
					_pauseMenu.LblGoal1.text = goalsToComplete[0].Description;
					
				if (_pauseMenu.LblProgress1 != null && _pauseMenu.Checkbox1 != null)
				{
					// A finished goal shows its checkbox instead of a percentage. An unfinished
					// BooleanList goal shows neither, although its label text is still set below.
					if (goalsToComplete[0].IsProgressDone())
					{
						_pauseMenu.LblProgress1.enabled = false;
						_pauseMenu.Checkbox1.enabled = true;
					}
					else
					{
						if (goalsToComplete[0].GetGoalType() != GoalBase.GoalType.BooleanList)
						{
							_pauseMenu.LblProgress1.enabled = true;
						}
						else
						{
							_pauseMenu.LblProgress1.enabled = false;
						}
						_pauseMenu.Checkbox1.enabled = false;
						float progression = goalsToComplete[0].GetProgression();
						// Progression is truncated to a whole percent. For example, 0.456 gives 45
						// and "45%", while anything below 0.01 gives 0 and an empty label.
						int prog = (int)(progression * 100f);
						if (prog > 0)
						{
							_pauseMenu.LblProgress1.text = prog + "%";
						}
						else
						{
                            _pauseMenu.LblProgress1.text = string.Empty;
                        }
					}
				}
			}
			else
			{
				if (_pauseMenu.GroupGoal2 != null) 
					NGUITools.SetActive(_pauseMenu.GroupGoal2, false);
			}
			
			// The second row follows the first row's rules for the goal at index 1.
			if (goalsToComplete.Count >= 2)
			{
				if (_pauseMenu.GroupGoal2 != null) 
					_pauseMenu.GroupGoal2.SetActive(true);
				
				if (_pauseMenu.LblGoal2 != null)
					_pauseMenu.LblGoal2.text = goalsToComplete[1].Description;
					
				if (_pauseMenu.LblProgress2 != null && _pauseMenu.Checkbox2 != null)
				{
					if (goalsToComplete[1].IsProgressDone())
					{
						_pauseMenu.LblProgress2.enabled = false;
						_pauseMenu.Checkbox2.enabled = true;
					}
					else
					{
						if (goalsToComplete[1].GetGoalType() != GoalBase.GoalType.BooleanList)
						{
							_pauseMenu.LblProgress2.enabled = true;
						}
						else
						{
							_pauseMenu.LblProgress2.enabled = false;
						}
						_pauseMenu.Checkbox2.enabled = false;
						
						float progression = goalsToComplete[1].GetProgression();
						int prog = (int)(progression * 100f);
						if (prog > 0)
						{
							_pauseMenu.LblProgress2.text = prog + "%";
						}
						else
						{
                            _pauseMenu.LblProgress2.text = string.Empty;
                        }
					}
				}
			}
			else
			{
				if (_pauseMenu.GroupGoal2 != null) 
					NGUITools.SetActive(_pauseMenu.GroupGoal2, false);
			}
		}
		else
		{
			if (_pauseMenu.GroupGoal1 != null) 
				NGUITools.SetActive(_pauseMenu.GroupGoal1, false);
			
			if (_pauseMenu.GroupGoal2 != null) 
				NGUITools.SetActive(_pauseMenu.GroupGoal2, false);
			
			if (_pauseMenu.AllGoalsDone != null) 
				NGUITools.SetActive(_pauseMenu.AllGoalsDone, true);
		}
	}
	
	void CheckLevelUp()
	{
        List<GoalBase> goalsDone = GameManager.Instance.GetCompletedGoals();
        if (goalsDone.Count > 0)
        { 
			goalsDone.Clear();
        }
	}
}
