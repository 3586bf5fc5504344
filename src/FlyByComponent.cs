/*
 * Second step of a course: the fly-by over the course before the run. Enter shows the decor and
 * the fly-by menu, offers a level gift (the fly-by camera then waits for its popup to close) or the
 * power-up buy buttons, and starts the fly-by camera. The step ends when the camera reaches the end
 * of the course or the player skips it; the intro music then gives way to the level music and the
 * buy buttons go.
 */
using System;
using GameFlowSystem;
using UnityEngine;

public class FlyByComponent : ContextComponent
{
    MasterTaskHandle _enterTask;
    bool _done;
    FlyByMenu _flyByMenu;

    public FlyByComponent() :
    base(new ActionTaskCount(0, 0, 1, 1, 0, 0), ContextRunScope.eRunWhenActive)
    {
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        GameManager gm = GameManager.Instance;
        if (gm.AvatarController == null)
        {
            gm.AvatarController = UnityEngine.Object.FindObjectOfType<AvatarController>();
        }
        gm.CurrentScreen = GameManager.ScreenName.Flyby;
        if (gm.Environment != null)
        {
            gm.Environment.SetActive(true);
        }
        CameraManager.Instance.ShowEnvironmentBackground(true);

        _flyByMenu = gm.UIManager.FlyByMenu;
        NGUITools.SetActive(gm.UIManager.HUD, false);
        NGUITools.SetActive(_flyByMenu.gameObject, true);
        if (_flyByMenu.SkipButton != null)
        {
            _flyByMenu.SkipButton.SetActive(false);
        }
        _flyByMenu.SkipPressed += OnSkipPressed;
        _flyByMenu.RefreshData += OnRefreshData;
        FlyByCamera.AddStartedListener(OnFlyByStarted);
        FlyByCamera.AddFlyByDoneListener(OnFlyByDone);

        // A course of the campaign may carry a one-time gift; its popup holds the fly-by back.
        bool waitingForGift = false;
        CourseData courseData = CourseGeneratorManager.Instance.CurrentCourseData;
        if (courseData != null && !courseData.IsCourseOfTheDay())
        {
            waitingForGift = GiftItemManager.Instance.CheckForGift(
                new GiftItemManager.LevelInfo(courseData.Season, courseData.Episode, courseData.CourseNumber));
        }
        if (!waitingForGift)
        {
            gm.ConsumableUI.ShowBuyButtons(true);
        }

        _done = false;
        CameraManager.Instance.TransitionTo(CameraManager.CameraType.FlyByCamera, 0f, waitingForGift, true);

        _enterTask = new MasterTaskHandle(Domain);
        return _enterTask;
    }

    protected override void Run(float aDeltaTime)
    {
        if (_enterTask != null && _done)
        {
            _enterTask.TerminateTask(true);
            _enterTask = null;
        }
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        Unbind();
        return Domain.DoneTaskHandle;
    }

    void OnFlyByStarted()
    {
        if (_flyByMenu != null && _flyByMenu.SkipButton != null)
        {
            _flyByMenu.SkipButton.SetActive(true);
        }
    }

    void OnFlyByDone()
    {
        Finish();
    }

    void OnSkipPressed(object sender, EventArgs e)
    {
        // The camera's own end queues a fade; a skip makes the same fade itself.
        FlyByCamera.SkippedTransition();
        UIFadeManager.Instance.AddFadeTransition(1.0f, 0.5f);
        Finish();
    }

    /// <summary>
    /// Back from the store opened over the fly-by: the buy buttons show the new counts. The menu
    /// raises this after every store visit of the course, so it stays bound until Leave.
    /// </summary>
    void OnRefreshData(object sender, EventArgs e)
    {
        if (!_done)
        {
            GameManager.Instance.ConsumableUI.ShowBuyButtons(true);
        }
    }

    void Finish()
    {
        if (_done)
            return;
        _done = true;
        FlyByCamera.RemoveStartedListener(OnFlyByStarted);
        FlyByCamera.RemoveFlyByDoneListener(OnFlyByDone);
        _flyByMenu.SkipPressed -= OnSkipPressed;

        GameManager gm = GameManager.Instance;
        gm.StopIntroMusic();
        gm.PlayLevelMusic();
        NGUITools.SetActive(_flyByMenu.gameObject, false);
        gm.ConsumableUI.ShowBuyButtons(false);
    }

    void Unbind()
    {
        FlyByCamera.RemoveStartedListener(OnFlyByStarted);
        FlyByCamera.RemoveFlyByDoneListener(OnFlyByDone);
        if (_flyByMenu != null)
        {
            _flyByMenu.SkipPressed -= OnSkipPressed;
            _flyByMenu.RefreshData -= OnRefreshData;
        }
    }
}
