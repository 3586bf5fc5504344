/*
 * Loads the Menu_Main scene when a context carrying the menu tag group is entered. Entry stays
 * open through a master task, and Run completes that task once loading has finished and
 * MenuManager exists, hiding all menus first.
 */
using UnityEngine;
using GameFlowSystem;

public class MenuLoaderComponent : ContextComponent
{
    /// <summary>
    /// Shared by all instances; 0 means not yet created, so the first component added to a context
    /// creates the uid once and later ones reuse it.
    /// </summary>
    static uint kMenuResourceTag = 0;

    protected override void OnAddedToContext()
    {
        if (kMenuResourceTag == 0)
            kMenuResourceTag = Domain.CreateUid();

        Context.AddTag(kMenuResourceTag);
    }

    public MenuLoaderComponent() :  base(new ActionTaskCount(0, 0, 1, 0, 0, 0), ContextRunScope.eRunWhenEntering) {}
    GameFlowSystem.MasterTaskHandle _enterTask;

    protected override TaskHandle Enter (uint aActionTaskUid)
    {
        if (Context.IsEnteringTagGroup(kMenuResourceTag))
        {
            LevelLoaderHelper.LoadLevel("Menu_Main");

			_enterTask = new GameFlowSystem.MasterTaskHandle(Domain);
			return _enterTask;
        }

        return Domain.DoneTaskHandle;
    }

    override protected void Run(float aDeltaTime)
    {
        if(_enterTask != null &&
           Application.isLoadingLevel == false &&
           MenuManager.Instance != null)
        {
            MenuManager.Instance.SetAllActive(false);
            _enterTask.TerminateTask(true);
            _enterTask = null;
        }
    }
}
