/*
 * Shows a not-enough-energy popup whose title and description are picked at random from five
 * paired localization keys. On OK it ends the popup and sends the main flow to character
 * selection. A nested component added in the constructor chooses the index when the context
 * enters, and GetTitle and GetDescription both read that one index, so the title and description
 * come from the same pair.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the NotEnoughEnergyPopup view. This popup is shown when the players select a character lacking enough energy to play a race or in the Courses.
/// </summary>
public class NotEnoughEnergyPopupContext : BaseMainMenuPopupContext
{
    private string[] titles = new string[]{ "Not_Enough_Energy_Title01",
                                                "Not_Enough_Energy_Title02",
                                                "Not_Enough_Energy_Title03",
                                                "Not_Enough_Energy_Title04",
                                                "Not_Enough_Energy_Title05" };
    /// <summary>
    /// Must hold at least as many keys as the titles array, since the index range is taken from
    /// titles.Length.
    /// </summary>
    private string[] description = new string[]{ "Not_Enough_Energy_Desc01",
                                                    "Not_Enough_Energy_Desc02",
                                                    "Not_Enough_Energy_Desc03",
                                                    "Not_Enough_Energy_Desc04",
                                                    "Not_Enough_Energy_Desc05" };
    private TextSelectComponent _textSelectComponent;
    
	public NotEnoughEnergyPopupContext(GameFlowSystem.Domain domain)
	: base(domain, true)
	{
        _textSelectComponent = new TextSelectComponent(titles.Length);
        Add(_textSelectComponent);
	}
    protected override string GetTitle()
    {
        int index = _textSelectComponent.SelectedIndex;
        return SpecialFont.CheckStringToReplaceIn(Localization.Get(titles[index]));
    }

    protected override string GetDescription()
    {
        int index = _textSelectComponent.SelectedIndex;
        return SpecialFont.CheckStringToReplaceIn(Localization.Get(description[index]));
    }
    protected override string GetNoBtn()
    {
        return null;
    }
    protected override string GetYesBtn()
    {
        return Localization.Get("Global_OK");
    }

    protected override void OnYesPressed(object sender, EventArgs e)
	{
        ClosePopup();
	}

    private void ClosePopup()
	{
		UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
		// The popup end is requested before the switch to the character select menu.
		UnityService<GameFlowService>.Instance.RequestMainTransition(MainContextGroup.ContextUid.CharacterSelectMenu);
	}

    private class TextSelectComponent : GameFlowSystem.ContextComponent
    {
        /// <summary>
        /// Exclusive upper bound for the random index, fixed at construction.
        /// </summary>
        private int _rangeValue;
        public int SelectedIndex { get; set; }
        public TextSelectComponent(int rangeValue) : 
            base(new GameFlowSystem.ContextComponent.ActionTaskCount(0, 0, 1, 0, 0, 0), 
                GameFlowSystem.ContextRunScope.eRunWhenActive)
        {
            this._rangeValue = rangeValue;
        }

        protected override GameFlowSystem.TaskHandle Enter(System.UInt32 aActionTaskUid)
        {
            // Random.Range with int bounds excludes the maximum, so five titles give an index from
            // 0 to 4. Before Enter runs, SelectedIndex is 0.
            SelectedIndex = UnityEngine.Random.Range(0, this._rangeValue);
            return Domain.DoneTaskHandle;
        }
    }
}
