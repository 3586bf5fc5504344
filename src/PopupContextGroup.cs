/*
 * Registers every popup screen in one context group and builds a fresh context object for each
 * popup when the base group asks for one. The constructor registers each uid from the nested enum,
 * and CreateContext later maps the same uid back to its concrete context class. Adding a popup
 * takes three matching edits: an enum member, a registration call and a switch case. A missing
 * case only shows up at run time, when CreateContext throws for that uid.
 */
using System;
using GameFlowSystem;

public class PopupContextGroup : ContextGroup
{
	public PopupContextGroup(Domain domain) : base(domain)
    {
        // Registration order does not set the numeric values; each uid comes from its enum member.
        // NoConnection is registered before QuitGame here, yet its value is 23 while QuitGame is
        // 20.
        RegisterContextUid((uint)ContextUid.PauseMenu);
        RegisterContextUid((uint)ContextUid.PauseMenuOptions);
        RegisterContextUid((uint)ContextUid.CourseEditorBuy);
        RegisterContextUid((uint)ContextUid.CourseEditorReady);
        RegisterContextUid((uint)ContextUid.CourseEditorQuit);
        RegisterContextUid((uint)ContextUid.CourseEditorSave);
        RegisterContextUid((uint)ContextUid.CourseEditorShare);
		RegisterContextUid((uint)ContextUid.CourseDelete);
		RegisterContextUid((uint)ContextUid.EpisodeSelect_StargateUnlock);
		RegisterContextUid((uint)ContextUid.CharacterSelect_Confirmation_Upgrade);
		RegisterContextUid((uint)ContextUid.CharacterSelect_BuyCostume);
        RegisterContextUid((uint)ContextUid.CourseOfTheDay_FirstAmongFacebookFriends);
        RegisterContextUid((uint)ContextUid.CourseOfTheDay_FirstContestant);
        RegisterContextUid((uint)ContextUid.CourseOfTheDay_FirstContestantPrize);
        RegisterContextUid((uint)ContextUid.OptionsMenu);
        RegisterContextUid((uint)ContextUid.InformationMenu);
        RegisterContextUid((uint)ContextUid.NotEnoughMoney);
        RegisterContextUid((uint)ContextUid.ConfirmPurchase);
        RegisterContextUid((uint)ContextUid.RateThisApp);
        RegisterContextUid((uint)ContextUid.NoConnection);
        RegisterContextUid((uint)ContextUid.QuitGame);
        RegisterContextUid((uint)ContextUid.TutorialPopup);
        RegisterContextUid((uint)ContextUid.TutorialConsumable);
        RegisterContextUid((uint)ContextUid.PurchaseFinished);
        RegisterContextUid((uint)ContextUid.ResultsAreIn);
        RegisterContextUid((uint)ContextUid.NotEnoughEnergyPopup);
    }

    /// <summary>
    /// Members are numbered implicitly from 1, so NotEnoughEnergyPopup is 26. Inserting a member in
    /// the middle renumbers every member after it, which changes any raw uint a caller passes or
    /// stores. Starting at 1 keeps 0 free, and the back-transition logger reads 0 as "no target
    /// context".
    /// </summary>
    public enum ContextUid : uint
    {
        PauseMenu = 1,
        PauseMenuOptions,
        CourseEditorBuy,
        CourseEditorReady,
        CourseEditorQuit,
        CourseEditorSave,
        CourseEditorShare,
		CourseDelete,
		EpisodeSelect_StargateUnlock,
		CharacterSelect_Confirmation_Upgrade,
		CharacterSelect_BuyCostume,
        CourseOfTheDay_FirstAmongFacebookFriends,
        CourseOfTheDay_FirstContestant,
        CourseOfTheDay_FirstContestantPrize,
        OptionsMenu,
        InformationMenu,
        NotEnoughMoney,
        ConfirmPurchase,
        RateThisApp,
        QuitGame,
        TutorialPopup,
        TutorialConsumable,
        NoConnection,
        PurchaseFinished,
        ResultsAreIn,
        NotEnoughEnergyPopup,
    }

    /// <summary>
    /// The uid is cast straight to the enum, so any uint can arrive here. Each recognised uid
    /// returns a newly constructed context bound to the group's Domain. For example, 17 is cast to
    /// NotEnoughMoney and returns a NotEnoughMoneyPopupContext.
    /// </summary>
    protected override Context CreateContext(uint aContextUid)
    {
        switch((ContextUid)aContextUid)
        {
            case ContextUid.PauseMenu:
                return new PauseMenuContext(Domain);
            case ContextUid.PauseMenuOptions:
                return new PauseMenuOptionsContext(Domain);
            case ContextUid.CourseEditorBuy:
                return new CourseEditorBuyContext(Domain);
            case ContextUid.CourseEditorReady:
                return new CourseEditorReadyContext(Domain);
            case ContextUid.CourseEditorQuit:
                return new CourseEditorQuitContext(Domain);
            case ContextUid.CourseEditorSave:
                return new CourseEditorSaveContext(Domain);
            case ContextUid.CourseEditorShare:
                return new CourseEditorShareContext(Domain);
			case ContextUid.CourseDelete:
				return new CourseDeletePopupContext(Domain);
			case ContextUid.EpisodeSelect_StargateUnlock:
				return new EpisodeSelectStargateUnlockContext(Domain);
			case ContextUid.CharacterSelect_Confirmation_Upgrade:
				return new CharacterSelectUpgradeContext(Domain);
			case ContextUid.CharacterSelect_BuyCostume:
				return new CharacterSelectBuyCostumeContext(Domain);
            case ContextUid.CourseOfTheDay_FirstAmongFacebookFriends:
                return new CourseOfTheDayFirstAmongFacebookFriends(Domain);
            case ContextUid.CourseOfTheDay_FirstContestant:
                return new CourseOfTheDayFirstContestantPopupContext(Domain);
            case ContextUid.CourseOfTheDay_FirstContestantPrize:
                return new CourseOfTheDayFirstPrizePopupContext(Domain);
            case ContextUid.OptionsMenu:
                return new OptionsMenuContext(Domain);
            case ContextUid.InformationMenu:
                return new InformationMenuContext(Domain);
            case ContextUid.NotEnoughMoney:
                return new NotEnoughMoneyPopupContext(Domain);
            case ContextUid.ConfirmPurchase:
                return new ConfirmPurchaseContext(Domain);
            case ContextUid.RateThisApp:
                return new RateThisAppPopupContext(Domain);
            case ContextUid.QuitGame:
                return new QuitGamePopupContext(Domain);
            case ContextUid.TutorialPopup:
                return new TutorialPopupContext(Domain);
            case ContextUid.TutorialConsumable:
                return new TutorialConsumableContext(Domain);
            case ContextUid.NoConnection:
                return new NoConnectionPopupContext(Domain);
            case ContextUid.PurchaseFinished:
                return new PurchaseFinishedPopupContext(Domain);
            case ContextUid.ResultsAreIn:
                return new ResultsAreInPopupContext(Domain);
            case ContextUid.NotEnoughEnergyPopup:
                return new NotEnoughEnergyPopupContext(Domain);
        }

        // This is reached for a registered uid with no case and for values outside the enum, such
        // as 0 or 27.
        throw new InvalidOperationException("Invalid context uid");
    }
}
