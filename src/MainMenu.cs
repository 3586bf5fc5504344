/*
 * Drives the main menu. Start checks daily rewards, picks the challenge title, starts the Facebook
 * readiness check and loads the Decor scene in the background. Readiness flows through
 * RefreshFacebook into FacebookReady, which requests the current course leaderboard and turns the
 * reply into a status message; a five-second timer shows a not-connected message if nothing
 * arrived. Update polls the background load and, while OnBoot is set and the device is online,
 * resumes an interrupted purchase by consuming it through Google Play billing. Button handlers log
 * analytics and raise events for the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using static Demonware;

public class MainMenu : MonoBehaviour, DemonwareManager.IFacebookReadyHandler
{
    public UILabel LblPlay;
    public UILabel LblCourseOfTheDay;
    public UISprite CourseOfTheDayExclamationMark;
    public UILabel LblMessage;
    public GameObject LblLoadingStoreOverlay;
    public GameObject LoadingGear;
    public GameObject FacebookLoginButton;
    /// <summary>
    /// Start hides the daily reward screen, then lets it show itself if a reward is due. It is
    /// re-checked on resume and on focus, and updated every frame.
    /// </summary>
    public DailyRewardScreen DailyReward;

    /// <summary>
    /// Static flag that gates the interrupted-purchase restore in Update; nothing in this class
    /// clears it.
    /// </summary>
    public static bool OnBoot = true;
	
    /// <summary>
    /// Stops FacebookReady from issuing a second leaderboard request while one is pending.
    /// OnLeaderboardCallback resets it.
    /// </summary>
    private bool _leaderboardRequested = false;
    /// <summary>
    /// Records that a status message was shown, so the five-second timeout does not overwrite a
    /// real result.
    /// </summary>
    private bool _messageSet = false;
    /// <summary>
    /// Keeps RefreshFacebook from registering the readiness callback and the timer more than once.
    /// </summary>
    private bool _waitingForFacebookReady = false;
	/// <summary>
	/// Update runs every frame, so this flag stops it from starting a second consume while one is
	/// in flight. Both consume callbacks clear it.
	/// </summary>
	private bool _restoringPendingTransaction = false;
	
    #region Events
    public event System.EventHandler PlayPressed;
    public event System.EventHandler CompetePressed;
    public event System.EventHandler CourseCreatorPressed;
    public event System.EventHandler OptionsPressed;
    public event System.EventHandler InformationPressed;
    public event System.EventHandler StorePressed;
    public event System.EventHandler CourseOfTheDayPressed;
    #endregion


    #region MonoBehaviour
    void Awake()
    {
		// Hide load store overlay initially
		NGUITools.SetActive(LblLoadingStoreOverlay, true);
		NGUITools.SetActive(LblLoadingStoreOverlay, false);
    }
	
    void Start()
    {
		if(DailyReward)
		{
		    DailyReward.gameObject.SetActive(false);
		    DailyReward.ShowIfNecessary();
		}
		else
		{
			Logger.LogError("Daily Reward is null");
		}
		
        LblPlay.text = Localization.Get("UI_MainMenu_PlayBTN");
        // A course whose end date falls on a Monday gets the weekend challenge title; any other
        // end day gets the course-of-the-day title.
        if (CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate().DayOfWeek == DayOfWeek.Monday)
        {
            LblCourseOfTheDay.text = Localization.Get("UI_WeekendChallenge_Title").ToUpper();
        }
        else
        {
            LblCourseOfTheDay.text = Localization.Get("UI_CourseOfTheDay_Title").ToUpper();
        }
        
        RefreshFacebook();

        LoadEnvironment();

        NotificationLocalManager.Instance.UpdateAllWipeout2TimeNotification();
    }
    #endregion


    #region User Methods
    /// <summary>
    /// Offline, the not-connected message shows at once. Online, FacebookReady runs directly if
    /// readiness is already known. Otherwise the menu registers for the readiness callback and arms
    /// a one-shot five-second timer that shows not-connected unless another message was set first.
    /// </summary>
    public void RefreshFacebook()
    {
        DemonwareManager demonwareManager = DemonwareManager.Instance;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (demonwareManager != null && !_waitingForFacebookReady)
            {
                if (!demonwareManager.IsFacebookStatusReady)
                {
                    // Let's see if we're ready ...
                    _waitingForFacebookReady = true;
                    DemonwareManager.Instance.AddCallbackWhenFacebookReady(this);

                    // If not ready in 5 seconds, we're not connected to internet yet.
                    GameManager.Instance.TimedCallbackService.AddNewTimedCallback(OnShouldSetMessage, 5.0f, false, false);
                }
                else
                {
                    FacebookReady();
                }
            }
        }
        else
        {
            SetMessage(Localization.Get("UI_MainMenu_NotConnected"));
        }    
    }


    // ----- ----- ----- Private User Methods ----- ----- -----
    void LoadEnvironment()
    {
        // Decor is loaded additively only once. After Update stores its environment root on
        // GameManager, later visits just keep that object deactivated.
        if (GameManager.Instance.Environment == null)
        {

            asyncop = Application.LoadLevelAdditiveAsync("Decor");
        }
        else
        {
            GameManager.Instance.Environment.SetActive(false);
        }
    }

    /// <summary>
    /// Every message also hides the loading gear, so the gear spins only until the first result,
    /// timeout or error.
    /// </summary>
    void SetMessage(string message)
    {
        if (LoadingGear != null)
            LoadingGear.SetActive(false);

        if (LblMessage != null)
        {
            LblMessage.text = message;
            _messageSet = true;
        }
    }


    void OnShouldSetMessage()
    {
        if (!_messageSet)
            SetMessage(Localization.Get("UI_MainMenu_NotConnected"));
    }


    /// <summary>
    /// With social connectivity, this hides the login button, shows the gear, clears the message
    /// and re-initialises Facebook with the menu registered for readiness, so FacebookReady runs
    /// again. Without connectivity, the no-connection popup is requested instead.
    /// </summary>
    public void OnFacebookPressed()
    {
        if (GameManager.IsConnectedToSocial)
        {
            FacebookLoginButton.SetActive(false);
            LoadingGear.SetActive(true);
            LblMessage.text = string.Empty;
            DemonwareManager.Instance.AddCallbackWhenFacebookReady(this);
            FacebookManager.Instance.CallFBInit(false); // Ask the FB user to log in again.
            AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_Facebook);
        }
        else
        {
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
        }
    }


    public void OnPlayPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_PLAY);

        PlayPressed(sender,System.EventArgs.Empty);
    }

    public void OnCompetePressed(object sender)
    {
        CompetePressed(this, System.EventArgs.Empty);
    }

    public void OnCourseCreatorPressed(object sender)
    {
        CourseCreatorPressed(this, System.EventArgs.Empty);
    }

    public void OnOptionsPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Options);

        OptionsPressed(this, System.EventArgs.Empty);
    }

    public void OnInformationPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_Info);

        InformationPressed(this, System.EventArgs.Empty);
    }

    public void OnStorePressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);

        StorePressed(this, System.EventArgs.Empty);
    }

    public void OnCourseOfTheDayPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.MainMenu_CourseOfTheDay);

        CourseOfTheDayPressed(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Resuming from pause and regaining focus both re-check the daily reward, which may have
    /// become due while the app was in the background.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
		if(!isPaused)
		{
			if(DailyReward)
			{
	            DailyReward.ShowIfNecessary();
			}
			else
			{
				Logger.LogError("Daily Reward is null");
			}
		}
	}
	
    public void OnApplicationFocus(bool hasFocus)
    {
		if(hasFocus)
		{
			if(DailyReward)
			{
	            DailyReward.ShowIfNecessary();
			}
			else
			{
				Logger.LogError("Daily Reward is null");
			}
        }
    }

    // ----- ----- ----- IFacebookReadyHandler Interface Methods ----- ----- -----
    public void FacebookReady()
    {
        // Clearing the wait flag lets a later RefreshFacebook register again. A user who is not
        // connected gets the login prompt. A connected user triggers one leaderboard request for
        // the current course, unless a request is already pending.
        _waitingForFacebookReady = false;
        DemonwareManager demonwareManager = DemonwareManager.Instance;
        if (demonwareManager != null)
        {
            if (!demonwareManager.IsFacebookConnected)
            {
                SetMessage(Localization.Get("UI_MainMenu_FacebookNotLoggedIn"));
                if (FacebookLoginButton != null)
                {
                    FacebookLoginButton.SetActive(true);
                }
            }
            else if (!_leaderboardRequested)
            {
                if(FacebookLoginButton != null)
                {
                    FacebookLoginButton.SetActive(false);
                }
                int leaderboardId = CourseOfTheDayManager.Instance.GetCurrentLeaderboardId();
                DemonwareManager.Instance.RequestLeaderboardData(leaderboardId, 1, 0, OnLeaderboardCallback, 30.0f);
                _leaderboardRequested = true;
            }
        }
    }

    void OnLeaderboardCallback(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
    {
        // Only the first entry is used. If it is the same object as the player's entry (a
        // reference comparison through the object casts), the player leads; otherwise that entry's
        // nickname and formatted time fill the friend message. An empty list means nobody has
        // played yet. Clearing the flag lets a later FacebookReady request again.
        if (leaderboardEntries.Count > 0)
        {
            LeaderboardReadBuffer entry = leaderboardEntries[0];
            if ((object)entry == (object)playerEntry)
            {
                SetMessage(Localization.Get("UI_MainMenu_CurrentlyHasHigherScore"));
            }
            else
            {
                SetMessage(string.Format(Localization.Get("UI_MainMenu_FriendHasHigherScore"),entry.Nickname,PlayerTimeEntry.GetTimeString(entry.ScoreTime)));
            }
        }
        else
        {
            SetMessage(Localization.Get("UI_MainMenu_NobodyPlayedYet"));
        }
        _leaderboardRequested = false;
    }
    #endregion

    #region public methods
    public void ToggleLoadingStoreOverlay(bool on)
    {
            NGUITools.SetActive(LblLoadingStoreOverlay, on);
    }
    #endregion

    void Update()
    {
		//Update the daily reward behaviour
		if(DailyReward)
		{
			DailyReward.DoUpdate();
		}

        // Before the menu is displayable... get the background loaded
        if(asyncop != null && asyncop.isDone)
        {
            // When the additive load finishes, the _Environment root is found by name, parented
            // under the Bootstrap object, stored on GameManager and hidden. The operation is then
            // dropped so this block runs once.
            GameManager gm = GameManager.Instance;

            // Find the Decor object
            gm.Environment = GameObject.Find("_Environment");

            // Move it into the bootstrap
            gm.Environment.transform.parent = Bootstrap.Instance.transform;
            gm.Environment.SetActive(false);

            // Clear the var
            asyncop = null;
        }

		bool isConnectedToInternet = GameManager.ConnectedToInternet;	

		//Resume incomplete transaction
		if(OnBoot && isConnectedToInternet && !_restoringPendingTransaction)
		{
			// A recorded purchase ID that maps to a real-money catalog item is consumed through
			// Google Play billing, with this menu subscribed to both outcomes. An ID with no
			// matching item is cleared and the inventory saved, so it is not retried.
			string purchaseID = InventoryManager.Instance.GetLastPurchaseID();
        	if(!string.IsNullOrEmpty(purchaseID))
			{
				StoreItem storeItem = CatalogManager.Instance.GetRealMoneyItem(purchaseID);
				if(storeItem != null)
				{
					Logger.Log("Start Restore Purchase: "+purchaseID);
					_restoringPendingTransaction = true;
					InAppPurchasesManager.Instance.OnConsumeSucess += OnConsumeSucess;
					InAppPurchasesManager.Instance.OnConsumeFail += OnConsumeFail;
					GoogleIAB.consumeProduct(storeItem.ItemId);
	            }
				else
				{
					InventoryManager.Instance.SetLastPurchaseID(null);
					InventoryManager.Instance.WriteToFile();
				}
			}
		}
	}

	void OnConsumeFail()
	{
		// The failure path unsubscribes both handlers, so later consume results no longer reach
		// this menu. It then drops the pending ID and saves the inventory without granting
		// anything.
		Logger.Log("Start Restore Purchase OnConsumeFail: "+InventoryManager.Instance.GetLastPurchaseID());
        _restoringPendingTransaction = false;
		InAppPurchasesManager.Instance.OnConsumeSucess -= OnConsumeSucess;
		InAppPurchasesManager.Instance.OnConsumeFail -= OnConsumeFail;
		InventoryManager.Instance.SetLastPurchaseID(null);
		InventoryManager.Instance.WriteToFile();
	}

	void OnConsumeSucess()
	{
		// The item is looked up before the ID is cleared, then granted through PurchaseItem with
		// gift currency and an interrupted-transaction source tag.
		Logger.Log("Start Restore Purchase OnConsumeSucess: "+InventoryManager.Instance.GetLastPurchaseID());
        _restoringPendingTransaction = false;
		InAppPurchasesManager.Instance.OnConsumeSucess -= OnConsumeSucess;
		InAppPurchasesManager.Instance.OnConsumeFail -= OnConsumeFail;
		
		StoreItem storeItem  = CatalogManager.Instance.GetRealMoneyItem(InventoryManager.Instance.GetLastPurchaseID());
		InventoryManager.Instance.SetLastPurchaseID(null);
        CatalogManager.Instance.PurchaseItem(storeItem,StoreItem.CurrencyType.Gift,"Resume_Interupted_Transaction",true);
	}

    // ----- ----- ----- Private Fields ----- ----- -----
    private AsyncOperation asyncop = null;
}
