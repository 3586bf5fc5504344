/*
 * Drives the store screen: it builds one scrolling grid of store item prefabs per tab from
 * CatalogManager data and shows one tab at a time. It keeps the items' display in sync with
 * currency, purchase, catalog and connectivity changes. Items are instantiated only on the first
 * SetupUI call that yields any, and later calls just re-run SetData on them. LateUpdate picks the
 * tab to show from Subcontext, and tab buttons call ActivateGrid. Restoring purchases goes from
 * RestoreConfirm to OnRetrieveCompletedTransactionsClicked and then to the restore callbacks,
 * which fill RestoreResult.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Attachments;

public class StoreMenu : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started store menu.
    /// </summary>
    public static StoreMenu Instance;
    //the delegate to handle when the back button is pressed
    public event EventHandler BackPressed;

    //this list of prefabs to be populated at runtime
    public List<GameObject> StoreItemGameObject;

    /// <summary>
    /// Used only as the initial x position of each instance, so with 400 the third item (i = 2)
    /// starts at x = 800 before the grid repositions it.
    /// </summary>
    public float DistanceBetweenStoreItemInPixel = 400;
    
    //title shown when there is no today's special
    public GameObject StoreTitle;

    //this is a catch all object that explains today's specials
    public GameObject TodaysSpecialStoreItemGameObject;

    //This handler created the prefabs at runtime
    public UIGrid StoreItemUIGridConsumables;
    public UIGrid StoreItemUIGridSpecialItems;
    public UIGrid StoreItemUIGridCharacters;
    public UIGrid StoreItemUIGridSoftCurrency;
    public UIGrid StoreItemUIGridHardCurrency;

    /// <summary>
    /// Indexed by (int)GridType and sized by Count, so only the five real tabs have slots. None
    /// lies past Count, which is why ActivateGrid(None) matches no index and hides every grid.
    /// </summary>
    private UIGrid[] storeItemUIGridHandlerArray = new UIGrid[(int)GridType.Count];

    public GameObject BtnConsumables;
    public GameObject BtnSpecialItems;
    public GameObject BtnCharacters;
    public GameObject BtnSoftCurrency;
    public GameObject BtnHardCurrency;
    /// <summary>
    /// Tab buttons share the grid indices, and the button of the selected tab is hidden while the
    /// others are shown.
    /// </summary>
    private GameObject[] btnPadHandlerArray = new GameObject[(int)GridType.Count];

    public GameObject RestoreConfirm;
    public GameObject RestoreResult;

    public GameObject LoadingStoreOverlay;
    public UIScrollView ScrollView;

    public UILabel LblSelectedTab;

    public GameObject UltimatePackPopup;
    //the object that holds the currency labels, the one on the top right corner of the screen.
    public CurrencyLabel HardCurrencyLabel;
    public CurrencyLabel SoftCurrencyLabel;

    /// <summary>
    /// Every item built across all grids. An empty list is what tells SetupUI to build rather than
    /// refresh.
    /// </summary>
    private List<UIStoreItem> _uiStoreItems = new List<UIStoreItem>();

    /// <summary>
    /// Applied on every tab switch, so each tab opens scrolled to the same start.
    /// </summary>
    private readonly Vector2 INITIAL_SCROLL_OFFSET = new Vector2(600f, 0f);
    private readonly Vector3 INITIAL_SCROLL_POSITION = new Vector3(-600f, -240f, 0f);

    public enum GridType
    {
        Consumables, SpecialItems, Characters, SoftCurrency, HardCurrency, Count, None
    }
    private GridType currentGridTypeSelection = GridType.None;


    //check for user connection validity.
    private bool _wasConnectedToInternet = false;

    private bool _isLoadingScreen = false;

    void Start()
    {
        Instance = this;

        storeItemUIGridHandlerArray[(int)GridType.Consumables] = StoreItemUIGridConsumables;
        storeItemUIGridHandlerArray[(int)GridType.SpecialItems] = StoreItemUIGridSpecialItems;
        storeItemUIGridHandlerArray[(int)GridType.Characters] = StoreItemUIGridCharacters;
        storeItemUIGridHandlerArray[(int)GridType.SoftCurrency] = StoreItemUIGridSoftCurrency;
        storeItemUIGridHandlerArray[(int)GridType.HardCurrency] = StoreItemUIGridHardCurrency;

        btnPadHandlerArray[(int)GridType.Consumables] = BtnConsumables;
        btnPadHandlerArray[(int)GridType.SpecialItems] = BtnSpecialItems;
        btnPadHandlerArray[(int)GridType.Characters] = BtnCharacters;
        btnPadHandlerArray[(int)GridType.SoftCurrency] = BtnSoftCurrency;
        btnPadHandlerArray[(int)GridType.HardCurrency] = BtnHardCurrency;

        // Inventory listeners live from Start to OnDestroy and keep firing while the menu is
        // disabled. The catalog and purchase subscriptions in OnEnable apply only while it is
        // active.
        InventoryManager.Instance.AddHardCurrencyChangedListener(OnHardCurrencyMoneyChangedDelegate);
        InventoryManager.Instance.AddSoftCurrencyChangedListener(OnSoftCurrencyMoneyChangedDelegate);
        InventoryManager.Instance.AddEnergyDrinkQtyChangedListener(OnEnergyDrinkQtyChangedDelegate);
        InventoryManager.Instance.AddRewindQtyChangedListener(OnRewindQtyChangedDelegate);
        InventoryManager.Instance.AddTeleportQtyChangedListener(OnTeleportQtyChangedDelegate);
        InventoryManager.Instance.AddTakeTwoQtyChangedListener(OnTakeTwoQtyChangedChangedDelegate);

        //populate the store items
        SetupUI();
        //by default no prefab is selected
        ActivateGrid(GridType.None);
    }

    private bool _isApplicationQuitting;

    void OnEnable()
    {
        // Cleared on each enable so ToggleLoadingStoreOverlay works again after a previous quit
        // signal.
        _isApplicationQuitting = false;

        if (CameraManager.Instance != null)
        {
            CameraManager.Instance.OnPopup(true);
        }
        //Event subscription
        CatalogManager.Instance.OnCatalogUpdated += OnCatalogUpdatedDelegate;
        // The restore result callbacks are attached only while the menu is enabled, so a restore
        // that finishes while it is disabled shows no result popup.
        InAppPurchasesManager.Instance.OnPurchaseSucceeded += OnIAPSucceededDelegate;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFinished += OnRestoreSuccess;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFailed += OnRestoreFail;

        //check if the player is connected to Internet.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);

        // Hides the overlay and cancels its pending timeout on every enable, as OnDisable does
        // too.
        ToggleLoadingStoreOverlay(false);

        SetupUI();
    }

    void OnDisable()
    {
        CameraManager.Instance.OnPopup (false);

        //Event unsubscription
        CatalogManager.Instance.OnCatalogUpdated -= OnCatalogUpdatedDelegate;
        InAppPurchasesManager.Instance.OnPurchaseSucceeded -= OnIAPSucceededDelegate;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFinished -= OnRestoreSuccess;
        InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFailed -= OnRestoreFail;

        ToggleLoadingStoreOverlay(false);
    }
    
    void OnCatalogUpdatedDelegate()
    {
        SetupUI();
    }

	//uses the store item array attached to the store item to populate the grid with a list of prefabs.
	//storeItemArray.Length gives us the number of store item in the array, which is set when we retrieve data from the server
    //in catalog.cs
    public void SetupUI()
    {
        //only create store items once, set them once.
        if (_uiStoreItems.Count == 0)
        {
            SetupTodaysSpecial(CatalogManager.Instance.GetTodaysSpecialCatalogData(), TodaysSpecialStoreItemGameObject);
            SetupScrollingList(CatalogManager.Instance.GetConsumablesCatalogData(), StoreItemUIGridConsumables);
            SetupScrollingList(CatalogManager.Instance.GetSpecialItemsCatalogData(), StoreItemUIGridSpecialItems);
            SetupScrollingList(CatalogManager.Instance.GetCharactersAndCostumesCatalogData(), StoreItemUIGridCharacters);
            SetupScrollingList(CatalogManager.Instance.GetSoftCurrencyCatalogData(), StoreItemUIGridSoftCurrency);
            SetupScrollingList(CatalogManager.Instance.GetHardCurrencyCatalogData(), StoreItemUIGridHardCurrency);
        }
        else
        {
            // Refresh path: only grid items are updated here, and today's special is set only on
            // the build path.
            foreach (UIStoreItem item in _uiStoreItems)
            {
                item.SetData();
            }
        }
    }

    /// <summary>
    /// Set from outside to ask for a tab; LateUpdate reads it and puts it back to Default.
    /// </summary>
    public StoreContext.Subcontext Subcontext { get; set; }
    
    void Update() {

        bool is_connected = GameManager.ConnectedToInternet;
        // Acts only when connectivity changes. Losing it requests the NoConnection popup, and
        // either change runs SetupUI.
        if (_wasConnectedToInternet != is_connected) {

            _wasConnectedToInternet = is_connected;
            if (is_connected == false) {

                UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
            }

            SetupUI();
        }

    }

    void LateUpdate()
    {
        // Runs when no tab is selected yet or a tab was requested. For example, Subcontext
        // HardCurrency opens the HardCurrency tab, and Default with no selection opens
        // Consumables. Resetting Subcontext afterwards makes each request apply once.
        if ( currentGridTypeSelection == GridType.None || Subcontext != StoreContext.Subcontext.Default)
        {
            if (Subcontext == StoreContext.Subcontext.SoftCurrency)
            {
                ActivateGrid(StoreMenu.GridType.SoftCurrency);
            }
            else if (Subcontext == StoreContext.Subcontext.HardCurrency)
            {
                ActivateGrid(StoreMenu.GridType.HardCurrency);
            }
            else
            {
                ActivateGrid(StoreMenu.GridType.Consumables);
            }
            
            Subcontext = StoreContext.Subcontext.Default;
        }
    }

	//remove listener and unsubscribe to all cross context communication
    void OnDestroy()
    {
        // Mirrors the listeners added in Start.
        InventoryManager.Instance.RemoveHardCurrencyChangedListener(OnHardCurrencyMoneyChangedDelegate);
        InventoryManager.Instance.RemoveSoftCurrencyChangedListener(OnSoftCurrencyMoneyChangedDelegate);
        InventoryManager.Instance.RemoveEnergyDrinkQtyChangedListener(OnEnergyDrinkQtyChangedDelegate);
        InventoryManager.Instance.RemoveRewindQtyChangedListener(OnRewindQtyChangedDelegate);
        InventoryManager.Instance.RemoveTeleportQtyChangedListener(OnTeleportQtyChangedDelegate);
        InventoryManager.Instance.RemoveTakeTwoQtyChangedListener(OnTakeTwoQtyChangedChangedDelegate);
    }

	//when hard currency changed call setup UI to update display
    void OnHardCurrencyMoneyChangedDelegate(int amount)
    {
        SetupUI();
    }

	//when soft currency changed call setup UI to update display
    void OnSoftCurrencyMoneyChangedDelegate(int amount)
    {
        SetupUI();
    }

	//when purchase successful call setup UI to update display
    void OnIAPSucceededDelegate(PurchaseReceipt receipt)
    {
        SetupUI();
    }

	//consumable count changes need no display update
    void OnEnergyDrinkQtyChangedDelegate(int amount)
    {
    }

	//consumable count changes need no display update
    void OnRewindQtyChangedDelegate(int amount)
    {
    }

	//consumable count changes need no display update
    void OnTeleportQtyChangedDelegate(int amount)
    {
    }

	//consumable count changes need no display update
    void OnTakeTwoQtyChangedChangedDelegate(int amount)
    {
    }
     

	//given the store item array, load prefabs on scrolling list to set store specials
	//this is how consumables, characters and special item catelog is set to the store.
    void SetupScrollingList(StoreItem[] storeItemArray, UIGrid grid)
    {
        // The prefab is chosen by casting the item's Type to int, so StoreItemGameObject must be
        // ordered to match that enum.
        for (int i = 0; i < storeItemArray.Length; i++)
        {
            GameObject newInstance = Instantiate(StoreItemGameObject[(int)storeItemArray[i].Type],
                                                    new Vector3(i * DistanceBetweenStoreItemInPixel, 0, 0), Quaternion.identity) as GameObject;
            // Prefixes a 1-based index, so the third item's name starts with "3_".
            newInstance.name = string.Format("{0}_{1}", i + 1, newInstance.name);
            // Setting transform.parent keeps the world scale, so the local scale is reset to one
            // afterwards.
            newInstance.transform.parent = grid.transform;
            newInstance.transform.localScale = Vector3.one;
            // Lets a drag on any item scroll the shared ScrollView, and every item prefab must
            // carry a UIDragScrollView.
            newInstance.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            //cache reference to display data.
            UIStoreItem uiStoreItem = newInstance.GetComponent<UIStoreItem>();

            // An instance without UIStoreItem stays in the grid but is neither tracked nor
            // refreshed.
            if (uiStoreItem != null)
            {
                uiStoreItem.StoreItem = storeItemArray[i];

                _uiStoreItems.Add(uiStoreItem);
                uiStoreItem.SetData();

            }
        }

        // Lays the children out immediately, replacing the x positions given at instantiation.
        grid.repositionNow = true;
        grid.Reposition();
    }

	//refreshes the display data of the already instantiated store items.
    public void SetStoreItemsData()
    {
        foreach (UIStoreItem item in _uiStoreItems)
        {
            item.SetData();
        }
    }

	//specifically used by TodaysSpecial to set data. If todaysSpecialStoreitemArray has any objects 
	//then the store title is invisible this is because the only way
	//for the todaysSpecialStoreitemArray array to have anything in it is today's special is active.
    void SetupTodaysSpecial(StoreItem[] storeItemArray, GameObject todaysSpecialGameObject)
    {
        //today's special is shown only if the catalog has one.
        bool isActivate = storeItemArray != null && storeItemArray.Length > 0;
        // Today's special is shown only when the catalog has at least one entry.
        NGUITools.SetActive(todaysSpecialGameObject, isActivate);

        //the store title is shown only when there is no today's special.
        if (StoreTitle != null)
        {
            StoreTitle.SetActive(!isActivate);
        }

        if (isActivate)
        {
            // Only the first entry is displayed, and any further entries are ignored.
            todaysSpecialGameObject.GetComponent<TodaysSpecial>().StoreItem = storeItemArray[0];
            todaysSpecialGameObject.GetComponent<TodaysSpecial>().SetData();
        }
    }

	//the store has "tabs" (grids) - and this is where we activate and deactivate tabs.
    private void ActivateGrid(GridType gridType)
    {
        // Every tab switch returns the scroll view to the INITIAL_SCROLL_OFFSET and
        // INITIAL_SCROLL_POSITION start.
        ScrollView.ResetPosition();
        ScrollView.GetComponent<UIPanel>().clipOffset = INITIAL_SCROLL_OFFSET;
        ScrollView.transform.localPosition = INITIAL_SCROLL_POSITION;

        currentGridTypeSelection = gridType;

        // Over the five real tabs, the selected grid is shown and its button hidden. With None, no
        // index matches and the label keeps its previous text.
        for (int i = 0; i < (int)GridType.Count; i++)
        {
            bool selected = (i == (int)(gridType));
            NGUITools.SetActive(storeItemUIGridHandlerArray[i].gameObject, selected);
            NGUITools.SetActive(btnPadHandlerArray[i], !selected);

            if (selected && LblSelectedTab != null)
            {
                // Builds the key from the enum name, for example "UI_Store_Tab_HardCurrency_Text".
                LblSelectedTab.text = Localization.Get("UI_Store_Tab_" + gridType.ToString() + "_Text");
            }
        }
    }

	//invoke delegate when back is pressed.
    public void OnBackPressed(object sender)
    {
        // Invoked directly, so a handler must be attached before the back button is used.
        BackPressed(sender, EventArgs.Empty);
    }

    public void OnSoftCurrencyPressed(object sender)
    {
        // Every tab button sends the same Store analytics event.
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.SoftCurrency);
    }

    public void OnHardCurrencyPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.HardCurrency);
    }

    public void OnCharactersPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.Characters);
    }

    public void OnConsumablesPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.Consumables);
    }

    public void OnSpecialItemsPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.SpecialItems);
    }
	
	//restore all purchases from google play or apple store
    public void OnRetrieveCompletedTransactionsClicked(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
       
        // Closes the confirmation, which shows the scrolling list again, before asking
        // CatalogManager to restore. The result then arrives through OnRestoreSuccess or
        // OnRestoreFail.
        RestoreConfirm.GetComponent<RestorePurchaseConfirm>().Close();
        CatalogManager.Instance.RetrieveCompletedTransactions();
    }

    public void OnBuySoftCurrencyPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.SoftCurrency);
    }

    public void OnBuyHardCurrencyPressed(object sender)
    {
        AnalyticManager.Instance.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
        ActivateGrid(GridType.HardCurrency);
    }

    public void SetRestoreConfirmActive(object sender)
    {
        // Polls the same connectivity flag as Update, and offline it shows the NoConnection popup
        // instead of the confirmation.
        if ( GameManager.ConnectedToInternet)
        {
            RestoreConfirm.SetActive(true);
        }
        else
        {
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
        }
    }

	//callback for IAP restore purchases.
    void OnRestoreSuccess()
    {
        // Activating first runs RestoreNotify.OnEnable, which hides the list, before the message
        // is written.
        RestoreResult.SetActive(true);

        RestoreResult.GetComponent<RestoreNotify>().OnSuccess();
    }

	//callback for IAP restore failure.
    void OnRestoreFail(string msg)
    {
        RestoreResult.SetActive(true);

        RestoreResult.GetComponent<RestoreNotify>().OnFail(msg);
    }

    public void ToggleLoadingStoreOverlay(bool on)
    {
        // After OnApplicationQuit nothing changes here, including the calls from OnDisable during
        // shutdown.
        if(!_isApplicationQuitting)
        {
            // Turning on starts a 20 second timed callback that hides the overlay if nothing turns
            // it off first. Turning off cancels that callback.
            if (on && !_isLoadingScreen)
            {
                _isLoadingScreen = true;
                GameManager.Instance.TimedCallbackService.AddNewTimedCallback(CallbackTimeoutLoadingScreen, 20f, false, true);
            }
            else if (!on)
            {
                GameManager.Instance.TimedCallbackService.RemoveTimedCallback(CallbackTimeoutLoadingScreen);
                _isLoadingScreen = false;
            }

            NGUITools.SetActive(LoadingStoreOverlay, on);
        }
    }

    void CallbackTimeoutLoadingScreen()
    {
        // Acts only if the overlay is still flagged as loading when the timeout fires.
        if (_isLoadingScreen)
        {
            _isLoadingScreen = false;
            NGUITools.SetActive(LoadingStoreOverlay, false);
        }
    }

    void OnApplicationQuit()
    {
        _isApplicationQuitting = true;
    }
}
