/*
 * Holds a single screen, the season-completed popup. Id 1 is registered in the constructor and
 * builds a new SeasonCompletedPopupContext on each request, while any other id throws
 * InvalidOperationException.
 */
using System;
using GameFlowSystem;

public class EndSeasonContextGroup : ContextGroup
{
    public enum ContextUid : uint
    {
		SeasonCompleted = 1,
	}

    public EndSeasonContextGroup(Domain domain) : 
    base(domain)
    {
		RegisterContextUid((uint)ContextUid.SeasonCompleted);
    }

	protected override Context CreateContext(uint aContextUid)
    {
        Context context = null;

        switch ((ContextUid)aContextUid)
        { 
			case ContextUid.SeasonCompleted:
				context = new SeasonCompletedPopupContext(Domain);
				break;
				
            default:
                throw new InvalidOperationException("Invalid context uid");
        };

        return context;
    }
}
