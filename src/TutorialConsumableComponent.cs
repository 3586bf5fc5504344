/*
 * Shows the consumable tutorial popup and lets the player take exactly one free boost. Enter hooks
 * up the popup's buttons, shows the tutorial banner and writes each boost's count on its label. It
 * also hides the Next button, the fly-by menu and the consumable UI. The first boost tapped adds
 * one unit, refreshes its label, stops the consumable tutorial and closes the popup a second
 * later. ClosePauseMenu restores the hidden UI and ends the Popup context, and Leave then removes
 * the banner and the listeners.
 */
using UnityEngine;
using GameFlowSystem;

public class TutorialConsumableComponent : ContextComponent
{
	TutorialConsumablePopup _tutorialMenu;

    public TutorialConsumableComponent() :
    base(new ActionTaskCount(aStack: 1, aQueue: 1), ContextRunScope.eRunWhenActive)
    {
        // Nothing to do.
    }
		
	/// <summary>
	/// Shared by all three boost handlers, so only the first tap on any boost grants a unit. Enter
	/// resets it each time the popup opens.
	/// </summary>
	bool _1Bought;
	
    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        CameraManager.Instance.OnPopup(true);
		
		// init popup
		_tutorialMenu = GameManager.Instance.UIManager.TutorialConsumablePopup;
		
		// register listeners
		_tutorialMenu.NextPressed += OnNextPressed;
		_tutorialMenu.Boost1Pressed += OnBoost1Pressed;
        _tutorialMenu.Boost2Pressed += OnBoost2Pressed;
        _tutorialMenu.Boost3Pressed += OnBoost3Pressed;

		NGUITools.SetActive(_tutorialMenu.gameObject, true);
		
		TutorialManager.Instance.ShowBanner(
			"Tutorial_CON_Banner_Title", 
			"Tutorial_CON_Banner_Desc",
			true);

		_1Bought = false;
	
        // Set label
        int qty = InventoryManager.Instance.GetRewindQty();
        // A count of zero or less shows "+"; for example, a rewind count of 0 shows "+", and a
        // count of 3 shows "3".
        if (qty <= 0)
            _tutorialMenu.LblBoost1.text = "+";
        else
            _tutorialMenu.LblBoost1.text = qty.ToString();
        qty = InventoryManager.Instance.GetEnergyDrinkQty();
        if (qty <= 0)
            _tutorialMenu.LblBoost2.text = "+";
        else
            _tutorialMenu.LblBoost2.text = qty.ToString();
        qty = InventoryManager.Instance.GetTeleportQty();
        if (qty <= 0)
            _tutorialMenu.LblBoost3.text = "+";
        else
            _tutorialMenu.LblBoost3.text = qty.ToString();
		
		_tutorialMenu.BtnNext.gameObject.SetActive(false);
		
		// disable the flybymenu
		GameManager.Instance.UIManager.FlyByMenu.gameObject.SetActive(false);
		GameManager.Instance.ConsumableUI.gameObject.SetActive(false);
        return Domain.DoneTaskHandle;
    }

    protected override TaskHandle Leave(uint aActionTaskUid)
    {
		TutorialManager.Instance.HideBanner();
		NGUITools.SetActive(_tutorialMenu.gameObject, false);
		
		// unregister listeners
		_tutorialMenu.NextPressed -= OnNextPressed;
        _tutorialMenu.Boost1Pressed -= OnBoost1Pressed;
        _tutorialMenu.Boost2Pressed -= OnBoost2Pressed;
        _tutorialMenu.Boost3Pressed -= OnBoost3Pressed;
        return Domain.DoneTaskHandle;
    }

    void OnNextPressed(object sender, System.EventArgs e)
    {
		Logger.Log("Click on next");
        ClosePauseMenu();
    }
	
    void OnBoost1Pressed(object sender, System.EventArgs e)
    {
		Logger.Log("Click on boost1");
		
		if (!_1Bought)
		{
			_1Bought = true;
			
		    // After this adds one, a rewind count of 0 becomes 1, and the label changes from "+"
		    // to "1".
		    InventoryManager.Instance.AdjustRewind(1, true);
			
	        // Update label
	        int qty = InventoryManager.Instance.GetRewindQty();
	        if (qty <= 0)
	            _tutorialMenu.LblBoost1.text = "+";
	        else
	            _tutorialMenu.LblBoost1.text = qty.ToString();

			// Closing is delayed by one second, so the updated count stays visible before the
			// popup goes away. The flag makes any further boost taps during that second do
			// nothing.
			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(ClosePauseMenu, 1.0f, false, false);

			TutorialManager.Instance.StopTutorial(TutorialManager.TutorialIDs.ShowGroupConsumable, TutorialManager.TutorialGroupIDs.GroupConsumable);
		}
    }

    void OnBoost2Pressed(object sender, System.EventArgs e)
    {
		Logger.Log("Click on boost2");
		
		if (!_1Bought)
		{
			_1Bought = true;
	
		    InventoryManager.Instance.AdjustEnergyDrink(1, true);
	
	        // Update label
	        int qty = InventoryManager.Instance.GetEnergyDrinkQty();
	        if (qty <= 0)
	            _tutorialMenu.LblBoost2.text = "+";
	        else
	            _tutorialMenu.LblBoost2.text = qty.ToString();

			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(ClosePauseMenu, 1.0f, false, false);

			TutorialManager.Instance.StopTutorial(TutorialManager.TutorialIDs.ShowGroupConsumable, TutorialManager.TutorialGroupIDs.GroupConsumable);
		}
    }
	
    void OnBoost3Pressed(object sender, System.EventArgs e)
    {
		Logger.Log("Click on boost3");
		
		if (!_1Bought)
		{
			_1Bought = true;

		    InventoryManager.Instance.AdjustTeleport(1, true);
	
	        int qty = InventoryManager.Instance.GetTeleportQty();
	        if (qty <= 0)
	            _tutorialMenu.LblBoost3.text = "+";
	        else
	            _tutorialMenu.LblBoost3.text = qty.ToString();

			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(ClosePauseMenu, 1.0f, false, false);
			TutorialManager.Instance.StopTutorial(TutorialManager.TutorialIDs.ShowGroupConsumable, TutorialManager.TutorialGroupIDs.GroupConsumable);
		}
    }
	
    /// <summary>
    /// Undoes Enter's hiding of the fly-by menu and consumable UI before ending the Popup context.
    /// It is reached from Next or from the one-second callback.
    /// </summary>
    void ClosePauseMenu()
    {
		// show the flyby menu
		GameManager.Instance.UIManager.FlyByMenu.gameObject.SetActive(true);
		GameManager.Instance.ConsumableUI.gameObject.SetActive(true);
	
        CameraManager.Instance.OnPopup(false);
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

}
