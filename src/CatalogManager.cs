/*
 * Holds the store catalog and carries out purchases paid with real money, hard currency or soft
 * currency, or given as gifts. A data container injected through SetCatalogDataContainer supplies
 * a real-money list, a regular-price list and an in-game-money list, and the query methods filter
 * or search these by type, ID and store visibility. Handlers hooked up by AddPurchaseDelegates
 * copy server data into the real-money list and raise OnCatalogUpdated, while UpdateFromJSON can
 * overwrite in-game prices and sale data. A purchase records the current item and currency, takes
 * payment or starts the store transaction, then applies each pack item's effect and saves the
 * inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CatalogManager : MonoBehaviour
{
    public static string licenseKeyPart2 = "YOUR_LICENSE_KEY_PART_2";
	public const string STARGATE_UNLOCK_ITEM_ID = "com.wipeout2.unlock_next_seasnon";
	public const string STARTER_PACK_ITEM_ID = "com.wipeout2.starterpack";
	public const string CHARACTER_LEVEL_UPGRADE_1_ID = "character.level.upgrade.1";
	public const string CHARACTER_LEVEL_UPGRADE_5_ID = "character.level.upgrade.5";
	public const string CHARACTER_LEVEL_UPGRADE_10_ID = "character.level.upgrade.10";
	public const string COURSE_OF_THE_DAY_RETRY_ID = "courseOfTheDay.retry";
	/// <summary>
	/// Composite format with two placeholders; string.Format(COSTUME_ID_FORMAT, "a", "b") gives
	/// "costume.a.b".
	/// </summary>
	public const string COSTUME_ID_FORMAT = "costume.{0}.{1}";

    /// <summary>
    /// Keys read by UpdateFromJSON: the Store entry holds two arrays, and each array entry is a
    /// dictionary keyed by the item and price keys below.
    /// </summary>
    public const string STORE_KEY = "Store";
    public const string IN_GAME_MONEY_ITEMS_KEY = "InGameMoneyItems";
    public const string IAP_BUNDLES_KEY = "IAPBundles";
    public const string ITEM_ID_KEY = "itemId";
    public const string SOFT_CURRENCY_PRICE_KEY = "softCurrencyPrice";
    public const string HARD_CURRENCY_PRICE_KEY = "hardCurrencyPrice";
    public const string SALE_STARTING_DATE_KEY = "startingSaleDate";
    public const string SALE_DURATION_KEY = "saleDuration";
    public const string SALE_SOFT_CURRENCY_PRICE_KEY = "saleSoftCurrencyPrice";
    public const string SALE_HARD_CURRENCY_PRICE_KEY = "saleHardCurrencyPrice";
    /// <summary>
    /// Base bundle amounts copied onto the bundle's currency components; a missing key counts as 0.
    /// </summary>
    public const string IAP_BUNDLE_SOFT_CURRENCY_KEY = "softCurrencyAwarded";
    public const string IAP_BUNDLE_HARD_CURRENCY_KEY = "hardCurrencyAwarded";
    /// <summary>
    /// Sale amounts stored on the IAPBundleSale and copied onto the components' sale fields.
    /// </summary>
    public const string IAP_BUNDLE_SALE_SOFT_CURRENCY_KEY = "saleSoftCurrencyAwarded";
    public const string IAP_BUNDLE_SALE_HARD_CURRENCY_KEY = "saleHardCurrencyAwarded";

    public delegate void OnCatalogUpdatedHandler();
    /// <summary>
    /// Starts out with an empty handler, so the event has a subscriber from the start.
    /// </summary>
    public event OnCatalogUpdatedHandler OnCatalogUpdated = delegate {}; 

    public static string[] ManagedProducts = {"com.wipeout2.chest_doubler",
											  "com.wipeout2.coin_doubler",
											  "com.wipeout2.starterpack"};

    private CatalogDataContainer _catalogDataContainer;

    /// <summary>
    /// Set in Awake, so Instance is null until this component has woken; it is never cleared, and a
    /// later component replaces an earlier one.
    /// </summary>
    private static CatalogManager _instance;

    /// <summary>
    /// Remembered from the last PurchaseItem or ShowConfirmPurchase call and exposed through the
    /// read-only properties; ResetCurrentStoreItem clears only the item, not the currency type.
    /// </summary>
    private StoreItem.CurrencyType _currentCurrencyType;
    private StoreItem _currentStoreItem;

    public GameObject LoadingStoreOverlay;
    
    /// <summary>
    /// Becomes true on the first successful fetch and is never set back, even when a later fetch
    /// fails.
    /// </summary>
    private bool _updatedFromServer = false;

    private CatalogManager()
    {
    }

    public StoreItem.CurrencyType CurrentCurrencyType
    {
        get{ return _currentCurrencyType; }
    }

    public StoreItem CurrentStoreItem
    {
        get{ return _currentStoreItem; }
    }

    public bool UpdatedFromServer
    {
        get{ return _updatedFromServer; }
    }

    public static CatalogManager Instance
    {
        get{ return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// InAppPurchasesManager.Instance must exist before this runs; calling it twice subscribes each
    /// handler twice, so each callback would then run twice per event.
    /// </summary>
    public void AddPurchaseDelegates()
    {
        InAppPurchasesManager.Instance.OnGetItemsSucceeded += OnGetItemsSucceededHandler;
        InAppPurchasesManager.Instance.OnGetItemsFailed += OnGetItemsFailedHandler;
        InAppPurchasesManager.Instance.OnPurchaseSucceeded += OnPurchaseSucceededHandler;
        InAppPurchasesManager.Instance.OnPurchaseFailed += OnPurchaseFailedHandler;
    }

    /// <summary>
    /// The container must not be null, since a method is called on it right after it is stored.
    /// </summary>
    public void SetCatalogDataContainer(CatalogDataContainer catalogDataContainer)
    {
        _catalogDataContainer = catalogDataContainer;
        _catalogDataContainer.FillRealMoneyRegularPriceCatalogDataList();
    }
    

    /********************************************************************
	 *  Items access
	 */ 

    public StoreItem[] GetRealMoneyCatalogData() {
    	// ToArray returns a new array, so callers can't change the list's membership or order,
    	// though the StoreItem objects are shared.
    	return _catalogDataContainer.RealMoneyCatalogDataList.ToArray();
    }

    /// <summary>
    /// Linear search returning the first item whose ItemId equals id (case-sensitive), or null when
    /// none does.
    /// </summary>
    public StoreItem GetRealMoneyItem(string id) {
    	List<StoreItem> items = _catalogDataContainer.RealMoneyCatalogDataList;
    	int count = items.Count;
    	for (int i = 0; i < count; i++) {
    		StoreItem itemAtIndex = items[i];
    		if(itemAtIndex.ItemId == id) {
    			return itemAtIndex;
    		}
    	}
    	return null;
    }

    //Gets all the real money items WITHOUT considering sales.
    public StoreItem[] GetRealMoneyRegularPriceCatalogData() {
    	return _catalogDataContainer.RealMoneyRegularPriceCatalogDataList.ToArray();
    }

    public StoreItem[] GetInGameMoneyCatalogData() {
    	return _catalogDataContainer.InGameMoneyCatalogDataList.ToArray();
    }

    public StoreItem GetInGameMoneyItem(string id) {
        // List.Find returns null when no item matches, which the callers below check for.
        return _catalogDataContainer.InGameMoneyCatalogDataList.Find(x => x.ItemId == id);
    }

	public StoreItem[] GetSoftCurrencyCatalogData() {
        return GetCatalogDataByType(StoreItem.ItemType.SoftCurrency);
	}
	
	public StoreItem[] GetHardCurrencyCatalogData() {
        return GetCatalogDataByType(StoreItem.ItemType.HardCurrency);
	}

    /// <summary>
    /// Builds the list in character order, each character's item followed by its costumes' items;
    /// items missing from the in-game catalog or hidden from the store are skipped. Only the
    /// in-game-money list is searched, so a character sold only for real money is not included.
    /// </summary>
    public StoreItem[] GetCharactersAndCostumesCatalogData() 
    {
        List<StoreItem> list = new List<StoreItem>();

        List<CharacterData> characters = CharactersManager.Instance.GetAvailableCharacters();
        foreach(CharacterData character in characters)
        {
            StoreItem characterItem = GetInGameMoneyItem(character.StoreId);
            if(characterItem != null && characterItem.ShowInStore)
            {
                list.Add(characterItem);
            }

            foreach(CostumeData costume in character.Costumes)
            {
                StoreItem costumeItem = GetInGameMoneyItem(costume.StoreId);
                if(costumeItem != null  && costumeItem.ShowInStore)
                {
                    list.Add(costumeItem);
                }
            }
        }

        return list.ToArray();
    }

    public StoreItem[] GetConsumablesCatalogData() 
    {
        return GetCatalogDataByType(StoreItem.ItemType.Consumable);
	}

	/// <summary>
	/// Fixed order 1, 5, 10; nothing is filtered, so an entry is null when its ID is not in the
	/// in-game catalog.
	/// </summary>
	public StoreItem[] GetCharacterLevelUpgradeData() 
    {
		List<StoreItem> upgrades = new List<StoreItem>();
		upgrades.Add(GetInGameMoneyItem(CHARACTER_LEVEL_UPGRADE_1_ID));
		upgrades.Add(GetInGameMoneyItem(CHARACTER_LEVEL_UPGRADE_5_ID));
		upgrades.Add(GetInGameMoneyItem(CHARACTER_LEVEL_UPGRADE_10_ID));
		
		return upgrades.ToArray();
	}

	/// <summary>
	/// Four fixed slots in this order; a slot holds null when its ID is missing, and ShowInStore is
	/// not checked. IDs are matched case-sensitively.
	/// </summary>
	public StoreItem[] GetSingleConsumablesCatalogData()
	{
		StoreItem[] items = new StoreItem[4];
		items[0] = GetInGameMoneyItem("consumable.energydrink");
		items[1] = GetInGameMoneyItem("consumable.rewind");
		items[2] = GetInGameMoneyItem("consumable.taketwo");
		items[3] = GetInGameMoneyItem("consumable.Teleport");
		
		return items;
	}
    
    public StoreItem[] GetCharactersCatalogData() 
    {
        return GetCatalogDataByType(StoreItem.ItemType.Character);
	}

    public StoreItem[] GetCostumesCatalogData() 
    {
        return GetCatalogDataByType(StoreItem.ItemType.CharacterCostume);
	}

    /// <summary>
    /// Same filtering as GetCatalogDataByType but accepting any of four pack types; real-money
    /// matches come before in-game ones.
    /// </summary>
    public StoreItem[] GetSpecialItemsCatalogData() 
    {
        System.Collections.Generic.IEnumerable<StoreItem> packsFromIAPCatalog = GetRealMoneyCatalogData().Where(item => (item.Type == StoreItem.ItemType.CrateDoubler ||
                                                                                                                         item.Type == StoreItem.ItemType.CoinDoubler ||
                                                                                                                         item.Type == StoreItem.ItemType.UltimatePack ||
                                                                                                                         item.Type == StoreItem.ItemType.StarterPack) && item.ShowInStore);

        System.Collections.Generic.IEnumerable<StoreItem> packsFromInGameCatalog = GetInGameMoneyCatalogData().Where(item => (item.Type == StoreItem.ItemType.CrateDoubler ||
                                                                                                                              item.Type == StoreItem.ItemType.CoinDoubler ||
                                                                                                                              item.Type == StoreItem.ItemType.UltimatePack ||
                                                                                                                              item.Type == StoreItem.ItemType.StarterPack) && item.ShowInStore);

        return packsFromIAPCatalog.Concat(packsFromInGameCatalog).ToArray();
	}

    /// <summary>
    /// Shared filter for the type-specific getters: keeps visible items of one type, real-money
    /// matches first, then in-game matches. Example: with one visible Consumable in the real-money
    /// list and two in the in-game list, the result holds three items in that order.
    /// </summary>
    private StoreItem[] GetCatalogDataByType(StoreItem.ItemType itemType)
    {
        System.Collections.Generic.IEnumerable<StoreItem> itemsFromIAPCatalog = GetRealMoneyCatalogData().Where(item => item.Type == itemType && item.ShowInStore);

        System.Collections.Generic.IEnumerable<StoreItem> itemsFromInGameCatalog = GetInGameMoneyCatalogData().Where(item => item.Type == itemType && item.ShowInStore);

        return itemsFromIAPCatalog.Concat(itemsFromInGameCatalog).ToArray();
    }

    public StoreItem[] GetTodaysSpecialCatalogData() 
    {
        // Only the real-money list is used, and unlike the other getters, ShowInStore is not
        // checked here.
        System.Collections.Generic.IEnumerable<StoreItem> specialItems = GetRealMoneyCatalogData().Where(item => item.IsTodaysSpecial());
        return specialItems.ToArray();
	}
    

    /********************************************************************
	 *  Store Items setup
	 */   

	public StoreItem[] GetItemsToFetchFromServer()
	{
		StoreItem[] realMoneyCatalog = GetRealMoneyCatalogData();
		StoreItem[] regularPricesCatalog = GetRealMoneyRegularPriceCatalogData();

		return realMoneyCatalog.Concat(regularPricesCatalog).ToArray();
	}

    /// <summary>
    /// Runs once AddPurchaseDelegates has subscribed it; items maps item IDs to the server's
    /// versions of those items.
    /// </summary>
    private void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items)
    {
    	Logger.Log("CatalogManager:OnGetItemsSucceededHandler()");
    	_updatedFromServer = true;

        FeedCatalogWithDataFromServer(_catalogDataContainer.RealMoneyCatalogDataList, items);
    }

    /// <summary>
    /// Walks the catalog once. For each item it copies the server item with the same ID, then
    /// separately copies the server item found under GetCurrentPriceItemId as the regular price.
    /// Example: if an item's current price ID differs from its own ID and only its own ID is in
    /// items, only the first copy happens. With items null every item is cleared and no regular
    /// price is set. OnCatalogUpdated is raised once at the end in both cases.
    /// </summary>
    private void FeedCatalogWithDataFromServer(List<StoreItem> catalog, Dictionary<string, StoreItem> items)
    {
    	Logger.Log("CatalogManager:FeedCatalogWithDataFromServer()");
    	string itemId = null;

    	for( int i = 0; i < catalog.Count; i++ ) {
            
            //If items == null set data to null for clearing the data loaded from server.
            if(items != null) {
            	itemId = catalog[i].ItemId;
            	if(items.ContainsKey(itemId))
                {
                    catalog[i].SetDataFromServerItem(items[itemId]);
                }
            } else {
                catalog[i].SetDataFromServerItem(null);
            }

            //According to the object being store or offer we are going to display the Crossed price or not.
            if(items != null && items.ContainsKey(catalog[i].GetCurrentPriceItemId()))
            {
                catalog[i].SetDataFromServerItemRegularPrice(items[catalog[i].GetCurrentPriceItemId()]);
            }
        }

        if(OnCatalogUpdated != null)
        {
            OnCatalogUpdated();
        }
    }

    /// <summary>
    /// A failed fetch clears server data from every real-money item by passing null, and listeners
    /// are still told the catalog changed.
    /// </summary>
    private void OnGetItemsFailedHandler()
    {
    	Logger.Log("CatalogManager:OnGetItemsFailedHandler()");

        FeedCatalogWithDataFromServer(_catalogDataContainer.RealMoneyCatalogDataList, null);
    }

    /// <summary>
    /// Completes a real-money purchase. The loading overlay is hidden first; then, when the
    /// receipt's ItemId is in the real-money catalog, the player is marked as paying, revenue and
    /// bundle analytics are sent, the pending purchase ID is cleared, the pack contents are granted
    /// and the result popup is requested. A null receipt or unknown ID only logs.
    /// </summary>
    private void OnPurchaseSucceededHandler(PurchaseReceipt receipt)
    {
    	if(StoreMenu.Instance != null)
    	{
    		StoreMenu.Instance.ToggleLoadingStoreOverlay(false);
		}
		
    	Logger.Log("CatalogManager:OnPurchaseSucceededHandler():\n" +
    		(receipt != null ? receipt.ToString() : "null receipt"));
		
		if(receipt != null)
		{
       		StoreItem item = GetRealMoneyItem(receipt.ItemId);
            if(item != null)
            {
                // Sets the currency components' on-sale flags before UnwrapPurchasedItem applies
                // them below, so they see the current sale state.
                if (item.Type == StoreItem.ItemType.HardCurrency || item.Type == StoreItem.ItemType.SoftCurrency)
                {
                    AdjustIAPBundle(item);
                }

            	if(!ChartBoostManager.IsPaid)
            	{
            		ChartBoostManager.IsPaid = true;
            	}

            	AnalyticManager.Instance.SendRevenueEvent(item);

            	// The cleared pending ID reaches disk through UnwrapPurchasedItem, which is called
            	// with writeRightAway true just below.
            	if(!string.IsNullOrEmpty(InventoryManager.Instance.GetLastPurchaseID()))
            	{
            		InventoryManager.Instance.SetLastPurchaseID(null);
            	}

                UnwrapPurchasedItem(item, true);

                // The first five IDs pass true and the next five false; the last three also pass a
                // label. Any other ID sends no bundle event.
                switch(item.ItemId)
                {
				case "com.wipeout2.smallsy_bucks_pack":
				case "com.wipeout2.bulky_bucks_pack":
				case "com.wipeout2.ballsy_bucks_pack":
				case "com.wipeout2.party_bucks":
				case "com.wipeout2.legendary_bucks_pack":
					AnalyticManager.Instance.SendBundlePurchasedEvent(item, true);
                    break;
                case "com.wipeout2.smallsy_coin_pack":
				case "com.wipeout2.bulky_coin_pack":
				case "com.wipeout2.ballsy_coin_pack":
				case "com.wipeout2.party_coin_pack":
				case "com.wipeout2.legendary_coin_pack":
					AnalyticManager.Instance.SendBundlePurchasedEvent(item, false);
                    break;
				case "com.wipeout2.coin_doubler":
					AnalyticManager.Instance.SendBundlePurchasedEvent(item, false, "coin");
					break;
				case "com.wipeout2.chest_doubler":
					AnalyticManager.Instance.SendBundlePurchasedEvent(item, false, "chest");
					break;
				case STARTER_PACK_ITEM_ID:
					AnalyticManager.Instance.SendBundlePurchasedEvent(item, false, "starterpack");
					break;
                }

                // While a restore is running, items are still granted above but no popup is shown.
                if(!InAppPurchasesManager.RestoringTransaction)
                {
                    PurchaseFinishedPopupContext.item = item;
                    PurchaseFinishedPopupContext.IsPurchaseSuccessful = true;

                    UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.PurchaseFinished);
                }
            }
    	}
	}

	/// <summary>
	/// The flag is true only when the item reports being on sale and its Sale is an IAPBundleSale;
	/// with a plain StoreItemSale or no sale, both components get false. The value does not depend
	/// on the pack item, though it is computed inside the loop.
	/// </summary>
	private void AdjustIAPBundle(StoreItem storeItem)
	{
        IAPBundleSale sale = storeItem.Sale as IAPBundleSale;

		foreach(PackItem packItem in storeItem.PackItems)
		{
            PurchasedItemSoftCurrency softCurrencyItem = packItem.Item.GetComponent<PurchasedItemSoftCurrency>();
            PurchasedItemHardCurrency hardCurrencyItem = packItem.Item.GetComponent<PurchasedItemHardCurrency>();

            bool hasToSetOnSaleFlagToTrue = storeItem.IsOnSale() && sale != null;

            if(softCurrencyItem != null)
            {
                softCurrencyItem.IsOnSale = hasToSetOnSaleFlagToTrue;
            }

            if(hardCurrencyItem != null)
            {
                hardCurrencyItem.IsOnSale = hasToSetOnSaleFlagToTrue;
            }
		}
	}

    /// <summary>
    /// Unlike the success path, the cleared purchase ID is written to disk here directly, because
    /// no UnwrapPurchasedItem call follows to save it. The popup appears only if PurchaseItem
    /// stored an item in PurchaseFinishedPopupContext, and it reuses that item with the success
    /// flag false.
    /// </summary>
    private void OnPurchaseFailedHandler(string itemId)
    {
    	if(StoreMenu.Instance != null)
    	{
    		StoreMenu.Instance.ToggleLoadingStoreOverlay(false);
		}
		
		if(!string.IsNullOrEmpty(InventoryManager.Instance.GetLastPurchaseID()))
		{
			InventoryManager.Instance.SetLastPurchaseID(null);
			InventoryManager.Instance.WriteToFile();
		}

		Logger.Log("CatalogManager:OnPurchaseFailedHandler(): " + itemId);

        if(PurchaseFinishedPopupContext.item != null && !InAppPurchasesManager.RestoringTransaction)
        {
            PurchaseFinishedPopupContext.IsPurchaseSuccessful = false;

            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.PurchaseFinished);
        }
    }

    /// <summary>
    /// A null item does nothing; otherwise the item and currency are recorded even if payment then
    /// fails. writeRightAway controls saving for the two currency branches only.
    /// </summary>
    public void PurchaseItem(StoreItem storeItem, StoreItem.CurrencyType currencyType, string source, bool writeRightAway = true)
    {
		if(storeItem != null)
		{
            _currentStoreItem = storeItem;
			_currentCurrencyType = currencyType;

            switch(currencyType)
            {
				case StoreItem.CurrencyType.RealMoney:
					// An item not loaded from the server is ignored: no overlay, no request, no
					// analytics.
					if(storeItem.LoadedFromServer)
					{
						if(StoreMenu.Instance != null)
						{
							StoreMenu.Instance.ToggleLoadingStoreOverlay(true);
						}
						
						MainMenu.OnBoot = false;

                        // The pending ID is saved to disk before the store request starts, and the
                        // analytics event below is sent before the outcome is known.
                        InventoryManager.Instance.SetLastPurchaseID(storeItem.ItemId);
                        InventoryManager.Instance.WriteToFile();

						InAppPurchasesManager.Instance.PurchaseItem(storeItem);

                        //Pass the reference to the item that was purchased.
						PurchaseFinishedPopupContext.item = storeItem;

						AnalyticManager.Instance.SendStoreItemPurchasedEvents(storeItem, 1, StoreItem.CurrencyType.RealMoney, source);
					}
					break;

                case StoreItem.CurrencyType.HardCurrency:
				{
					// The sale price replaces the regular price while the item is on sale. The
					// balance check uses the float price, but the deduction is rounded: a price of
					// 12.5 passes against a balance of 13, and Mathf.RoundToInt(-12.5) gives -12
					// because halves round to the even number.
					float price = storeItem.HardCurrencyPrice;
					if(storeItem.IsOnSale()) 
					{
						price = storeItem.SaleHardCurrencyPrice;
					}
					
                    if(InventoryManager.Instance.GetTotalHardCurrency() >= price)
					{
                        InventoryManager.Instance.AdjustHardCurrency(Mathf.RoundToInt(-price), storeItem.ItemId, source, writeRightAway);

                        AnalyticManager.Instance.SendStoreItemPurchasedEvents(storeItem, 1, currencyType, source);

                        UnwrapPurchasedItem(storeItem, writeRightAway);
					}
					else
					{
						Logger.Log("CatalogManager: PurchaseItem: Not enough HardCurrency to make the purchase.");
						UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NotEnoughMoney);
					}
					
					break;
				}

				case StoreItem.CurrencyType.SoftCurrency:
				{
                    // Same sale and rounding rules as the hard-currency branch, checked against
                    // the soft-currency balance.
                    float price = storeItem.SoftCurrencyPrice;
					if(storeItem.IsOnSale()) 
					{
						price = storeItem.SaleSoftCurrencyPrice;
					}

                    if(InventoryManager.Instance.GetTotalSoftCurrency() >= price)
                    {
                        InventoryManager.Instance.AdjustSoftCurrency(Mathf.RoundToInt(-price), storeItem.ItemId, "Boost_purchased", false, writeRightAway);

                        AnalyticManager.Instance.SendStoreItemPurchasedEvents(storeItem, 1, currencyType, source);

                        UnwrapPurchasedItem(storeItem, writeRightAway);
                    }
					else
						
					{
						Logger.Log("CatalogManager: PurchaseItem: Not enough SoftCurrency to make the purchase.");
						UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NotEnoughMoney);
					}
					
					break;
				}

                // Gifts take no payment and are always saved at once, ignoring writeRightAway.
                case StoreItem.CurrencyType.Gift:
                    UnwrapPurchasedItem(storeItem, true);
                    AnalyticManager.Instance.SendStoreItemPurchasedEvents(storeItem, 1, currencyType, source);

                    break;

            default:
            	Logger.Log("CatalogManager: PurchaseItem: Trying to purchase an item with an unknown currency.");
                break;
            }
        }
    }

    /// <summary>
    /// Applies each pack item's PurchasedItem effect Amount times: Amount 3 calls ApplyItemEffect
    /// three times, and Amount 0 or below applies nothing. Pack objects without a PurchasedItem
    /// component are skipped. When writeRightAway is false, saving is left to the caller.
    /// </summary>
    private void UnwrapPurchasedItem(StoreItem storeItem, bool writeRightAway = true)
    {
        if(storeItem != null)
        {
            foreach(PackItem packItem in storeItem.PackItems)
            {
                int amount = packItem.Amount;
                PurchasedItem purchasedItem = packItem.Item.GetComponent<PurchasedItem>();
                if(purchasedItem != null)
                {
                    for(int i = 0; i < amount; i++)
                    {
                        purchasedItem.ApplyItemEffect(false);
                    }
                }
            }

            if(writeRightAway)
            {
                InventoryManager.Instance.WriteToFile();
            }
        }
    }

	/// <summary>
	/// Results come back through OnPurchaseSucceededHandler, which grants items but skips the popup
	/// while InAppPurchasesManager.RestoringTransaction is true.
	/// </summary>
	public void RetrieveCompletedTransactions()
	{
		InAppPurchasesManager.Instance.RetrieveCompletedTransactions();
	}

	/// <summary>
	/// Only records the choice and opens the confirm popup; no payment happens here.
	/// </summary>
	public void ShowConfirmPurchase(StoreItem storeItem, StoreItem.CurrencyType currencyType)
    {
        _currentCurrencyType = currencyType;
        _currentStoreItem = storeItem;

        UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.ConfirmPurchase);
    }

    /// <summary>
    /// Clears the item but leaves CurrentCurrencyType at its last value.
    /// </summary>
    public void ResetCurrentStoreItem()
    {
        _currentStoreItem = null;
    }


    /********************************************************************
	 *  JSON
	 */ 

    public void UpdateFromJSON(System.Collections.IDictionary json)
    {
        if(json == null)
        {
            return;
        }

        System.Collections.IDictionary store = JSONObject.GetValueFromDict<System.Collections.IDictionary>(json, STORE_KEY);
        if(store == null)
        {
            return;
        }

        UpdateInGameMoneyItemsFromJSON(JSONObject.GetValueFromDict<System.Collections.ArrayList>(store, IN_GAME_MONEY_ITEMS_KEY));
        UpdateIAPBundleItemsFromJSON(JSONObject.GetValueFromDict<System.Collections.ArrayList>(store, IAP_BUNDLES_KEY));
    }

    private void UpdateInGameMoneyItemsFromJSON(System.Collections.ArrayList inGameMoneyItems)
    {
        if(inGameMoneyItems == null)
        {
            return;
        }

        // Entries whose itemId matches no in-game item are skipped.
        foreach(System.Collections.IDictionary items in inGameMoneyItems)
        {
            string itemID = JSONObject.GetValueFromDict<string>(items, ITEM_ID_KEY, string.Empty);

            StoreItem item = GetInGameMoneyItem(itemID);
            if(item == null)
            {
                continue;
            }

            if (items == null || items.Count <= 0)
            {
                continue;
            }

            // Missing price keys keep the current prices, but the sale is always replaced by a new
            // StoreItemSale, so any earlier sale on this item is discarded.
            item.SoftCurrencyPrice = JSONObject.GetFloatValueFromDict(items, SOFT_CURRENCY_PRICE_KEY, item.SoftCurrencyPrice);
            item.HardCurrencyPrice = JSONObject.GetFloatValueFromDict(items, HARD_CURRENCY_PRICE_KEY, item.HardCurrencyPrice);
            StoreItemSale sale = new StoreItemSale();
            // The default is the new sale's own date converted to epoch and back, so a missing key
            // leaves that date as it was.
            sale.StartingSaleDate = EpochConverter.FromEpoch(JSONObject.GetLongValueFromDict(items, SALE_STARTING_DATE_KEY, EpochConverter.ToEpoch(sale.StartingSaleDate)));
            sale.Duration = JSONObject.GetFloatValueFromDict(items, SALE_DURATION_KEY, sale.Duration);
            sale.SoftCurrencyPrice = JSONObject.GetFloatValueFromDict(items, SALE_SOFT_CURRENCY_PRICE_KEY, sale.SoftCurrencyPrice);
            sale.HardCurrencyPrice = JSONObject.GetFloatValueFromDict(items, SALE_HARD_CURRENCY_PRICE_KEY, sale.HardCurrencyPrice);
            item.Sale = sale;
        }
    }

    private void UpdateIAPBundleItemsFromJSON(System.Collections.ArrayList iapBundleItems)
    {
        if(iapBundleItems == null)
        {
            return;
        }

        foreach(System.Collections.IDictionary iapBundles in iapBundleItems)
        {
            string itemID = JSONObject.GetValueFromDict<string>(iapBundles, ITEM_ID_KEY, string.Empty);

            StoreItem item = GetRealMoneyItem(itemID);
            if(item == null)
            {
                continue;
            }

            if (iapBundles == null || iapBundles.Count <= 0)
            {
                continue;
            }

            // A new IAPBundleSale replaces any earlier sale; missing base award amounts become 0,
            // while missing sale amounts keep the new sale's defaults.
            IAPBundleSale sale = new IAPBundleSale();
            sale.StartingSaleDate = EpochConverter.FromEpoch(JSONObject.GetLongValueFromDict(iapBundles, SALE_STARTING_DATE_KEY, EpochConverter.ToEpoch(sale.StartingSaleDate)));
            sale.Duration = JSONObject.GetFloatValueFromDict(iapBundles, SALE_DURATION_KEY, sale.Duration);
            sale.SoftCurrencyAwarded = JSONObject.GetIntValueFromDict(iapBundles, IAP_BUNDLE_SALE_SOFT_CURRENCY_KEY, sale.SoftCurrencyAwarded);
            sale.HardCurrencyAwarded = JSONObject.GetIntValueFromDict(iapBundles, IAP_BUNDLE_SALE_HARD_CURRENCY_KEY, sale.HardCurrencyAwarded);
            int softCurrencyPackAmount = JSONObject.GetIntValueFromDict(iapBundles, IAP_BUNDLE_SOFT_CURRENCY_KEY, 0);
            int hardCurrencyPackAmount = JSONObject.GetIntValueFromDict(iapBundles, IAP_BUNDLE_HARD_CURRENCY_KEY, 0);

            // Writes base and sale amounts onto every soft and hard currency component in the
            // bundle; a pack object with both components gets both sets.
            foreach (PackItem packItem in item.PackItems)
            {
                PurchasedItemSoftCurrency softCurrencyItem = packItem.Item.GetComponent<PurchasedItemSoftCurrency>();
                if(softCurrencyItem != null)
                {
                    softCurrencyItem.SoftCurrencyAmount = softCurrencyPackAmount;
                    softCurrencyItem.SaleSoftCurrencyAmount = sale.SoftCurrencyAwarded;
                }

                PurchasedItemHardCurrency hardCurrencyItem = packItem.Item.GetComponent<PurchasedItemHardCurrency>();
                if(hardCurrencyItem != null)
                {
                    hardCurrencyItem.HardCurrencyAmount = hardCurrencyPackAmount;
                    hardCurrencyItem.SaleHardCurrencyAmount = sale.HardCurrencyAwarded;
                }
            }

            item.Sale = sale;
        }
    }
}//class
