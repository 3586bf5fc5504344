/*
 * Pause screen handlers share the GameManager.WidgetsAcceptInputs gate: a press is ignored unless
 * widgets accept input. Most handlers clear the flag before raising their event, so a second tap
 * cannot trigger another action before input is re-enabled. While the menu is active, Update hides
 * the energy drink, rewind and teleport consumable buttons every frame.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public PauseMenuConfirmationPopupData ConfirmPopup;
    public GameObject OptionsButton;
    public UIButton BtnRestart;
    public UILabel LblConfirmText;

    public GameObject PopupObjective;
    public GameObject GroupGoal1;
    public GameObject GroupGoal2;
    public GameObject AllGoalsDone;
    public UILabel LblGoal1;
    public UILabel LblGoal2;
    public UISprite Checkbox1;
    public UISprite Checkbox2;
    public UILabel LblProgress1;
    public UILabel LblProgress2;

    #region Events
    public event System.EventHandler ResumePressed;
    public event System.EventHandler RestartPressed;
    public event System.EventHandler OptionsPressed;
    public event System.EventHandler ShopPressed;
    public event System.EventHandler QuitPressed;
    public event System.EventHandler ConfirmYesPressed;
    public event System.EventHandler ConfirmNoPressed;
    #endregion

    #region Public User Methods
    public void OnResumePressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.GameplayPaused_Resume);

            // Resume leaves the gate open, so the resumed game takes input at once.
            GameManager.Instance.WidgetsAcceptInputs = true;
            ResumePressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnRestartPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.GameplayPaused_Restart);

            GameManager.Instance.WidgetsAcceptInputs = false;
            RestartPressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnOptionsPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);

            GameManager.Instance.WidgetsAcceptInputs = false;
            OptionsPressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnQuitPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.GameplayPaused_QuitLevel);

            GameManager.Instance.WidgetsAcceptInputs = false;
            QuitPressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnConfirmYesPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            // Yes deactivates the whole UIManager object and this menu before raising the event,
            // so no menu stays visible or clickable while the owner acts on the confirmation.
            GameManager.Instance.WidgetsAcceptInputs = false;
            NGUITools.SetActive(GameManager.Instance.UIManager.gameObject, false);
            NGUITools.SetActive(gameObject, false);
            ConfirmYesPressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnConfirmNoPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            GameManager.Instance.WidgetsAcceptInputs = false;
            ConfirmNoPressed(sender, System.EventArgs.Empty);
        }
    }

    public void OnShopPressed(object sender)
    {
        if (GameManager.Instance.WidgetsAcceptInputs)
        {
            GameManager.Instance.WidgetsAcceptInputs = false;
            ShopPressed(sender, System.EventArgs.Empty);
        }
    }
    #endregion

    private void Update()
    {
        // Repeating this every frame keeps the buttons hidden even if something shows them during
        // the pause. A missing ConsumableUI is skipped.
        ConsumableUI consumableUI = GameManager.Instance.ConsumableUI;
        if (consumableUI != null)
        {
            consumableUI.SetButtonVisble(ConsumableUI.eButtons.EnergyDrink, false);
            consumableUI.SetButtonVisble(ConsumableUI.eButtons.Rewind, false);
            consumableUI.SetButtonVisble(ConsumableUI.eButtons.Teleport, false);
        }
    }

}
