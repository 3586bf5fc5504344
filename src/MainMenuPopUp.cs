/*
 * Generic yes/no/alternate popup that forwards button presses as events. While enabled, it
 * registers with AndroidBack so the hardware back button acts as No.
 */
using UnityEngine;

public class MainMenuPopUp : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;
    public UILabel YesButtonLabel;
    public UILabel NoButtonLabel;
    public UILabel AlternateButtonLabel;

    public event System.EventHandler YesPressed;
    public event System.EventHandler NoPressed;
    public event System.EventHandler AlternatePressed;

	#region MonoBehaviour
    public void OnEnable()
    {
        AndroidBack.Instance.Register(new System.EventHandler(OnBackPressed));
    }

    public void OnDisable()
    {
        // A new delegate for the same method and instance is equal to the one passed in OnEnable
        // under delegate equality.
        AndroidBack.Instance.Unregister(new System.EventHandler(OnBackPressed));
    }
    #endregion

    private void OnBackPressed(object sender, System.EventArgs e)
    {
        OnNoPressed(sender);
    }

    public void OnYesPressed(object sender)
    {
        YesPressed(sender, System.EventArgs.Empty);
    }

    public void OnNoPressed(object sender)
    {
        NoPressed(sender, System.EventArgs.Empty);
    }

    public void OnAlternatePressed(object sender)
    {
        AlternatePressed(sender, System.EventArgs.Empty);
    }
}
