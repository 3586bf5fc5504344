/*
 * First step of the course editor: loads the editor scene through the loading screen and ends once
 * the scene's CourseEditor has registered as GameManager.CourseEditorManager.
 */
using GameFlowSystem;
using UnityEngine;

public class CourseEditorLoadingComponent : SceneLoadingComponent
{
    MasterTaskHandle _sceneReadyTask;

    public CourseEditorLoadingComponent() : base(LevelNames.CourseEditor)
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
        if (_sceneReadyTask != null && !Application.isLoadingLevel && gm != null && gm.CourseEditorManager != null)
        {
            _sceneReadyTask.TerminateTask(true);
            _sceneReadyTask = null;
        }
    }
}
