/*
 * Builds the game's context system from five groups that all share one Domain. It ranks the groups
 * against each other for focus, registers them under fixed group uids, and makes the Main group's
 * Boot context the entry point.
 */
using GameFlowSystem;

public class GameContextSystem : ContextSystem
{
    /// <summary>
    /// These uids are the keys that GameFlowService passes to GetContextGroup. Main is 1 and
    /// SeasonEnd is 5.
    /// </summary>
    public enum ContextGroupUid : uint
    {
        Main = 1,
        Store,
        CourseOfDay,
        Popup,
        SeasonEnd       
    }

    public GameContextSystem()
    {
        ContextGroup main = new MainContextGroup(Domain);
        ContextGroup popup = new PopupContextGroup(Domain);
        ContextGroup store = new StoreContextGroup(Domain);
        ContextGroup courseOfDay = new CourseOfTheDayContextGroup(Domain);
        ContextGroup seasonEnd = new EndSeasonContextGroup(Domain);

        // The popup group is ranked against main, store and course of day. The store group is
        // ranked against main, season end and course of day. The course-of-day and season-end
        // groups are ranked only against main.
        popup.AddFocusPriority(main);
        popup.AddFocusPriority(store);
        
        store.AddFocusPriority(main);
        courseOfDay.AddFocusPriority(main);
        seasonEnd.AddFocusPriority(main);
        
        store.AddFocusPriority(seasonEnd);

        popup.AddFocusPriority(courseOfDay);
        store.AddFocusPriority(courseOfDay);

        // Main must be registered before SetEntryPoint refers to it through its uid.
        Add((uint)ContextGroupUid.Main, main);
        Add((uint)ContextGroupUid.Store, store);
        Add((uint)ContextGroupUid.Popup, popup);
        Add((uint)ContextGroupUid.CourseOfDay, courseOfDay);
        Add((uint)ContextGroupUid.SeasonEnd, seasonEnd);
        SetEntryPoint((uint)ContextGroupUid.Main, (uint)MainContextGroup.ContextUid.SplashScreen);
    }
}
