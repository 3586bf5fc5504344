/*
 * Tracks each avatar's secondary goals, lets gameplay advance and unlock at most two per round,
 * and saves progress and avatar level to a per-avatar settings file. MonitorPlayerGoals selects
 * the avatar, builds its goal list once from the definitions and the saved file, and takes the
 * first two goals as the round's pair. Gameplay then calls AdvanceGoalProgression and UnlockGoal;
 * unlocked goals leave the list and are reported to listeners. SaveProgression writes back only
 * after a change. Goals missing from the list count as unlocked, and avatars at level 20 gain no
 * further progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SecondaryGoalManager
{
    /// <summary>
    /// Comes from game play. a pair of goal arranged and displayed by the game.
    /// This allows the player to unlock 2 goals per round at most
    /// </summary>
    private const int GOAL_TO_MONITOR_PER_ROUND = 2;

    /// <summary>
    /// Signature for listeners that UnlockGoal notifies with the goal it removed.
    /// </summary>
    public delegate void GoalUnlockedEvent(GoalBase goal);

    /// <summary>
    /// Chooses the avatar whose skill attributes gate progress and whose file is read and written
    /// on save.
    /// </summary>
    private string _currentMonitoredAvatarName = null;              // AvatarName of the Avatar being monitored
    private List<GoalBase> _monitoredGoalList = null;  // list of secondary goals monitored
    private GoalUnlockedEvent _goalUnlockedListener = null; // Used to communicate indirectly with the views.

    /// <summary>
    /// Counts goals unlocked by UnlockGoal or ForceUnlockGoal since the last reset; at 2, further
    /// progress and unlocks are refused this round.
    /// </summary>
    private int _goalMonitored = 0; //Number of goal already unlock during the round.
    /// <summary>
    /// Ids of the round's monitored pair; GoalID.COUNT marks an empty slot.
    /// </summary>
    private GoalID[] _isGoalMonitored = null;

    /// <summary>
    /// Each avatar's list is built once and reused on later MonitorPlayerGoals calls, so goals
    /// removed as unlocked stay removed.
    /// </summary>
    private Dictionary<string, List<GoalBase>> _goalsPerAvatar = null;     // table containing all the goals per avatar
    private SecondaryGoalDataContainer _goalDefinitionContainer = null;
    private List<SecondaryGoalDataContainer.GoalValues> _goalListDefinition = null;

    /// <summary>
    /// Set by any progress or unlock, and cleared by a save or a reset.
    /// </summary>
    private bool _needToSave;

    private SecondaryGoalManager()
    {
        _monitoredGoalList = null;
        _goalUnlockedListener = null;
        _goalsPerAvatar = new Dictionary<string, List<GoalBase>>();

        _isGoalMonitored = new GoalID[GOAL_TO_MONITOR_PER_ROUND];
        _isGoalMonitored[0] = GoalID.COUNT;
        _isGoalMonitored[1] = GoalID.COUNT;
    }

    private static SecondaryGoalManager _instance = null;
    public bool NeedToSave
    {
        get
        {
            return _needToSave;
        }
    }

    public static SecondaryGoalManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SecondaryGoalManager();
            }
            return _instance;
        }
    }

    public void SetSecondaryGoalDataContainer(SecondaryGoalDataContainer container)
    {
        _goalDefinitionContainer = container;
        // Must be set before any avatar is monitored, because loading and saving both iterate this
        // definition list.
        _goalListDefinition = _goalDefinitionContainer.GetGoalsListContainer();
    }

    public void AddGoalUnlockListener(GoalUnlockedEvent callback)
    {
        // Delegates are multicast, so a callback added twice runs twice per unlock.
        _goalUnlockedListener += callback;
    }

    public void RemoveGoalUnlockListener(GoalUnlockedEvent callback)
    {
        _goalUnlockedListener -= callback;
    }

    /// <summary>
    /// Starts monitoring the goals of the given avatar.
    /// </summary>
    public void MonitorPlayerGoals(string avatarName)
    {
        _currentMonitoredAvatarName = avatarName;

        // On the first visit the new list is made current before InitializeGoalsFor, which fills
        // whatever _monitoredGoalList points at.
        if (!_goalsPerAvatar.ContainsKey(avatarName))
        {
            _goalsPerAvatar[avatarName] = new List<GoalBase>();
            _monitoredGoalList = _goalsPerAvatar[avatarName];

            InitializeGoalsFor(avatarName);
        }

        _monitoredGoalList = _goalsPerAvatar[avatarName];
        // Every call starts a new round: the unlock count drops to 0, the pair is chosen again and
        // any unsaved change is forgotten.
        ResetMonitoredGoal();
    }
	
	private void ResetMonitoredGoal()
    {
        _goalMonitored = 0;

        for (int index = 0; index < _isGoalMonitored.Length; ++index)
        {
            _isGoalMonitored[index] = GoalID.COUNT;
        }

        if (_monitoredGoalList != null && _monitoredGoalList.Count > 0)
        {
            // The first two goals still in the list become the pair; with only one goal left, the
            // second slot stays COUNT.
            for (int index = 0; index < _isGoalMonitored.Length && index < _monitoredGoalList.Count; ++index)
            {
                _isGoalMonitored[index] = _monitoredGoalList[index].GoalId;
            }
        }

        _needToSave = false;
    }

    public List<GoalBase> GetNextObjectiveGoals()
    {
        List<GoalBase> goalToDisplay = new List<GoalBase>();
        // Uses the same level-20 cap as AdvanceGoalProgression and returns at most the first two
        // entries still in the list.
        SkillSetManager.SkillAttributes currentChar = SkillSetManager.Instance.GetSkillsAttributes(_currentMonitoredAvatarName);

        if (currentChar.AvatarLevel < 20) //Then there is no more goals to achieve.
        {
            for (int index = 0; index < _isGoalMonitored.Length && index < _monitoredGoalList.Count; ++index)
            {
                goalToDisplay.Add(_monitoredGoalList[index]);
            }
        }

        return goalToDisplay;
    }

    private void InitializeGoalsFor(string avatarName)
    {
        if (_monitoredGoalList != null)
        {
            DestroyGoals();
            // Starts from a cleared list and adds one goal object per definition, carrying its
            // saved progress.
            LoadGoalsFor(avatarName);

            int numberOfGoals = _goalListDefinition.Count;
            int level = 1;
            for (int index = 0; index < numberOfGoals; index++)
            {
                GoalID goalId = _goalListDefinition[index].GoalId;
                // Goals already at progress 1 or more are dropped and each raises the level by
                // one, so 3 finished goals give level 4.
                if (IsGoalUnlocked(goalId))
                {
                    _monitoredGoalList.RemoveAll(x => x.GoalId == goalId);
                    level += 1;
                }
            }

            // update avatar level
            SkillSetManager.SkillAttributes currentChar = SkillSetManager.Instance.GetSkillsAttributes(avatarName);
            // The level is only ever raised here.
            if (currentChar.AvatarLevel < level)
            {
                currentChar.AvatarLevel = level;
            }
        }
    }

    private void LoadGoalsFor(string avatarName)
    {
        if (!FileHandler.Instance.IsFileExist(avatarName, FileHandler.DirectoryType.ePlayerSettings))
        {
            SkillSetManager.Instance.GetSkillsAttributes(avatarName);
        }

        var goalData = FileHandler.Instance.ReadFrom(avatarName, FileHandler.DirectoryType.ePlayerSettings);
        int numberOfGoals = _goalListDefinition.Count;

        GoalBase goal = null;
        // A null read counts as no saved lines, so every goal starts at 0.
        int playerDataSetCount = (goalData != null) ? goalData.Count : 0;
        char[] token = { ':' };
        string[] pair = null;

        float progress = 0;
        for (int index = 0; index < numberOfGoals; index++)
        {
            GoalID goalId = _goalListDefinition[index].GoalId;

            goal = GoalFactory.Instance.Create(goalId, _goalDefinitionContainer);
            if (goal != null)
            {
                string goalName = goal.GoalId.ToString();

                goal.SetProgression(0);

                for (int playerDataset = 0; playerDataset < playerDataSetCount; ++playerDataset)
                {
                    // Saved lines have the form "Name : value"; the first line containing the goal
                    // name as a substring supplies the number after the colon.
                    if (goalData[playerDataset].Contains(goalName))
                    {
                        pair = goalData[playerDataset].Split(token);

                        progress = float.Parse(pair[1]);
                        goal.SetProgression(progress);

                        break;
                    }
                }
                _monitoredGoalList.Add(goal);
            }
        }
    }

    private bool IsGoalMonitored(GoalID goalId)
    {
        // Returns false once two goals were unlocked this round, when the goal is not in the list,
        // or when its id is not in the pair.
        if (_monitoredGoalList != null && _goalMonitored < GOAL_TO_MONITOR_PER_ROUND)
        {
            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == goalId);

            if (goal != null && _monitoredGoalList.Count > 0)
            {
                bool value = false;

                for (int index = 0; index < _isGoalMonitored.Length; ++index)
                {
                    value |= _isGoalMonitored[index] == goal.GoalId;
                }

                return value;
            }
        }
        return false;
    }

    /// <summary>
    /// (Game Play) Increase the progression of a given goal if the player has not completed it yet.
    /// </summary>
    /// <param name="goalId">Id of the goal to increment.</param>
    /// <param name="value">Multiplier of the Goal value</param>
    public void AdvanceGoalProgression(GoalID goalId, float value)
    {
        SkillSetManager.SkillAttributes currentChar = SkillSetManager.Instance.GetSkillsAttributes(_currentMonitoredAvatarName);

        if (currentChar.AvatarLevel < 20)
        {
            if (_monitoredGoalList != null && _goalMonitored < GOAL_TO_MONITOR_PER_ROUND)
            {
                // Progress counts only in single player and course of the day, and never on a
                // tutorial course.
                if (GameManager.Instance.CurrentMode == GameManager.GameMode.Gameplay || GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay)
                {
                    CourseData courseData = CourseDataHelper.GetCourseDataByCurrentMode();

                    bool isTutoritalteVel = courseData.IsTutoritalteVel();

                    if (!isTutoritalteVel)
                    {
                        if (IsGoalMonitored(goalId))
                        {
                            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == goalId);
                            // Never null here, because IsGoalMonitored has just found this id in
                            // the list.
                            goal.AdvanceProgression(value);
                            _needToSave = true;
                        }
                    }
                }
            }
        }
    }

    public void UpdateStatus(List<GoalBase> goalsToUpdate)
    {
        if (goalsToUpdate != null)
        {
            GoalBase monitoredGoal = null;
            foreach (var goal in goalsToUpdate)
            {
                // Copies monitored progress into the caller's goal objects; goals no longer in the
                // list keep their own values.
                monitoredGoal = _monitoredGoalList.Find(x => x.GoalId == goal.GoalId);

                if (monitoredGoal != null)
                {
                    goal.SetProgression(monitoredGoal.GetProgression());
                }
            }
        }
    }

    public void SetGoalProgression(GoalID goalId, float value)
    {
        if (_monitoredGoalList != null)
        {
            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == goalId);

            if (goal != null)
            {
                goal.SetProgression(value);
            }
        }
    }

    public float GetProgression(GoalID goalId)
    {
        if (_monitoredGoalList != null)
        {
            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == goalId);
            // A goal absent from a loaded list reports 1, which is how removed goals read as
            // unlocked; with no list at all the result is 0.
            return (goal != null) ? goal.GetProgression() : 1;
        }
        return 0;
    }

    public int GetGoalCount()
    {
        return (_monitoredGoalList != null) ? _monitoredGoalList.Count : 0;
    }

    public bool IsGoalUnlocked(GoalID id)
    {
        // Progress at or above 1 counts as unlocked, so 0.99 does not.
        return (GetProgression(id) >= 1f ? true : false);
    }

    /// (Game Play)
    public void UnlockGoal(GoalID id)
    {
        // Unlike ForceUnlockGoal, this is capped at two per round and notifies listeners.
        if (_monitoredGoalList != null && _goalMonitored < GOAL_TO_MONITOR_PER_ROUND)
        {
            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == id);

            if (goal != null)
            {
                _needToSave = true;
                _monitoredGoalList.Remove(goal);
                ++_goalMonitored;

                if (_goalUnlockedListener != null)
                {
                    _goalUnlockedListener(goal);
                }
            }
        }
    }

    /// <summary>
    /// Removes the goal whatever the round count and without notifying listeners, though it still
    /// counts toward the round's two.
    /// </summary>
    public void ForceUnlockGoal(GoalID id)
    {
        if (_monitoredGoalList != null)
        {
            GoalBase goal = _monitoredGoalList.Find(x => x.GoalId == id);

            if (goal != null)
            {
                _needToSave = true;
                _monitoredGoalList.Remove(goal);
                ++_goalMonitored;
            }
        }
    }

    public void ResetGoals()
    {
        if (_monitoredGoalList != null)
        {
            foreach (var goal in _monitoredGoalList)
            {
                // Goals already removed as unlocked are not restored by this reset.
                goal.ResetProgression();
            }
        }

        ResetMonitoredGoal();
    }

    public void SaveProgression()
    {
        // Does nothing unless something changed since the last save or reset.
        if (_needToSave)
        {
            GameManager.Instance.IncreaseFrameToWaitUntilSaveAgain();

            StringBuilder goalBuffer = new StringBuilder();
            // The existing file is read and edited line by line, so lines that match no goal are
            // kept.
            var goalData = FileHandler.Instance.ReadFrom(_currentMonitoredAvatarName, FileHandler.DirectoryType.ePlayerSettings);
            int numberOfFinishedGoals = 0;

            if (goalData != null)
            {
                int datasetCount = goalData.Count;
                int numberOfGoals = _goalListDefinition.Count;
                bool found = false;

                //Update the level
                string referenceName = GameManager.Instance.SelectedAvatar.ReferenceName;
                // The level comes from the selected avatar's attributes, while the file written
                // belongs to the monitored avatar.
                SkillSetManager.SkillAttributes avatarAttr = SkillSetManager.Instance.GetSkillsAttributes(referenceName);
                goalData[0] = avatarAttr.AvatarLevel + "\n"; //Update Level.

                for (int index = 0; index < numberOfGoals; index++)
                {
                    GoalID goalId = _goalListDefinition[index].GoalId;

                    string goalName = goalId.ToString();

                    // Goals removed as unlocked read 1 here and so count as finished.
                    float value = GetProgression(goalId);
                    if (value >= 1f)
                    {
                        ++numberOfFinishedGoals;
                    }

                    found = false;
                    for (int dataSet = 1; dataSet < datasetCount; ++dataSet)
                    {
                        if (goalData[dataSet].Contains(goalName))
                        {
                            // An existing line is rewritten as "Name : value"; a definition with
                            // no matching line is appended below.
                            goalData[dataSet] = goalName + " : " + value + "\n";
                            found = true;
                            break;
                        }
                    }

                    //If the goal is not found. It means the it is a new one and should be added.
                    if (!found)
                    {
                        goalData.Add(goalName + " : " + value + "\n");
                    }
                }

                int protectedLevel = avatarAttr.AvatarLevel; //Local copy of the level. To avoid request on each line of code.

                // This is a bit cumbersome but get worse, some levels has been added, some basis level exists. so the it need to be protected.
                if (protectedLevel <= (numberOfFinishedGoals + 1) ) // protect against some conversion error.
                {
                    avatarAttr.AvatarLevel = numberOfFinishedGoals + 1;
                }
                else if (protectedLevel < 20)
                {
                    // The stored level is already above the finished count, so it is kept as is.
                    avatarAttr.AvatarLevel = protectedLevel;
                }
                else if (protectedLevel > 20)
                {
                    avatarAttr.AvatarLevel = 20;
                }

                // Written again so the first saved line carries the adjusted level.
                goalData[0] = avatarAttr.AvatarLevel + "\n"; //Update Level.

                // Empty lines are dropped and any line without a trailing newline gets one, which
                // keeps the file at one entry per line.
                goalData.RemoveAll(x => string.IsNullOrEmpty(x));
                foreach (var value in goalData)
                {
                    if(string.IsNullOrEmpty(value))
                    {
                        continue;
                    }

                    if(!value.EndsWith("\n", StringComparison.Ordinal))
                    {
                        goalBuffer.Append(value + "\n");
                    }
                    else
                    {
                        goalBuffer.Append(value);
                    }
                }
			}

            // When the read returned null no lines were built, so an empty string is written.
            FileHandler.Instance.SaveTo(_currentMonitoredAvatarName, goalBuffer.ToString(), FileHandler.DirectoryType.ePlayerSettings, true);
            _needToSave = false;
        }
    }

    /// <summary>
    /// Empties the current list in place, so the same list object stays stored in _goalsPerAvatar.
    /// </summary>
    private void DestroyGoals()
    {
        if(_monitoredGoalList != null)
        {
            _monitoredGoalList.Clear();
        }
    }
}
