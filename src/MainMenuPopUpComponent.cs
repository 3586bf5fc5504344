/*
 * Shows a generic popup with up to three buttons, whose handlers and texts are supplied by whoever
 * creates it. The constructor stores the handlers and a fetch delegate, and BindButtons attaches
 * those handlers straight to the menu events. The second Enter task pulls the strings through the
 * delegate and hides every part whose text is empty.
 */
using GameFlowSystem;
using System;
using UnityEngine;

public class MainMenuPopUpComponent : BaseMenuComponent<MainMenuPopUp>
{
    private EventHandler _onYesPressed;
    private EventHandler _onNoPressed;
    private EventHandler _onAlternatePressed;
    private BaseMainMenuPopupContext.FetchPopupInfoDelegate _fetchPopupInfoDelegate;

    /// <summary>
    /// Makes GetWrapperObject pick the tutorial popup object instead of the standard menu popup.
    /// </summary>
    bool _isTutorial;

    public MainMenuPopUpComponent(EventHandler OnYesPressed, EventHandler OnNoPressed, EventHandler OnAlternatePressed, BaseMainMenuPopupContext.FetchPopupInfoDelegate fetchPopupInfoDelegate, bool IsTutorial = false) :
        base(new ContextComponent.ActionTaskCount(0, 0, 2, 1, 0, 0), ContextRunScope.eRunWhenActive)
    {
        _onYesPressed = OnYesPressed;
        _onNoPressed = OnNoPressed;
        _onAlternatePressed = OnAlternatePressed;
        _fetchPopupInfoDelegate = fetchPopupInfoDelegate;
        _isTutorial = IsTutorial;
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0: return base.Enter(aActionTaskUid);
            // Texts are fetched on every entry, so the same component can show new content each
            // time its context is entered.
            case 1:
                {
                    SetPopupData();
                    return Domain.DoneTaskHandle;
                }
            default:
                throw new InvalidOperationException("Invalid action task uid.");
        }
    }

    protected override void BindButtons()
    {
        _menu.YesPressed += _onYesPressed;
        _menu.NoPressed += _onNoPressed;
        _menu.AlternatePressed += _onAlternatePressed;
    }

    protected override void UnbindButtons()
    {
        _menu.YesPressed -= _onYesPressed;
        _menu.NoPressed -= _onNoPressed;
        _menu.AlternatePressed -= _onAlternatePressed;
    }

    protected override GameObject GetWrapperObject()
    {
        // Without a MenuManager, the popup comes from the gameplay UIManager; null is returned
        // when neither exists.
        if (!MenuManager.Instance)
        {
            if (GameManager.Instance.UIManager)
                return _isTutorial ? GameManager.Instance.UIManager.TutorialPopup : GameManager.Instance.UIManager.MenuPopup;

            return null;
        }

        return _isTutorial ? MenuManager.Instance.TutorialPopup : MenuManager.Instance.MainMenuPopUp;
    }

    private void SetPopupData()
    {
        string title = null;
        string description = null;
        string yesButtonLabel = null;
        string noButtonLabel = null;
        string alternateButtonLabel = null;

        // The delegate must assign all five outputs; a null or empty string hides the matching
        // element.
        _fetchPopupInfoDelegate(ref title, ref description, ref yesButtonLabel, ref noButtonLabel, ref alternateButtonLabel);

        NGUITools.SetActive(_menu.TitleLabel.gameObject, !string.IsNullOrEmpty(title));
        _menu.TitleLabel.text = title;
        _menu.DescriptionLabel.text = description;
        // Visibility is toggled on the label's parent, the button, so an empty label removes the
        // whole button; the description label is always shown.
        NGUITools.SetActive(_menu.YesButtonLabel.parent.gameObject, !string.IsNullOrEmpty(yesButtonLabel));
        _menu.YesButtonLabel.text = yesButtonLabel;
        NGUITools.SetActive(_menu.NoButtonLabel.parent.gameObject, !string.IsNullOrEmpty(noButtonLabel));
        _menu.NoButtonLabel.text = noButtonLabel;
        NGUITools.SetActive(_menu.AlternateButtonLabel.parent.gameObject, !string.IsNullOrEmpty(alternateButtonLabel));
        _menu.AlternateButtonLabel.text = alternateButtonLabel;
    }
}
