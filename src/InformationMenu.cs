/*
 * Turns the information screen's button presses into events for an owning controller, sending an
 * Options analytics event first for most of them. Only the credits button is handled here, by
 * activating the credits panel.
 */
using UnityEngine;

public class InformationMenu : MonoBehaviour
{
    public event System.EventHandler BackPressed;
    public event System.EventHandler ReplayTutorialPressed;
    public event System.EventHandler UrlPressed;
    public event System.EventHandler SocialPlatformPressed;
    public event System.EventHandler TrophiesPressed;
    public event System.EventHandler LegalPressed;

    public UILabel LblSocialPlatform;
	public GameObject CreditsMenu;

    private void Start()
    {
        // The label is optional. When it is assigned, Start overwrites it with a fixed platform
        // name.
        if (LblSocialPlatform != null)
        {
            LblSocialPlatform.text = "Google Play";
        }
    }

    public void OnBackPressed(object sender)
    {
        // Each handler raises its event with EventArgs.Empty, so the owner must subscribe before
        // the button can be pressed.
        BackPressed(sender,System.EventArgs.Empty);
    }

    public void OnReplayTutorialPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);
        ReplayTutorialPressed(sender, System.EventArgs.Empty);
    }

    public void OnUrlPressed(object sender)
    {
        UrlPressed(sender, System.EventArgs.Empty);
    }

    public void OnSocialPlatformPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);
        SocialPlatformPressed(sender, System.EventArgs.Empty);
    }

    public void OnTrophiesPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);
        TrophiesPressed(sender, System.EventArgs.Empty);
    }

    public void OnCreditsPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);
        // Credits do not leave this screen: the panel opens on top and no event is raised.
        CreditsMenu.SetActive(true);
    }

    public void OnLegalPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);
        LegalPressed(sender,System.EventArgs.Empty);
    }
}
