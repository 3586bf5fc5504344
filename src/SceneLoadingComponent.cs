/*
 * Loads a scene as the enter step of a context. Enter starts the load and returns a handle that is
 * still open, and Run polls every frame until Unity reports no level loading, then terminates that
 * handle exactly once.
 */
using GameFlowSystem;
using UnityEngine;

public class SceneLoadingComponent : ContextComponent
{
    MasterTaskHandle _enterTask;
    string _gameScene;
    
    public SceneLoadingComponent(string gameScene) : 
    base(new ActionTaskCount(aQueue: 1), ContextRunScope.eRunWhenActive)
    {
        _gameScene = gameScene;
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        _enterTask = new MasterTaskHandle(Domain);

        LevelLoaderHelper.LoadLevel(_gameScene);

        return _enterTask;
    }

    protected override void Run(float aDeltaTime)
    {
        if (_enterTask != null)
        {
            if (!Application.isLoadingLevel)
            {
                _enterTask.TerminateTask(true);
                _enterTask = null;
            }
        }
    }

}
