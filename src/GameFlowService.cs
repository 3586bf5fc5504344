/*
 * Owns the running GameContextSystem and gives the game typed entry points for transitions, back
 * transitions, refreshes and context ends in each group. Start creates the system and its session,
 * and Update advances it each frame until the session reports done. Course-of-day requests are
 * stored and fired from Update once MenuManager.Instance exists. Store requests and store ends
 * first invoke the optional delegates.
 */
using GameFlowSystem;
using UnityEngine;

public class GameFlowService : UnityService<GameFlowService>
{
    public delegate void StoreRequested();
    /// <summary>
    /// These are public fields, so any caller can replace the whole invocation list by assigning to
    /// them. They are null until something subscribes.
    /// </summary>
    public StoreRequested OnStoreRequested;
    
    public delegate void StoreEndResquested();
    public StoreEndResquested OnStoreEndRequested;
    
    private GameContextSystem _contextSystem;
    private TaskHandle _contextSession;
    /// <summary>
    /// Holds at most one pending request. A later call before Update runs overwrites the stored
    /// uid, so only the last request is fired.
    /// </summary>
    private CourseOfDayResquested _courseOfDayRequested = new CourseOfDayResquested();

    private class CourseOfDayResquested
    {
        public bool ToCourseOfDayRequested;
        public CourseOfTheDayContextGroup.ContextUid ContextUid = CourseOfTheDayContextGroup.ContextUid.CourseOfTheDay;
    }
		
    public override void Start()
    {
        _contextSystem = new GameContextSystem();
        // Every request method uses _contextSystem, so none of them may be called before Start has
        // run.
        _contextSession = _contextSystem.Start();
    } 
	
    public override void Update()
    {
        // Once the session reports done, the context system gets no further Update calls from
        // here.
        if (!_contextSession.IsDone)
        {
            _contextSystem.Update(Time.deltaTime);
        }

        // Request transition to Course of the day ( In the update we have to be sure MenuManager resources are loaded before requesting a new transition )
        if (_courseOfDayRequested.ToCourseOfDayRequested && MenuManager.Instance != null)
        {
            // The flag is cleared before the transition is requested, so each stored request fires
            // exactly once.
            _courseOfDayRequested.ToCourseOfDayRequested = false;
            DoRequestCourseOfTheDayTransition(_courseOfDayRequested.ContextUid);
        }
    }

    public void RequestContextEnd(GameContextSystem.ContextGroupUid contextGroupUid)
    {
        _contextSystem.GetContextGroup((uint)contextGroupUid).RequestContextEnd();
    }

    public void RequestRefreshTransition(GameContextSystem.ContextGroupUid contextGroupUid)
    {
        // Each transition, back and refresh request passes 0 as the transition id.
        _contextSystem.GetContextGroup((uint)contextGroupUid).RequestRefreshTransition(0);
    }

    public void RequestTransition(uint contextGroupUid, uint contextUid)
    {
        // Transitions routed through here pass true for the third argument, which lines up with
        // the history flag in the group event handler.
        _contextSystem.GetContextGroup(contextGroupUid).RequestTransition(contextUid, 0, true);
    }

    public void RequestMainTransition(MainContextGroup.ContextUid contextUid)
    {
        RequestTransition((uint)GameContextSystem.ContextGroupUid.Main, (uint)contextUid);
    }

    /// <summary>
    /// When MenuManager.Instance already exists, the next Update fires the stored request. When it
    /// does not, the flow first goes to the main menu, and the stored request fires on the first
    /// Update after MenuManager.Instance becomes non-null.
    /// </summary>
    public void RequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid contextUid)
    {
        // Request transition to Course of the day ( In the update we have to be sure MenuManager resources are loaded before requesting a new transition )
        _courseOfDayRequested.ToCourseOfDayRequested = true;
        _courseOfDayRequested.ContextUid = contextUid;

        if (MenuManager.Instance == null)
        {
            RequestMainTransition(MainContextGroup.ContextUid.MainMenu);
        }
    }

    void DoRequestCourseOfTheDayTransition(CourseOfTheDayContextGroup.ContextUid contextUid)
    {
        RequestTransition(
            (uint)GameContextSystem.ContextGroupUid.CourseOfDay,
            (uint)contextUid);
    }


    public void RequestEndCourseOfTheDayContext()
    {
        RequestContextEnd(GameContextSystem.ContextGroupUid.CourseOfDay);
    }

    public void RequestStoreTransition(StoreContextGroup.ContextUid contextUid)
    {
        // Subscribers run before the store transition is requested.
        if (OnStoreRequested != null)
            OnStoreRequested();
        
        RequestTransition((uint)GameContextSystem.ContextGroupUid.Store, (uint)contextUid);
    }

    public void RequestStoreContextEnd()
    {
        if (OnStoreEndRequested != null)
            OnStoreEndRequested();
        
        RequestContextEnd(GameContextSystem.ContextGroupUid.Store);
    }

    public void RequestPopupTransition(PopupContextGroup.ContextUid contextUid)
    {
        RequestTransition((uint)GameContextSystem.ContextGroupUid.Popup, (uint)contextUid);
    }

    public void RequestBackTransition(GameContextSystem.ContextGroupUid contextGroupUid)
    {
        // A target context uid of 0 is what the back-transition logger reports as a back
        // transition with no specific target.
        _contextSystem.GetContextGroup((uint)contextGroupUid).RequestBackTransition(0, 0);
    }
}
