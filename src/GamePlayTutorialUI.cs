/*
 * Shows one in-game tutorial hint at a time on a sliding NGUI tween. Start hides the panel, fills
 * its labels with uppercase localized text and mirrors the hint layouts for right-handed touch
 * zones. SlideIn activates the panel, turns on only the child matching the requested hint and
 * slides it in. SlideOut slides it back, and for the air control hint it restores the energy drink
 * UI that SlideIn hid once the tween finishes.
 */
using UnityEngine;

public class GamePlayTutorialUI : MonoBehaviour {
    public enum GameplayTutorialId
    {
        Run,
        Jump,
        Slide,
        AirControl,
        SwitchControlScheme
    }
    public TweenPosition tweenPosition;
    public GameObject idle;
    public GameObject jump;
    public GameObject slide;
    public GameObject run;
    public GameObject airControl;
    public UILabel jumpLabel;
    public UILabel slideLabel;
    public UILabel runLabel;
    public UILabel airControlLabel;
    void Start()
    {
        gameObject.SetActive(false);
        jumpLabel.text = Localization.Get("Tutorial_Jump").ToUpper();
        slideLabel.text = Localization.Get("Tutorial_Slide").ToUpper();
        runLabel.text = Localization.Get("Tutorial_Run").ToUpper();
        airControlLabel.text = Localization.Get("Tutorial_AirControl").ToUpper();
        if (UserPreferencesManager.Instance.TouchZoneHandedness == AvatarController.TouchZoneHandedness.RightHanded)
        {
            Reverse();
        }
    }
	/// <summary>
	/// idle is always switched off, and SwitchControlScheme leaves every hint child off, so only
	/// the panel itself slides in.
	/// </summary>
	public void SlideIn(GameplayTutorialId id)
    {
        gameObject.SetActive(true);
        switch(id)
        {
            case GameplayTutorialId.Run:      
                idle.SetActive(false);           
                run.SetActive(true);
                jump.SetActive(false);
                slide.SetActive(false);
                airControl.SetActive(false);
            break;
            case GameplayTutorialId.Jump:       
                idle.SetActive(false);     
                run.SetActive(false);
                jump.SetActive(true);
                slide.SetActive(false);
                airControl.SetActive(false);
                break;
            case GameplayTutorialId.Slide:
                idle.SetActive(false);  
                run.SetActive(false);
                jump.SetActive(false);
                slide.SetActive(true);
                airControl.SetActive(false);
                break;
            case GameplayTutorialId.AirControl:
                idle.SetActive(false);  
                run.SetActive(false);
                jump.SetActive(false);
                slide.SetActive(false);
                airControl.SetActive(true);
                // Hidden here and shown again by SlideOutended after the air control hint slides
                // out.
                GameManager.Instance.ConsumableUI.TutorialHideEnergyDrink();
                break;
            case GameplayTutorialId.SwitchControlScheme:
                idle.SetActive(false);  
                run.SetActive(false);
                jump.SetActive(false);
                slide.SetActive(false);
                airControl.SetActive(false);
                break;
            default:
                break;
        }

        tweenPosition.PlayForward();
	}

    public void SlideOut()
    {
        tweenPosition.PlayReverse();
        // Checked before the tween finishes, while the air control child is still active from
        // SlideIn.
        if (airControl.activeSelf)
        {
            tweenPosition.AddOnFinished(SlideOutended);
        }
    }

    public void SlideOutended()
    {
        // Does nothing when GameManager has no ConsumableUI.
        if(GameManager.Instance.ConsumableUI != null)
        {
            GameManager.Instance.ConsumableUI.TutorialShowEnergyDrink();
        }
    }

    /// <summary>
    /// Calls Reverse on the TutorialUIReverser of each hint child except idle, so each of those
    /// children needs that component.
    /// </summary>
    public void Reverse()
    {
        run.transform.GetComponent<TutorialUIReverser>().Reverse();
        jump.transform.GetComponent<TutorialUIReverser>().Reverse();
        slide.transform.GetComponent<TutorialUIReverser>().Reverse();
        airControl.transform.GetComponent<TutorialUIReverser>().Reverse();
    }
}
