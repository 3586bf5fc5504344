/*
 * Runs ordered tutorial step sequences, one sequence per group, keeping track of which steps are
 * running and which are done, and writing the done set to storage. A group starts with
 * StartGroupTutorial, which starts its first step. Each step either finishes at once and calls
 * NextTutorialStep, or waits for a popup close, a timer callback or a forced button click, which
 * then calls NextTutorialStep. NextTutorialStep marks the running step completed and starts the
 * one after it. Steps read their texts, delays and target names from the per-step TutorialData
 * entry made active by SetActiveTutorialData. Highlights move one button onto the TutorialGUI
 * layer and narrow the camera event masks to that layer, then restore everything when the button
 * is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using TH20;
using TH20.Social;

public class TutorialManager
{   
    /// <summary>
    /// Per-step parameters, looked up by step and group hash. StringData1 and StringData2 are
    /// localization keys for the title and description. StringData3 is the TutorialItem key of the
    /// button to highlight. FloatData is either the delay for a timer step or a number inserted
    /// into a popup description. BoolData places the banner at the top and selects popup variation
    /// 1.
    /// </summary>
    public class TutorialData
    {
        /// <summary>
        /// Title key. It is passed to Localization.Get for popups and banners, and an empty value
        /// suppresses the banner.
        /// </summary>
        public string StringData1;
        /// <summary>
        /// Description key. An empty value makes GetTutorialPopupDescription return an empty string
        /// and suppresses the banner.
        /// </summary>
        public string StringData2;
        /// <summary>
        /// Key into _database for the highlight target. When it is null, a positive FloatData is
        /// formatted into the description instead.
        /// </summary>
        public string StringData3;
        /// <summary>
        /// A zero value makes StartTutorialTimer fail, so the timer step is skipped.
        /// </summary>
        public float FloatData;
        public bool BoolData;

        public TutorialData(string sData1 = null, string sData2 = null, string sData3 = null, float fData = 0, bool bData = false)
        {
            StringData1 = sData1;
            StringData2 = sData2;
            StringData3 = sData3;
            FloatData = fData;
            BoolData = bData;
        }
    }

    /// <summary>
    /// The numeric values are used both as indexes into _groupArray and as the high 16 bits of
    /// saved hashes, so the order must match _groupArray. Reordering the values would also change
    /// the meaning of hashes that are already saved.
    /// </summary>
    public enum TutorialGroupIDs
    {
        GroupTutoritalteVel,
        GroupIntro,
        GroupCharacterSelect,
        GroupEpisodeSelect_CharacterChange,
        GroupEpisodeSelect_NextLevelAndSkill, 
        GroupConsumable,
        GroupLevelUp,
        GroupCourseOfTheDay,
        GroupRefillEnergy,
        GroupAvatarIsExhausted,
    }
    
    /// <summary>
    /// The numeric values form the low 16 bits of saved hashes. The names become analytics event
    /// names and PlayerPrefs keys through ToString, so renaming or reordering a value changes
    /// stored data and reported events.
    /// </summary>
    public enum TutorialIDs
    {
        Run, 
        Jump, 
        Slide, 
        TallyScreenPart1,
        TallyScreenPart2,
        GhostPlayer, 
        SpeedBoost, 
        ShowGroupConsumable, 
        BlockInputs,
        HideNextButtons, 
        SelectPirateBoy, 
        GiveUpTo5HardCurrency, 
        UnblockInputs, 
        ShowPopup1, 
        ShowPopup2, 
        ShowPopup3, 
        ShowPopup4, 
        ShowHighlight1, 
        ShowHighlight2, 
        ShowHighlight3, 
        ShowHighlight4, 
        StartTimer1,
        StartTimer2,
        StartTimer3,
        StartTimer4,
        SkipToLabel1, 
        GotoLabel1, 
        Balls,
        CustomFlowChange,
        ChangeControlScheme,
        CompleteGroup,
    }

    /// <summary>
    /// Private so that the lazily created Instance is the only object. It loads the completed hash
    /// list, then prunes it, then builds the step data.
    /// </summary>
    private TutorialManager()
    {
        _tutorialReadWrite = new TutorialReadWrite();
        _completed = _tutorialReadWrite.LoadFromFile();
        _inProgress = new List<int>();
        _clickEventDelegate = new EventDelegate(StopForceClickAndHighlight);

        // LayerMask.NameToLayer returns -1 when the layer is not defined. In that case 1 << -1 in
        // C# evaluates to 1 << 31.
        _tutorialGUILayer = LayerMask.NameToLayer("TutorialGUI");

        // A group that was left half done restarts from its first step, because its partial
        // completions are dropped here. GroupTutoritalteVel is checked through the current course
        // data in IsCompleted, so when CurrentCourseData is null its steps are also removed.
        foreach(TutorialGroupIDs _groupId in System.Enum.GetValues(typeof(TutorialGroupIDs)))
        {
            if(!IsCompleted(TutorialIDs.CompleteGroup, _groupId))
            {
                //if a group is not fully completed we remove the partial completion of each state part of it
                for (int i = 0; i < _groupArray[(int)_groupId].Length; ++i)
                {
                    if(_completed.Contains(GetTutorialHash(_groupArray[(int)_groupId][i],_groupId)))
                        _completed.Remove(GetTutorialHash(_groupArray[(int)_groupId][i],_groupId));
                }
            }
        }

        // This reads GameManager.Instance.EnergySystem, so GameManager must be ready before
        // TutorialManager.Instance is first used.
        GroupInitialisation();
    }

    /// <summary>
    /// Set when a GroupTutoritalteVel step stops, and cleared by SaveTutorials.
    /// </summary>
    public bool NeedToSave
    {
        get 
        {
            return _needToSave; 
        }
    }

    /// <summary>
    /// Set by popup and highlight steps. Cleared when a forced click ends or a non-level group
    /// completes.
    /// </summary>
    public bool LockHardwareBack
    {
        get
        {
            return _lockHardwareBack;
        }
    }

    /// <summary>
    /// Reports the flag only. Several methods change it without touching the camera mask, so it is
    /// not a reliable view of the mask.
    /// </summary>
    public bool InputBlock
    {
        get
        {
            return _inputBlock;
        }
    }
    
    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each step and group pair may appear only once.
    /// Steps with no entry here, such as BlockInputs, leave the previously active data and group in
    /// place.
    /// </summary>
    void GroupInitialisation()
    {
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupIntro), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupIntro), new TutorialData("Tutorial_ES1_Popup_Title01", "Tutorial_ES1_Popup_Desc01"));
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupEpisodeSelect_CharacterChange), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupEpisodeSelect_CharacterChange), new TutorialData("Tutorial_Build_Team_Title01", "Tutorial_Build_Team_Desc01"));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight1, TutorialGroupIDs.GroupEpisodeSelect_CharacterChange), new TutorialData("Tutorial_ES1_Banner_Title01", "Tutorial_ES1_Banner_Desc01", "CharSelectButton"));
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupCharacterSelect), new TutorialData(null, null, null, 0.1f));
        // FloatData 5 with no StringData3 means GetTutorialPopupDescription formats 5 into this
        // popup's description. BoolData selects popup variation 1.
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupCharacterSelect), new TutorialData("Tutorial_CS1_Popup_Title01", "Tutorial_CS1_Popup_Desc01", null, 5.0f, true));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight1, TutorialGroupIDs.GroupCharacterSelect), new TutorialData("Tutorial_CS1_Banner_Title01", "Tutorial_CS1_Banner_Desc01", "NextCharButton", 0f, true));
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer2, TutorialGroupIDs.GroupCharacterSelect), new TutorialData(null, null, null, 0.4f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight3, TutorialGroupIDs.GroupCharacterSelect), new TutorialData("Tutorial_CS1_Banner_Title02", "Tutorial_CS1_Banner_Desc02", "BuyCharButton", 0f, true));
        // Integer division, so any remainder is dropped. For example, an initial energy of 10 and
        // a cost of 3 give 3. The result is stored as FloatData and printed into the ShowPopup2
        // description, and a cost of 0 would throw.
        int hardCurrencyAmount = GameManager.Instance.EnergySystem.GetInitialEnergy() / GameManager.Instance.EnergySystem.GetCostPerCourse(); 
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup2, TutorialGroupIDs.GroupCharacterSelect), new TutorialData("Tutorial_CS1_Popup_Title02", "Tutorial_CS1_Popup_Desc02", null, hardCurrencyAmount));
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer3, TutorialGroupIDs.GroupCharacterSelect), new TutorialData(null, null, null, 0.2f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight4, TutorialGroupIDs.GroupCharacterSelect), new TutorialData("Tutorial_CS1_Banner_Title03", "Tutorial_CS1_Banner_Desc03", "SelectCharButton", 0f, true));
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupEpisodeSelect_NextLevelAndSkill), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupEpisodeSelect_NextLevelAndSkill), new TutorialData("Tutorial_ES1_Popup_Title01", "Tutorial_ES1_Popup_Desc01"));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup2, TutorialGroupIDs.GroupEpisodeSelect_NextLevelAndSkill), new TutorialData("Tutorial_ES2_Popup_Title01", "Tutorial_ES2_Popup_Desc01"));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight1, TutorialGroupIDs.GroupEpisodeSelect_NextLevelAndSkill), new TutorialData("Tutorial_ES2_Banner_Title01", "Tutorial_ES2_Banner_Desc01", "Level2SelectButton", 0f, true));
        
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupLevelUp), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupLevelUp), new TutorialData("Tutorial_LV1_Popup_Title01", "Tutorial_LV1_Popup_Desc01"));
        
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupCourseOfTheDay), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupCourseOfTheDay), new TutorialData("Tutorial_CD1_Popup_Title01", "Tutorial_CD1_Popup_Desc01"));
        
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupRefillEnergy), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowHighlight1, TutorialGroupIDs.GroupRefillEnergy), new TutorialData("Tutorial_Refill_Energy_Title01", "Tutorial_Refill_Energy_Desc01", "refill_energy"));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupRefillEnergy), new TutorialData("Tutorial_Refill_Energy_Title02", "Tutorial_Refill_Energy_Desc02"));
        
        _stateData.Add(GetTutorialHash(TutorialIDs.StartTimer1, TutorialGroupIDs.GroupAvatarIsExhausted), new TutorialData(null, null, null, 0.1f));
        _stateData.Add(GetTutorialHash(TutorialIDs.ShowPopup1, TutorialGroupIDs.GroupAvatarIsExhausted), new TutorialData("Tutorial_Avatar_Exhausted_Title01", "Tutorial_Avatar_Exhausted_Desc01"));
    }

    /// <summary>
    /// Created on first access. The constructor loads saved data and reads GameManager at that
    /// moment.
    /// </summary>
    public static TutorialManager Instance
    {
        get 
        {    
            if(_instance == null)
            {
                _instance = new TutorialManager();
            }
            return _instance;
        }
    }

    #region UI Related Functions

    /// <summary>
    /// The hand supplies UIRootCamera, whose UICamera mask is changed by BlockAllInputs and the
    /// forced click methods. It must therefore be registered before any of those run.
    /// </summary>
    public void RegisterHand(TutorialHand hand)
    {
        _tutorialHand = hand;
    }

    public void RegisterBanner(TutorialBanner banner)
    {
        _tutorialBanner = banner;
    }

    /// <summary>
    /// Both banner groups are hidden first, so at most one is ever visible. Nothing is shown unless
    /// a banner is registered and both keys are non-empty.
    /// </summary>
    public void ShowBanner(string titleText, string descText, bool Top = false)
    {
        HideBanner();
        if (_tutorialBanner != null && !string.IsNullOrEmpty(titleText) && !string.IsNullOrEmpty(descText))
        {
            if (Top)
            {
                _tutorialBanner.GroupVisibilityTop.SetActive(true);
                _tutorialBanner.TitleTop.text = CheckStringToReplaceIn(Localization.Get(titleText));
                _tutorialBanner.DescriptionTop.text = CheckStringToReplaceIn(Localization.Get(descText));
            }
            else
            {
                _tutorialBanner.GroupVisibility.SetActive(true);
                _tutorialBanner.Title.text = CheckStringToReplaceIn(Localization.Get(titleText));
                _tutorialBanner.Description.text = CheckStringToReplaceIn(Localization.Get(descText));
            }
        }
    }

    public void HideBanner()
    {
        if (_tutorialBanner != null)
        {
            _tutorialBanner.GroupVisibility.SetActive(false);
            _tutorialBanner.GroupVisibilityTop.SetActive(false);
        }
    }

    /// <summary>
    /// Acts only when the flag changes. Blocking saves the current event mask and lets the UI
    /// camera receive events only from the TutorialGUI layer. Unblocking restores the saved mask.
    /// _previousCameraEventMask is shared with ForceClickAndHighlight, so whichever runs last
    /// decides what gets restored.
    /// </summary>
    public void BlockAllInputs(bool block)
    {
        if(_inputBlock != block)
        {
            _inputBlock = block;
            UICamera uiCam = _tutorialHand.UIRootCamera.GetComponent<UICamera>();
            if(block)
            {
                _previousCameraEventMask = uiCam.eventReceiverMask.value;
                uiCam.eventReceiverMask.value = 1 << _tutorialGUILayer;
            }
            else
            {
                uiCam.eventReceiverMask.value = _previousCameraEventMask;
            }
        }
    }

    /// <summary>
    /// Makes one button the only clickable thing. Its layer is moved to TutorialGUI, and the root
    /// camera, plus the custom camera if one is given, receives events only from that layer. The
    /// hand is placed on the button, and the click delegate that ends the step is subscribed. Each
    /// original value is saved so that StopForceClickAndHighlight can undo the change.
    /// _activeTutorialData must be set, because the banner reads it.
    /// </summary>
    public void ForceClickAndHighlight(UIButton button, UICamera customCam = null)
    {
        _currentForcedButton = button;

        //we still have to make sure that inputs are unblocked
        //if not, the second popup tutorial wont work in character select
        _inputBlock = false;

        if (customCam != null)
        {
            _previousCustomCameraEventMask = customCam.eventReceiverMask.value;
            customCam.eventReceiverMask.value = 1 << _tutorialGUILayer;

            Camera unityCam = customCam.gameObject.GetComponent<Camera>();
            if(unityCam)
            {
                _previousCustomCamera2EventMask = unityCam.cullingMask;
                // The TutorialGUI layer is added to the custom camera's culling mask so the moved
                // button is still drawn. For example, with the layer at 8, a mask of 1 becomes
                // 257.
                unityCam.cullingMask = _previousCustomCamera2EventMask | 1 << _tutorialGUILayer;
            }
        }

        UICamera cameraOne = _tutorialHand.UIRootCamera.GetComponent<UICamera>();
        _previousForcedButtonLayer = _currentForcedButton.gameObject.layer;
        _currentForcedButton.gameObject.layer = _tutorialGUILayer;
        _previousCameraEventMask = cameraOne.eventReceiverMask.value;
        cameraOne.eventReceiverMask.value = 1 << _tutorialGUILayer;
        _tutorialHand.gameObject.SetActive(true);
        
        _tutorialHand.SetPosition(_currentForcedButton);
        _currentForcedButton.onClick.Add(_clickEventDelegate);
        _lockHardwareBack = true;
        _customCam = customCam;
        ShowBanner(_activeTutorialData.StringData1, _activeTutorialData.StringData2, _activeTutorialData.BoolData);
    }

    /// <summary>
    /// Runs through _clickEventDelegate when the forced button is clicked. The layer and masks are
    /// restored before NextTutorialStep, because the next step may start another highlight and
    /// overwrite the saved fields. The input flag is set without changing the mask.
    /// </summary>
    public void StopForceClickAndHighlight()
    {
        _inputBlock = true;
        _currentForcedButton.onClick.Remove(_clickEventDelegate);
        _tutorialHand.gameObject.SetActive(false);
        UICamera cameraOne = _tutorialHand.UIRootCamera.GetComponent<UICamera>();

        _currentForcedButton.gameObject.layer = _previousForcedButtonLayer;
        cameraOne.eventReceiverMask.value = _previousCameraEventMask;

        if (_customCam != null)
        {
            _customCam.eventReceiverMask.value = _previousCustomCameraEventMask;
            Camera unityCam = _customCam.gameObject.GetComponent<Camera>();
            if (unityCam)
            {
                unityCam.cullingMask = _previousCustomCamera2EventMask;
            }
        }
        
        _currentForcedButton = null;
        HideBanner();
        _lockHardwareBack = false;
        // Advances the group recorded by the last SetActiveTutorialData call, not a group passed
        // in.
        NextTutorialStep(_currentDataGroup);
    }

    /// <summary>
    /// Returns false when no target key is set, when the item is not registered, or when the item
    /// has no UIButton. StartTutorial then skips the step.
    /// </summary>
    public bool ForceHighlight()
    {
        if (_activeTutorialData == null || string.IsNullOrEmpty(_activeTutorialData.StringData3))
            return false;

        TutorialItem hlButton = GetItem(_activeTutorialData.StringData3);

        if (hlButton == null)
        {
            Logger.Log("TUTORIAL ERROR("+ _currentDataGroup.ToString()+"): Highlight with name : " + _activeTutorialData.StringData3 + " Not found");
            return false;
        }

        UIButton button = hlButton.gameObject.GetComponent<UIButton>();

        if (button == null)
        {
            Logger.Log("TUTORIAL ERROR(" + _currentDataGroup.ToString() + ") Highlight with name : " + _activeTutorialData.StringData3 + " Had no UIButton Component");
            return false;
        }

        // These targets sit in a scrolling view. The UICamera on the item registered as
        // ScrollCamera also has its mask narrowed, so clicks through that camera reach only the
        // highlighted button.
        UICamera customCam = null;
        if (_activeTutorialData.StringData3.Equals("Level2SelectButton") ||
            _activeTutorialData.StringData3.Equals("CharSelectButton") ||
            _activeTutorialData.StringData3.Equals("refill_energy"))
        {
            hlButton = GetItem("ScrollCamera");
            if (hlButton != null)
            {
                customCam = hlButton.gameObject.GetComponent<UICamera>();
            }
        }

        ForceClickAndHighlight(button, customCam);
        return true;
    }

    /// <summary>
    /// Blocks input, then schedules StopTutorialTimer after FloatData. The step advances only when
    /// that callback fires. A missing entry or a zero delay returns false, and the step is skipped.
    /// </summary>
    bool StartTutorialTimer()
    {
        if (_activeTutorialData == null || _activeTutorialData.FloatData == 0.0f)
            return false;

        BlockAllInputs(true);
        GameManager.Instance.TimedCallbackService.AddNewTimedCallback(StopTutorialTimer, _activeTutorialData.FloatData);

        return true;
    }

    /// <summary>
    /// Unblocks input and advances _currentDataGroup. If another group's data became active in the
    /// meantime, that other group is the one advanced.
    /// </summary>
    void StopTutorialTimer()
    {
        BlockAllInputs(false);
        NextTutorialStep(_currentDataGroup);
    }

    /// <summary>
    /// A later registration under the same key replaces the earlier one. Empty keys are ignored.
    /// </summary>
    public void RegisterItem(string Key, TutorialItem go)
    {
        if (string.IsNullOrEmpty(Key))
            return;

        if(_database.ContainsKey(Key))
        {
            _database[Key] = go;
        }
        else
        {
            _database.Add(Key, go);
        }
    }

    /// <summary>
    /// Returns null for an empty or unregistered key.
    /// </summary>
    public TutorialItem GetItem(string itemKey)
    {
        if (!string.IsNullOrEmpty(itemKey) && _database.ContainsKey(itemKey))
            return _database[itemKey];

        return null;
    }
    #endregion

    #region  Tutorials Related Functions

    /// <summary>
    /// Packs the step into the low 16 bits and the group above them. For example, ShowPopup1 (13)
    /// in GroupCharacterSelect (2) gives 13 | 2&lt;&lt;16 = 131085. Both enums must stay below
    /// 65536 values.
    /// </summary>
    int GetTutorialHash(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup)
    {
        return (((int)tutorialID) | (((int)tutorialGroup) << 16));
    }

    /// <summary>
    /// Reverses GetTutorialHash. For example, 131085 &gt;&gt; 16 = 2 and 131085 &amp; 0xFFFF = 13.
    /// </summary>
    void GetTutorialFromHash(int hash, out TutorialIDs outTutorialId, out TutorialGroupIDs outTutorialGroup)
    {
        outTutorialGroup = (TutorialGroupIDs)(hash >> 16);
        outTutorialId = (TutorialIDs)(hash & 0xFFFF);
    }

    /// <summary>
    /// Unknown pairs leave both the active data and the group unchanged.
    /// </summary>
    void SetActiveTutorialData(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup)
    {
        if (_stateData.ContainsKey(GetTutorialHash(tutorialID, tutorialGroup)))
        {
            _activeTutorialData = _stateData[GetTutorialHash(tutorialID, tutorialGroup)];
            _currentDataGroup = tutorialGroup;
        }
    }

    /// <summary>
    /// GroupTutoritalteVel never reads _completed. Balls is always reported not done. Every other
    /// step there counts as done whenever the current course is not a tutorial level, and as not
    /// done when no course data exists. CompleteGroup is true only when every step of the group's
    /// sequence is in _completed.
    /// </summary>
    public bool IsCompleted(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup = TutorialGroupIDs.GroupTutoritalteVel)
    {
        if (tutorialGroup == TutorialGroupIDs.GroupTutoritalteVel)
        {
            if (tutorialID == TutorialIDs.Balls)
                return false;

            CourseData data = CourseGeneratorManager.Instance.CurrentCourseData;
            return (data == null) ? false : !data.IsTutoritalteVel();
        }
        else if (tutorialID == TutorialIDs.CompleteGroup)
        {
            for (int i = 0; i < _groupArray[(int)tutorialGroup].Length; ++i)
            {
                if (!_completed.Contains(GetTutorialHash(_groupArray[(int)tutorialGroup][i], tutorialGroup)))
                {
                    return false;
                }
            }
            return true;
        }
        return _completed.Contains(GetTutorialHash(tutorialID, tutorialGroup));
    }

    /// <summary>
    /// Clears completion and progress in memory only. Nothing is written here, so the change
    /// persists only when the list is next saved.
    /// </summary>
    public void ResetSingleGroup(TutorialGroupIDs tutorialGroup)
    {
        if (tutorialGroup != TutorialGroupIDs.GroupTutoritalteVel)
        {
            for (int i = 0; i < _groupArray[(int)tutorialGroup].Length; ++i)
            {
                int Hash = GetTutorialHash(_groupArray[(int)tutorialGroup][i], tutorialGroup);
                if (_completed.Contains(Hash))
                    _completed.Remove(Hash);
                if(_inProgress.Contains(Hash))
                    _inProgress.Remove(Hash);
            }
        }
        else
        {
            // GroupTutoritalteVel has no saved hashes to clear. Instead, each listed name is
            // written as a PlayerPrefs key with the value 0.
            TutorialIDs[] legacyArray = {
                                            TutorialIDs.Run, TutorialIDs.Jump, TutorialIDs.Slide, 
                                            TutorialIDs.TallyScreenPart1, TutorialIDs.TallyScreenPart2,
                                            TutorialIDs.GhostPlayer, TutorialIDs.SpeedBoost, 
                                            TutorialIDs.ChangeControlScheme, TutorialIDs.Balls
                                        };
            for (int i = 0; i < legacyArray.Length; i++)
            {
                PlayerPrefs.SetInt(legacyArray[i].ToString(), 0);
            }
        }
    }

    /// <summary>
    /// For CompleteGroup, this is true if any single step of the group is running.
    /// </summary>
    public bool IsInProgress(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup = TutorialGroupIDs.GroupTutoritalteVel)
    {
        if (tutorialID == TutorialIDs.CompleteGroup)
        {
            for (int i = 0; i < _groupArray[(int)tutorialGroup].Length; ++i)
            {
                if (_inProgress.Contains((GetTutorialHash(_groupArray[(int)tutorialGroup][i], tutorialGroup))))
                {
                    return true;
                }
            }
            return false;
        }
        return _inProgress.Contains(GetTutorialHash(tutorialID, tutorialGroup));

    }

    /// <summary>
    /// The localized title is formatted with the player's current hard currency total as {0}.
    /// </summary>
    public string GetTutorialPopupTitle()
    {
        if (_activeTutorialData == null || string.IsNullOrEmpty(_activeTutorialData.StringData1))
            return string.Empty;

        int amount = InventoryManager.Instance.GetTotalHardCurrency();

        return string.Format(Localization.Get(_activeTutorialData.StringData1), amount);
    }

    public string GetTutorialPopupDescription()
    {
        string returnString = string.Empty;
        

        if (_activeTutorialData == null || string.IsNullOrEmpty(_activeTutorialData.StringData2))
            return string.Empty;
        
        // Only popups with no highlight target and a positive FloatData get a number. The float is
        // truncated, so 5.0f prints as 5.
        if (_activeTutorialData.StringData3 == null && _activeTutorialData.FloatData > 0)
        {   
            returnString = string.Format(Localization.Get(_activeTutorialData.StringData2), (int)_activeTutorialData.FloatData);
        }
        else
        {
            returnString = Localization.Get(_activeTutorialData.StringData2);
        }
        
        return CheckStringToReplaceIn(returnString);
    }

    /// <summary>
    /// Expects _activeTutorialData to be set, because it is not checked for null here.
    /// </summary>
    public int GetTutorialPopupVariation()
    {
        return _activeTutorialData.BoolData ? 1 : 0;
    }

    /// <summary>
    /// Called when a popup is closed. It advances the group of the last active data.
    /// </summary>
    public void CloseTutorialPopup()
    {
        NextTutorialStep(_currentDataGroup);
    }

    /// <summary>
    /// Replaces the saved set and writes it at once. The inline expression equals GetTutorialHash,
    /// with i as the group index. _inProgress is left untouched.
    /// </summary>
    public void SetAllTutorial(bool isDone)
    {
        _completed.Clear();

        if (isDone)
        {
            for (int i = 0; i < _groupArray.Length; ++i)
            {
                for (int j = 0; j < _groupArray[i].Length; ++j)
                {
                    _completed.Add((int)_groupArray[i][j] | i << 16);
                }
            }
        }
        _tutorialReadWrite.WriteToFile(_completed);
    }

    /// <summary>
    /// Finds the first running step in sequence order, stops it (which marks it completed), and
    /// starts the step after it. After the last step nothing more starts. If no step is running,
    /// nothing happens. Because progress is keyed by step and group, a step ID can appear only once
    /// per sequence; a second occurrence would already count as done.
    /// </summary>
    public void NextTutorialStep(TutorialGroupIDs tutorialGroup)
    {
        for (int i = 0; i < _groupArray[(int)tutorialGroup].Length; ++i)
        {
            if (_inProgress.Contains(GetTutorialHash(_groupArray[(int)tutorialGroup][i], tutorialGroup)))
            {
                StopTutorial(_groupArray[(int)tutorialGroup][i], tutorialGroup);
                if (i < _groupArray[(int)tutorialGroup].Length - 1)
                {
                    StartTutorial(_groupArray[(int)tutorialGroup][i + 1], tutorialGroup);
                }
                break;
            }
        }
    }

    /// <summary>
    /// When exclusive, the call does nothing while any other non-level group has a running step. A
    /// group that is already complete or running is not restarted.
    /// </summary>
    public void StartGroupTutorial(TutorialGroupIDs tutorialGroup, bool exclusive = true)
    {
        if (exclusive)
        {
            foreach (TutorialGroupIDs id in System.Enum.GetValues(typeof(TutorialGroupIDs)))
            {
                if (id != TutorialGroupIDs.GroupTutoritalteVel && id != tutorialGroup && IsInProgress(TutorialIDs.CompleteGroup, id))
                    return;
            }
        }

        if (!IsCompleted(TutorialIDs.CompleteGroup, tutorialGroup) && !IsInProgress(TutorialIDs.CompleteGroup, tutorialGroup))
        {
            _inputBlock = true; // We can block Input here without the regular stop (to make user able to click before first tutorial step)
            // Steps that finish immediately call NextTutorialStep from inside this call. A group
            // can therefore run through several steps before this line returns.
            StartTutorial(_groupArray[(int)tutorialGroup][0], tutorialGroup);

            if(tutorialGroup != TutorialGroupIDs.GroupTutoritalteVel)
                AnalyticManager.Instance.SendTutorialEvent(tutorialGroup.ToString(), true);
        }
    }

    /// <summary>
    /// Marks the step running and makes its data active, then performs its action. Steps that
    /// already ran, or are running, are ignored.
    /// </summary>
    public void StartTutorial(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup = TutorialGroupIDs.GroupTutoritalteVel)
    {
        if (!IsCompleted(tutorialID, tutorialGroup) && !IsInProgress(tutorialID, tutorialGroup))
        {   
            bool Success = false;
            _inProgress.Add(GetTutorialHash(tutorialID, tutorialGroup));
            SetActiveTutorialData(tutorialID, tutorialGroup);

            switch (tutorialID)
            {
                case TutorialIDs.Run:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId.Run);
                    break;
                case TutorialIDs.Jump:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId.Jump);
                    break;
                case TutorialIDs.Slide:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId.Slide);
                    break;
                case TutorialIDs.Balls:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowGamePlayTutorial(GamePlayTutorialUI.GameplayTutorialId.AirControl);
                    break;
                case TutorialIDs.ChangeControlScheme:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowChangeControlScheme();
                    break;
                case TutorialIDs.TallyScreenPart1:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowTallyScreenPart1();
                    break;
                case TutorialIDs.TallyScreenPart2:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowTallyScreenPart2();
                    break;
                case TutorialIDs.GhostPlayer:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowGhostPlayerTutorial();
                    break;
                case TutorialIDs.SpeedBoost:
                    Success = GameManager.Instance.UIManager.TutorialUI.ShowSpeedBoostTutorial();
                    break;
                case TutorialIDs.ShowGroupConsumable:
                    Success = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.TutorialConsumable);
                    break;
                // Inputs stay blocked. GiveHardCurrency advances to the next step synchronously.
                case TutorialIDs.GiveUpTo5HardCurrency:
                    Success = true;
                    BlockAllInputs(true);
                    GiveHardCurrency();
                    break;
                // Only the second call passes done, so the group advances exactly one step.
                case TutorialIDs.HideNextButtons:
                    Success = true;
                    SetNextButtonVisible("BuyCharButton", false, false);
                    SetNextButtonVisible("SelectCharButton", false, true);
                    break;
                case TutorialIDs.BlockInputs:
                    Success = true;
                    SetBlockedInputs(true);
                    break;
                case TutorialIDs.SelectPirateBoy:
                    Success = true;
                    SelectPirateBoy();
                    break;
                case TutorialIDs.UnblockInputs:
                    Success = true;
                    SetBlockedInputs(false);
                    break;
                case TutorialIDs.ShowPopup1:
                    Success = true;
                    _lockHardwareBack = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.TutorialPopup);
                    break;
                case TutorialIDs.ShowPopup2:
                    Success = true;
                    _lockHardwareBack = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.TutorialPopup);
                    break;
                case TutorialIDs.ShowPopup3:
                    Success = true;
                    _lockHardwareBack = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.TutorialPopup);
                    break;
                case TutorialIDs.ShowPopup4:
                    Success = true;
                    _lockHardwareBack = true;
                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.TutorialPopup);
                    break;
                case TutorialIDs.ShowHighlight1:
                    Success = ForceHighlight();
                    break;
                case TutorialIDs.ShowHighlight2:
                    Success = ForceHighlight();
                    break;
                case TutorialIDs.ShowHighlight3:
                    Success = ForceHighlight();
                    break;
                case TutorialIDs.ShowHighlight4:
                    Success = ForceHighlight();
                    break;
                case TutorialIDs.StartTimer1:
                    Success = StartTutorialTimer();
                    break;
                case TutorialIDs.StartTimer2:
                    Success = StartTutorialTimer();
                    break;
                case TutorialIDs.StartTimer3:
                    Success = StartTutorialTimer();
                    break;
                case TutorialIDs.StartTimer4:
                    Success = StartTutorialTimer();
                    break;
                case TutorialIDs.SkipToLabel1:
                    Success = true;
                    SkipToLabel();
                    break;
                // Reached directly or through SkipToLabel. It completes itself at once, and the
                // sequence continues at the step after it.
                case TutorialIDs.GotoLabel1:
                    Success = true;
                    //simple redirection
                    NextGroupStep(tutorialGroup);
                    break;
                // The main menu transition happens only when GroupCharacterSelect is already
                // complete. The group then advances, and since this is the last step of
                // GroupAvatarIsExhausted, that group ends.
                case TutorialIDs.CustomFlowChange:
                    Success = true;
                    if (IsCompleted(TutorialIDs.CompleteGroup, TutorialGroupIDs.GroupCharacterSelect))
                    {
                        UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CharacterSelectMenu);
                    }
                    NextGroupStep(tutorialGroup);
                    break;
                // Success stays false, so the step is skipped below.
                default:
                    Logger.Log("TutorialManager: StartTutorial: no start action implemented for this tutorial: " + tutorialID.ToString());
                    break;
            }

            
            // A failed step is skipped. The first running step of the group is located, the failed
            // step's hash is removed from _inProgress without being added to _completed, and the
            // step after the located one is started. If that next step is already done or running,
            // the chain stops.
            if (!Success)
            {
                for (int i = 0; i < _groupArray[(int)tutorialGroup].Length; ++i)
                {
                    if (_inProgress.Contains(GetTutorialHash(_groupArray[(int)tutorialGroup][i], tutorialGroup)))
                    {
                        _inProgress.Remove(GetTutorialHash(tutorialID, tutorialGroup));
                        if (i < _groupArray[(int)tutorialGroup].Length - 1)
                        {
                            StartTutorial(_groupArray[(int)tutorialGroup][i + 1], tutorialGroup);
                        }
                        break;
                    }
                }
            }
            else if(tutorialGroup == TutorialGroupIDs.GroupTutoritalteVel)
            {
                AnalyticManager.Instance.SendTutorialEvent(tutorialID.ToString(), true);
            }
        }
    }

    /// <summary>
    /// Only a running, not-yet-completed step can be stopped. For level steps, "completed" follows
    /// the course data, so stopping works while a tutorial course is loaded.
    /// </summary>
    public void StopTutorial(TutorialIDs tutorialID, TutorialGroupIDs tutorialGroup = TutorialGroupIDs.GroupTutoritalteVel)
    {
        if (!IsCompleted(tutorialID, tutorialGroup) && IsInProgress(tutorialID, tutorialGroup))
        {
            _inProgress.Remove(GetTutorialHash(tutorialID, tutorialGroup));
            _completed.Add(GetTutorialHash(tutorialID, tutorialGroup));

            // save only if the tutorial is not the tutorial level (would cause lags)
            if (tutorialGroup != TutorialGroupIDs.GroupTutoritalteVel)
            {
                _tutorialReadWrite.WriteToFile(_completed);
            }
            else
            {
                _needToSave = true;
            }

            // Gameplay overlays are hidden here. Finishing GhostPlayer starts the ghost.
            switch (tutorialID)
            {
                case TutorialIDs.Run:
                case TutorialIDs.Jump:
                case TutorialIDs.Slide:
                case TutorialIDs.Balls:
                case TutorialIDs.ChangeControlScheme:
                    GameManager.Instance.UIManager.TutorialUI.HideGamePlayTutorial();
                    break;
                case TutorialIDs.GhostPlayer:
                    GameManager.Instance.Ghost.StartGhost();
                    break;
                default:
                    break;
            }

            if (tutorialGroup == TutorialGroupIDs.GroupTutoritalteVel)
            {
                AnalyticManager.Instance.SendTutorialEvent(tutorialID.ToString(), false);
            }
            else if (IsCompleted(TutorialIDs.CompleteGroup, tutorialGroup))
            {
                _inputBlock = false;
                _lockHardwareBack = false;
                AnalyticManager.Instance.SendTutorialEvent(tutorialGroup.ToString(), false);
            }
        }
    }

    /// <summary>
    /// Walks backwards because StopTutorial removes entries from _inProgress during the loop. Going
    /// from the end keeps the indexes of unvisited entries valid.
    /// </summary>
    public void CompleteCurrentLevelTutorial()
    {
        TutorialGroupIDs currentTutoGroup;
        TutorialIDs currentTutoID;

        for (int i = _inProgress.Count - 1; i >= 0; --i)
        {
            GetTutorialFromHash(_inProgress[i], out currentTutoID, out currentTutoGroup);
            // This stops all the running tutorials of the tutorial level
            if (currentTutoGroup == TutorialGroupIDs.GroupTutoritalteVel)
            {
                StopTutorial(currentTutoID, currentTutoGroup);
            }
        }
    }
    #endregion

    /// <summary>
    /// Writes only when a level step has stopped since the last save. The flag is cleared first,
    /// and GameManager is told to wait before saving again.
    /// </summary>
    public void SaveTutorials()
    {
        if (_needToSave)
        {
            _needToSave = false;
            GameManager.Instance.IncreaseFrameToWaitUntilSaveAgain();
            _tutorialReadWrite.WriteToFile(_completed);
        }
    }

    /// <summary>
    /// Tops the balance up to exactly 5. For example, a balance of 2 adds 3, while 5 or more adds
    /// nothing. It always advances GroupCharacterSelect, regardless of the active group.
    /// </summary>
    void GiveHardCurrency()
    {
        int currentHardCurrency = InventoryManager.Instance.GetTotalHardCurrency();

        if (currentHardCurrency < 5)
            InventoryManager.Instance.AdjustHardCurrency(5 - currentHardCurrency, null, null, true);

        NextTutorialStep(TutorialGroupIDs.GroupCharacterSelect);
    }

    /// <summary>
    /// A missing item is skipped silently. Passing done advances GroupCharacterSelect once, so only
    /// one call per step may pass true.
    /// </summary>
    void SetNextButtonVisible(string itemKey, bool state, bool done)
    {
        TutorialItem next = GetItem(itemKey);

        if(next != null)
            NGUITools.SetActive(next.gameObject, state);

        if(done)
            NextTutorialStep(TutorialGroupIDs.GroupCharacterSelect);
    }

    /// <summary>
    /// The group is fixed to GroupCharacterSelect, so BlockInputs and UnblockInputs steps advance
    /// only that group.
    /// </summary>
    void SetBlockedInputs(bool state)
    {
        BlockAllInputs(state);
        NextTutorialStep(TutorialGroupIDs.GroupCharacterSelect);
    }

    /// <summary>
    /// Sets the avatar and costume preferences before GameManager applies the default avatar. It
    /// then advances GroupEpisodeSelect_CharacterChange.
    /// </summary>
    void SelectPirateBoy()
    {
        UserPreferencesManager.Instance.SelectedAvatar = "SurferPirateBoy";
        //costume 1 is the Pirate Boy trimmed dress
        UserPreferencesManager.Instance.SelectedCostume = 1;
        
        GameManager.Instance.SelectDefaultAvatar();

        NextTutorialStep(TutorialGroupIDs.GroupEpisodeSelect_CharacterChange);
    }


    //this is sort of an exception because we want to jump the unlock of the shawn character if needed
    void SkipToLabel()
    {
        // When the character is still locked, the sequence continues normally through
        // UnblockInputs, ShowHighlight3, ShowPopup2 and GotoLabel1.
        if (!UnlockablesManager.Instance.IsCharacterUnlocked("character.Shawn"))
        {
            NextTutorialStep(TutorialGroupIDs.GroupCharacterSelect);
        }
        else
        {
            // When the character is unlocked, the loop walks the sequence from the start. Each
            // step before GotoLabel1 is taken off _inProgress and marked completed, including this
            // SkipToLabel1 step, and GotoLabel1 is then started. Because GotoLabel1 is the only
            // step left running, it completes at once and StartTimer3 begins. UnblockInputs,
            // ShowHighlight3 and ShowPopup2 never run on this path.
            for (int i = 0; i < _groupArray[(int)TutorialGroupIDs.GroupCharacterSelect].Length; ++i)
            {
                int Hash = GetTutorialHash(_groupArray[(int)TutorialGroupIDs.GroupCharacterSelect][i], TutorialGroupIDs.GroupCharacterSelect);
                if (_inProgress.Contains(Hash))
                    _inProgress.Remove(Hash);

                if (_groupArray[(int)TutorialGroupIDs.GroupCharacterSelect][i] == TutorialIDs.GotoLabel1)
                {
                    StartTutorial(TutorialIDs.GotoLabel1, TutorialGroupIDs.GroupCharacterSelect);
                    break;
                }
                else if (!_completed.Contains(Hash))
                {
                    _completed.Add(Hash);
                }
            }
        }
    }

    /// <summary>
    /// Same as NextTutorialStep for the given group.
    /// </summary>
    private void NextGroupStep(TutorialGroupIDs group)
    {
        NextTutorialStep(group);
    }

    /// <summary>
    /// The text is passed through SpecialFont before it is shown in banners and descriptions.
    /// </summary>
    string CheckStringToReplaceIn(string textToCheck)
    {
        return SpecialFont.CheckStringToReplaceIn(textToCheck);
    }
    

    private TutorialReadWrite _tutorialReadWrite;
    /// <summary>
    /// Hashes of finished steps. Loaded in the constructor and written by StopTutorial,
    /// SaveTutorials and SetAllTutorial.
    /// </summary>
    private List<int> _completed;
    /// <summary>
    /// Hashes of running steps. Kept in memory only, so nothing is running after a restart.
    /// </summary>
    private List<int> _inProgress;
    /// <summary>
    /// Step parameters keyed by hash, filled once by GroupInitialisation.
    /// </summary>
    private Dictionary<int, TutorialData> _stateData = new Dictionary<int, TutorialData>();

    private TutorialHand _tutorialHand;
    private TutorialBanner _tutorialBanner;
    private bool _lockHardwareBack;
    private bool _inputBlock;
    
    /// <summary>
    /// One delegate instance is kept so that the same object can be added to and removed from
    /// onClick.
    /// </summary>
    private EventDelegate _clickEventDelegate;
    private UIButton _currentForcedButton;
    /// <summary>
    /// The optional second camera of the current forced click. StopForceClickAndHighlight restores
    /// its masks only when it is set.
    /// </summary>
    private UICamera _customCam;

    private bool _needToSave;

    private int _tutorialGUILayer = -1;
    /// <summary>
    /// The -1 values mean nothing has been saved yet. Each field is overwritten when its mask or
    /// layer is changed.
    /// </summary>
    private int _previousCameraEventMask = -1;
    private int _previousCustomCameraEventMask = -1;
    private int _previousCustomCamera2EventMask = -1;
    private int _previousForcedButtonLayer = -1;

    /// <summary>
    /// Buttons and cameras registered by key, used by highlights, by SetNextButtonVisible and for
    /// ScrollCamera.
    /// </summary>
    private Dictionary<string, TutorialItem> _database = new Dictionary<string, TutorialItem>();

    /// <summary>
    /// Shared by popups, banners, timers and highlights. It changes only when a step that has an
    /// entry in _stateData starts.
    /// </summary>
    private TutorialData _activeTutorialData;
    /// <summary>
    /// The group advanced by popup closes, timer callbacks and forced clicks.
    /// </summary>
    private TutorialGroupIDs _currentDataGroup;

    static TutorialManager _instance;

	/// <summary>
	/// Indexed by TutorialGroupIDs, one inner array per group in enum order. Each inner array is
	/// the step sequence: StartGroupTutorial starts element 0, and NextTutorialStep moves to the
	/// next index. IsCompleted with CompleteGroup requires every element to be completed.
	/// </summary>
	private static readonly TutorialIDs[][] _groupArray = new TutorialIDs[][] { 
        #region GroupTutoritalteVel
        new TutorialIDs[]
		{
			TutorialIDs.Run, 
			TutorialIDs.Jump,
			TutorialIDs.Slide, 
			TutorialIDs.GhostPlayer, 
			TutorialIDs.SpeedBoost, 
			TutorialIDs.ChangeControlScheme,
			TutorialIDs.Balls,
		},
		#endregion
        #region GroupIntro
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
		},
		#endregion
        #region GroupCharacterSelect
        new TutorialIDs[]{
			TutorialIDs.BlockInputs,
			TutorialIDs.GiveUpTo5HardCurrency,
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
			TutorialIDs.ShowHighlight1,
			TutorialIDs.HideNextButtons,
			TutorialIDs.StartTimer2,
			TutorialIDs.SkipToLabel1,
			TutorialIDs.UnblockInputs,
			TutorialIDs.ShowHighlight3, 
			TutorialIDs.ShowPopup2,
			TutorialIDs.GotoLabel1,
			TutorialIDs.StartTimer3,
			TutorialIDs.ShowHighlight4, 
		},
		#endregion
        #region GroupEpisodeSelect_CharacterChange
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
			TutorialIDs.SelectPirateBoy,
			TutorialIDs.ShowHighlight1,
		},
		#endregion
        #region GroupEpisodeSelect_NextLevelAndSkill
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
			TutorialIDs.ShowPopup2,
			TutorialIDs.ShowHighlight1,
		},
		#endregion
        #region GroupConsumable
        new TutorialIDs[]{
			TutorialIDs.ShowGroupConsumable,
		},
		#endregion
        #region GroupLevelUp
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
		},
		#endregion
        #region GroupCourseOfTheDay
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
		},
		#endregion
        #region GroupRefillEnergy
        new TutorialIDs[]
		{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowHighlight1,
			TutorialIDs.ShowPopup1,
		},
		#endregion
        #region GroupAvatarIsExhausted
        new TutorialIDs[]{
			TutorialIDs.StartTimer1,
			TutorialIDs.ShowPopup1,
			TutorialIDs.CustomFlowChange
		}
		#endregion
    };
}
