/*
 * Enter and Leave both finish at once with the domain's done handle, so this component adds no
 * work to its context.
 */
using GameFlowSystem;
using UnityEngine;

public class SplashScreenComponent : ContextComponent
{
    public SplashScreenComponent() : 
    base(new ActionTaskCount(aStack: 1, aQueue: 1), ContextRunScope.eRunWhenActive)
    {
    }
	
	protected override TaskHandle Enter(uint aActionTaskUid)
    {
        return Domain.DoneTaskHandle;
    }

	protected override TaskHandle Leave(uint aActionTaskUid)
	{
		return Domain.DoneTaskHandle;
	}
}
