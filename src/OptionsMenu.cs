/*
 * Options screen with toggles for sound, music, handedness and control scheme, a Facebook
 * connection state and a restore-purchases flow. Each toggle raises an event for the owner to
 * change the preference, then calls SetupUI, which re-reads UserPreferencesManager,
 * FacebookManager and DemonwareManager to redraw checkmarks and labels. Update redraws whenever
 * the Demonware Facebook connection flips. While enabled, the screen listens for
 * InAppPurchasesManager restore results and shows them in a result popup.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    public GameObject BtnMusic;
    public GameObject BtnSFX;

    public UILabel MusicOnOffLabel;
    public UILabel SFXOnOffLabel;
    public UILabel ControlsLeftRightLabel;
    public UILabel ControlSchemeLabel;
    public UILabel FacebookMessage;
    public UITexture FBProfilePicture;
    [System.NonSerialized]
    public Texture2D profilePicture;

	public UISprite SFXCheck;
	public UISprite MusicCheck;
	public UISprite ControlsCheck;
	public UISprite ControlSchemeCheck;
    public UISprite ConnectFacebookCheck;

	public GameObject RestoreConfirmationPopup;
	public GameObject NoConnectionPopup;
	public GameObject RestoreResultPopup;
	
    #region Events
    public event System.EventHandler BackPressed;
    public event System.EventHandler SFXToggled;
    public event System.EventHandler MusicToggled;
    public event System.EventHandler ControlsChanged;
    public event System.EventHandler ControlSchemeChanged;
    public event System.EventHandler FacebookPressed;
    #endregion

    /// <summary>
    /// Holds the last observed connection state. Update compares against it so SetupUI runs once
    /// per change instead of every frame.
    /// </summary>
    private bool _wasFacebookConnected;

    #region MonoBehaviour
    public void Start()
    {
        _wasFacebookConnected = DemonwareManager.Instance.IsFacebookConnected;
		SetupUI();
    }
    
    void OnEnable()
    {
        // Restore listeners are attached only while the screen is enabled, so results that arrive
        // while it is hidden are not shown. SetupUI also runs on each enable to pick up changes
        // made elsewhere.
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFinished += OnRestoreSuccess;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFailed += OnRestoreFail;

        SetupUI();
    }
    
    void OnDisable()
    {
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFinished -= OnRestoreSuccess;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFailed -= OnRestoreFail;
    }

    public void Update()
    {
        bool isFacebookConnected = DemonwareManager.Instance.IsFacebookConnected;
        if (isFacebookConnected != _wasFacebookConnected)
        {
            SetupUI();
            _wasFacebookConnected = isFacebookConnected;
        }
    }

    #endregion

    #region Public User Methods
    public void OnBackPressed(object sender)
    {
        BackPressed(sender, System.EventArgs.Empty);
    }

    public void OnSFXToggled(object sender)
    {
        SFXToggled(sender, System.EventArgs.Empty);
		// SetupUI reads the preference right after the event returns, so the checkmark shows
		// whatever the handler stored.
		SetupUI();
    }

    public void OnMusicToggled(object sender)
    {
        MusicToggled(sender, System.EventArgs.Empty);
		SetupUI();
	}

    public void OnControlsChanged(object sender)
    {
        ControlsChanged(sender, System.EventArgs.Empty);
        SetupUI();
    }

    public void OnControlSchemeChanged(object sender)
    {
        ControlSchemeChanged(sender, System.EventArgs.Empty);
        SetupUI();
    }

    public void OnFacebookPressed(object sender)
    {
        FacebookPressed(sender, System.EventArgs.Empty);
        SetupUI();
    }
    #endregion

    #region Private User Methods
    public void SetupUI()
    {
		// Each row refreshes only when its label is assigned, and its check sprite then mirrors
		// the stored preference. The handedness check is on for right-handed touch zones.
		if(SFXOnOffLabel != null)
		{
			SFXCheck.enabled = UserPreferencesManager.Instance.SFXEnabled;
            SFXOnOffLabel.text = Localization.Get("UI_OptionsMenu_Sound_Text");
        }
			
		if(MusicOnOffLabel != null)
		{
			MusicCheck.enabled = UserPreferencesManager.Instance.MusicEnabled;
            MusicOnOffLabel.text = Localization.Get("UI_OptionsMenu_Music_Text");
        }
			
        if (ControlsLeftRightLabel != null)
        {
            ControlsCheck.enabled = (UserPreferencesManager.Instance.TouchZoneHandedness == AvatarController.TouchZoneHandedness.RightHanded);
            ControlsLeftRightLabel.text = Localization.Get("UI_OptionsMenu_InvertedControls_Text");
		}
			
        if (ControlSchemeLabel != null)
        {
            ControlSchemeCheck.enabled = UserPreferencesManager.Instance.UsingSwipeControls;
		}
			
        if (FacebookMessage != null)
        {
            // Precedence: a disconnect in progress shows logged out. Otherwise, either a Demonware
            // Facebook connection or a Facebook SDK login shows logged in, and anything else shows
            // logged out.
            if (FacebookManager.Instance.IsDisconecting)
            {
                FacebookMessage.text = Localization.Get("UI_OptionsMenu_Facebook_Logged_Out");
                ConnectFacebookCheck.enabled = false;
            }
            else if (DemonwareManager.Instance.IsFacebookConnected)
            {
                FacebookMessage.text = Localization.Get("UI_OptionsMenu_Facebook_Logged_In");
                ConnectFacebookCheck.enabled = true;
            }
            else if (FacebookManager.Instance.IsLoggedIn())
            {
                FacebookMessage.text = Localization.Get("UI_OptionsMenu_Facebook_Logged_In");
                ConnectFacebookCheck.enabled = true;
            }
            else
            {
                FacebookMessage.text = Localization.Get("UI_OptionsMenu_Facebook_Logged_Out");
                ConnectFacebookCheck.enabled = false;
            }
        }

        // profilePicture is public and never set in this class; it is applied on the next SetupUI,
        // and a null texture leaves the previous one in place.
        if (FBProfilePicture != null && 
            profilePicture != null)
        {
            FBProfilePicture.mainTexture = profilePicture;
        }
	}

    private string GetFbMessage()
    {
        string token = FacebookManager.Instance.GetAccessToken();
        if(string.IsNullOrEmpty(token))
        {
            token = "_" + UserPreferencesManager.Instance.FacebookToken;
        }

        if(token.Length > 4)
        {
            token = token.Substring(0, 4) + " " + FacebookManager.Instance.GetUserName();
        }

        return token;
    }
	#endregion
	
	#region Restore purchases
	public void ShowConfirmationPurchasePopup()
	{
		// Offline, the no-connection popup opens instead of the confirmation, so a restore is only
		// offered when GameManager reports internet.
		if(GameManager.ConnectedToInternet)
		{
			if(RestoreConfirmationPopup != null)
			{
	        	RestoreConfirmationPopup.SetActive(true);
			}
		}
		else
		{
			if(NoConnectionPopup !=null )
			{
				NoConnectionPopup.SetActive(true);
			}
		}
	}

	public void HideNoConnectionPopup()
	{
		if(NoConnectionPopup !=null )
		{
			NoConnectionPopup.SetActive(false);
		}
	}

    public void OnRetrieveCompletedTransactionsClicked(object sender)
    {
		// Closes the confirmation popup if it carries RestorePurchaseConfirm, then starts the
		// restore; nothing happens when the popup is unassigned. The result comes back later
		// through OnRestoreSuccess or OnRestoreFail.
		if(RestoreConfirmationPopup != null)
		{
			RestorePurchaseConfirm restorePopup = RestoreConfirmationPopup.GetComponent<RestorePurchaseConfirm>();
			if(restorePopup != null)
			{
				restorePopup.Close();
            }
            CatalogManager.Instance.RetrieveCompletedTransactions();
        }
    }

    void OnRestoreSuccess()
    {
        // Both outcomes activate the result popup before calling RestoreNotify. The failure
        // message is passed on unchanged.
        RestoreResultPopup.SetActive(true);
        RestoreResultPopup.GetComponent<RestoreNotify>().OnSuccess();
    }

    void OnRestoreFail(string msg)
    {
        RestoreResultPopup.SetActive(true);
        RestoreResultPopup.GetComponent<RestoreNotify>().OnFail(msg);
    }
	#endregion
}
