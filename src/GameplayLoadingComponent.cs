/*
 * First step of a course: loads the gameplay scene through the loading screen, which saves the
 * game, loads the decor and then the course scene. The step ends once that scene is built and
 * started, which is when its UI has registered as GameManager.UIManager and its power-up bar as
 * GameManager.ConsumableUI; the course's chunks are then built into it, and the search starts for
 * the world opponent whose time the ghost runs, placed by the player's last rank ratio (LAST_RANK).
 */
using GameFlowSystem;
using UnityEngine;

public class GameplayLoadingComponent : SceneLoadingComponent
{
    MasterTaskHandle _sceneReadyTask;

    public GameplayLoadingComponent() : base(LevelNames.Environment)
    {
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        base.Enter(aActionTaskUid);
        _sceneReadyTask = new MasterTaskHandle(Domain);
        return _sceneReadyTask;
    }

    protected override void Run(float aDeltaTime)
    {
        base.Run(aDeltaTime);

        GameManager gm = GameManager.Instance;
        // The loading screen runs between two loads, so "not loading" alone is not enough.
        if (_sceneReadyTask != null && !Application.isLoadingLevel && gm != null && gm.UIManager != null && gm.ConsumableUI != null)
        {
            CourseGeneratorManager.Instance.BuildCourse();
            DemonwareManager.Instance.RequestWorldOpponent(PlayerPrefs.GetFloat("LAST_RANK"), CourseGeneratorManager.Instance.CurrentCourseData.GetLeaderboardId());
            gm.UIManager.UpdateRingsCounter();
            _sceneReadyTask.TerminateTask(true);
            _sceneReadyTask = null;
        }
    }
}
