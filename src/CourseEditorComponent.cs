/*
 * Second step of the course editor: with the editor scene loaded, the game switches to editor mode,
 * shows the decor, hides the editor's popups and points the course-creator camera at the course.
 * The Android back key asks through the quit popup whether to leave the editor. Leaving the editor
 * hands the game back to course play.
 */
using System;
using GameFlowSystem;
using UnityEngine;

public class CourseEditorComponent : ContextComponent
{
    public CourseEditorComponent() :
    base(new ActionTaskCount(0, 0, 1, 1, 0, 0))
    {
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        GameManager gm = GameManager.Instance;
        gm.CurrentMode = GameManager.GameMode.CourseEditor;
        gm.CurrentScreen = GameManager.ScreenName.Unknown;
        if (gm.Environment != null)
        {
            gm.Environment.SetActive(true);
        }
        if (CourseEditorPopupsManager.Instance != null)
        {
            CourseEditorPopupsManager.Instance.SetAllActive(false);
        }
        CameraManager.Instance.ShowEnvironmentBackground(true);
        CameraManager.Instance.TransitionTo(CameraManager.CameraType.CourseCreatorCamera, 0f, gm.CourseEditorManager.transform.position, true);
        AndroidBack.Instance.Register(OnBackPressed);
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        AndroidBack.Instance.Unregister(OnBackPressed);
        GameManager gm = GameManager.Instance;
        if (gm != null && gm.CurrentMode == GameManager.GameMode.CourseEditor)
        {
            gm.CurrentMode = GameManager.GameMode.Gameplay;
        }
        return Domain.DoneTaskHandle;
    }

    private void OnBackPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.CourseEditorQuit);
    }
}
