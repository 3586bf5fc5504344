/*
 * Last step of a course: the run itself. Enter puts the course on screen, follows the avatar with
 * the side camera, shows the HUD and the "ready" label (the clock waits for it), sets the ghost
 * opponent off on the course, counts a course-of-the-day play, and listens for the end of the
 * course, which brings up the tally screen (the course menu after a try of a created course).
 * While a popup or the store covers the course the context is unfocused; when focus comes
 * back a game paused for the pause popup resumes. Until the course ends, the back key pauses as the
 * pause button does. Leave stops listening and ends the run.
 */
using System;
using GameFlowSystem;
using UnityEngine;

public class GameplayComponent : ContextComponent, IOnEndCourse
{
    public GameplayComponent() :
    base(new ActionTaskCount(0, 0, 1, 1, 1, 1))
    {
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        GameManager gm = GameManager.Instance;
        GameplayUI ui = gm.UIManager;

        gm.CurrentScreen = GameManager.ScreenName.Course;
        gm.CourseInProgress = true;
        gm.AddCourseEndedListener(this);
        if (gm.CurrentMode == GameManager.GameMode.CourseOfTheDay)
        {
            GameProgressManager.Instance.AddCourseOfTheDayPlay();
        }

        NGUITools.SetActive(ui.HUD, true);
        if (gm.AvatarController != null)
        {
            gm.AvatarController.InitTouchZones();
            CameraManager.Instance.TransitionTo(CameraManager.CameraType.SmoothSideFollow, 0f, gm.AvatarController, true);
        }

        // The clock starts when the "ready" label goes away.
        ConsumableUI consumableUI = gm.ConsumableUI;
        if (consumableUI != null && consumableUI.ReadyLabel != null)
        {
            ui.Timer.Paused = true;
            consumableUI.ShowReadyLabel();
        }

        StartGhost(gm);
        AndroidBack.Instance.Register(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.RemoveCourseEndedListener(this);
        }
        AndroidBack.Instance.Unregister(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Unfocus(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Focus(uint aActionTaskUid)
    {
        GameManager gm = GameManager.Instance;
        if (gm != null && gm.UIManager != null)
        {
            gm.UIManager.ResumeFromMenu();
        }
        AndroidBack.Instance.Register(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// The avatar has been centred on the end trigger: the tally screen takes over, or, for a try of
    /// a created course, the course menu.
    /// </summary>
    public void EndCourseTriggered()
    {
        GameManager gm = GameManager.Instance;
        gm.RemoveCourseEndedListener(this);
        AndroidBack.Instance.Unregister(OnBackPressed);
        if (gm.CurrentMode == GameManager.GameMode.CourseEditorTry)
            CourseMenuComponent.EndTry();
        else
            gm.UIManager.ShowTally();
    }

    /// <summary>
    /// Pauses as the pause button does, while the HUD shows: the pause popup hides it, and so does
    /// running out of time, when the game is already frozen.
    /// </summary>
    void OnBackPressed(object sender, EventArgs e)
    {
        GameplayUI ui = GameManager.Instance.UIManager;
        if (ui.HUD.activeSelf)
        {
            ui.Pause();
        }
    }

    /// <summary>
    /// The ghost runs from the avatar's start to the end of the course in the opponent's time (the
    /// world opponent found for this course, else the course's default); on a tutorial course the
    /// tutorial starts it.
    /// </summary>
    void StartGhost(GameManager gm)
    {
        GhostComponent ghost = gm.Ghost;
        if (ghost == null || gm.AvatarController == null || ghost.IsStarted)
            return;

        DemonwareManager demonware = DemonwareManager.Instance;
        int friendId = demonware != null ? demonware.GetWorldOpponentFriend() : 0;
        float opponentTime = demonware != null ? demonware.GetWorldOpponentTime() : WorldOpponent.GetDefaultWorldOpponentScore();
        bool isBallsy = demonware == null || demonware.IsBallsy();
        float startX = gm.AvatarController.transform.position.x;
        float endX = CourseGeneratorManager.Instance.GetEndChunkPosition().x;
        if (opponentTime <= 0f || endX <= startX)
            return;

        ghost.AddDistanceTime(new GhostDistanceTime(startX, endX, opponentTime));
        ghost.AddConfig(friendId, isBallsy);
        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (courseData == null || !courseData.IsTutoritalteVel())
        {
            ghost.StartGhost();
        }
    }
}
