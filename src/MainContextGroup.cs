/*
 * Registers every main-flow screen with the domain and builds its context on demand. Each enum
 * value is registered in the constructor and matched by one case in CreateContext, which returns a
 * new instance on every call. A value registered without a matching case reaches the default case
 * and throws.
 */
using System;
using GameFlowSystem;

public class MainContextGroup : ContextGroup
{
    /// <summary>
    /// Values run from MainMenu = 1 to LegalTextMenu = 14 in declaration order, so Gameplay is 13,
    /// and 0 matches no member. Callers pass these values as ids, as ProceedQuit does for MainMenu
    /// and EpisodeSelectMenu, so inserting a member in the middle renumbers every member after it.
    /// </summary>
    public enum ContextUid : uint
    {
        MainMenu = 1,
        EpisodeSelectMenu,
        CharacterSelectMenu,
        CompeteMenu,
		InviteFriends,
        Leaderboard,
		CourseCreatorMenu,
		CourseMenu,
		CourseThemeSelect,
		CourseLayoutSelect,
		CourseEditor,
		SplashScreen,
        Gameplay,
        LegalTextMenu
    }

    public MainContextGroup(Domain domain) : 
    base(domain)
    {
        RegisterContextUid((uint)ContextUid.MainMenu);
        RegisterContextUid((uint)ContextUid.EpisodeSelectMenu);
        RegisterContextUid((uint)ContextUid.CharacterSelectMenu);
		RegisterContextUid((uint)ContextUid.CompeteMenu);
        RegisterContextUid((uint)ContextUid.InviteFriends);
		RegisterContextUid((uint)ContextUid.Leaderboard);
		RegisterContextUid((uint)ContextUid.CourseCreatorMenu);
		RegisterContextUid((uint)ContextUid.CourseMenu);
		RegisterContextUid((uint)ContextUid.CourseThemeSelect);
		RegisterContextUid((uint)ContextUid.CourseLayoutSelect);
		RegisterContextUid((uint)ContextUid.CourseEditor);
		RegisterContextUid((uint)ContextUid.SplashScreen);
        RegisterContextUid((uint)ContextUid.Gameplay);
        RegisterContextUid((uint)ContextUid.LegalTextMenu);
    }

	/// <summary>
	/// The cases are not in enum order, which makes no difference to the switch. For example, uid 2
	/// casts to EpisodeSelectMenu and yields a new EpisodeSelectMenuContext, while uid 0 or 15
	/// reaches the default case and throws.
	/// </summary>
	protected override Context CreateContext(uint aContextUid)
    {
        Context context;

        switch ((ContextUid)aContextUid)
        {
            case ContextUid.MainMenu:
                context = new MainMenuContext(Domain);
                break;

            case ContextUid.EpisodeSelectMenu:
                context = new EpisodeSelectMenuContext(Domain);
                break;

            case ContextUid.CharacterSelectMenu:
                context = new CharacterSelectMenuContext(Domain);
                break;

            case ContextUid.LegalTextMenu:
                context = new LegalMenuContext(Domain);
                break;

            case ContextUid.CompeteMenu:
                context = new CompeteMenuContext(Domain);
                break;

            case ContextUid.InviteFriends:
                context = new InviteFriendsContext(Domain);
                break;

			case ContextUid.Leaderboard:
                context = new LeaderboardContext(Domain);
                break;
			
			case ContextUid.CourseCreatorMenu:
                context = new CourseCreatorMenuContext(Domain);
                break;
			
			case ContextUid.CourseMenu:
                context = new CourseMenuContext(Domain);
                break;
			
			case ContextUid.CourseThemeSelect:
                context = new CourseThemeSelectContext(Domain);
                break;
			
			case ContextUid.CourseLayoutSelect:
                context = new CourseLayoutSelectContext(Domain);
                break;
			
			case ContextUid.CourseEditor:
                context = new CourseEditorContext(Domain);
                break;
			
			case ContextUid.SplashScreen:
                context = new SplashScreenContext(Domain);
                break;
				
            case ContextUid.Gameplay:
                context = new GameplayContext(Domain);
                break;

            default:
                throw new InvalidOperationException("Invalid context uid");
        }

        return context;
    }
}
