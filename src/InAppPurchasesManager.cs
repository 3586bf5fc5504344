/*
 * Drives in-app purchases through the GoogleIAB plugin and turns the plugin's callbacks into this
 * class's own events. Awake registers handlers on GoogleIABManager's static events and initializes
 * billing. Update then keeps querying the store inventory for CatalogManager's item list until one
 * query succeeds or five fail in a row, and pause or focus changes reset the failure count. An
 * inventory result fills the fetched item dictionary with store prices and rebuilds the list of
 * owned managed products, which RetrieveCompletedTransactions later replays as purchase successes.
 * Purchases of managed products are recorded, and all other products are consumed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using UnityEngine;

public class InAppPurchasesManager : MonoBehaviour
{
    /// <summary>
    /// Consecutive failed inventory queries allowed before Update stops retrying. After the fifth
    /// failure the counter is 5, and 5 &lt; 5 is false.
    /// </summary>
    private const int MAX_FAIL_ALLOWED = 5;

    public delegate void OnConsumeFailDel();
    public delegate void OnConsumeSucessDel();
	public delegate void OnGetItemsFailedHandler();
	public delegate void OnGetItemsSucceededHandler(Dictionary<string, StoreItem> items);
	public delegate void OnPurchaseFailedHandler(string itemId);
	public delegate void OnPurchaseSucceededHandler(PurchaseReceipt receipt);
	public delegate void OnRetrieveCompletedTransactionsFailedHandler(string error);
	public delegate void OnRetrieveCompletedTransactionsFinishedHandler();

	/// <summary>
	/// Each event starts with an empty handler, so raising it does not depend on any subscriber
	/// being attached.
	/// </summary>
	public event OnRetrieveCompletedTransactionsFinishedHandler OnRetrieveCompletedTransactionsFinished = () => { };
	public event OnRetrieveCompletedTransactionsFailedHandler OnRetrieveCompletedTransactionsFailed = (string a) => { };
	public event OnPurchaseSucceededHandler OnPurchaseSucceeded = (PurchaseReceipt a) => { };
	public event OnPurchaseFailedHandler OnPurchaseFailed = (string a) => { };
	public event OnGetItemsSucceededHandler OnGetItemsSucceeded = (Dictionary<string, StoreItem> a) => { };
	public event OnGetItemsFailedHandler OnGetItemsFailed = () => { };
	public event OnConsumeSucessDel OnConsumeSucess = () => { };
	public event OnConsumeFailDel OnConsumeFail = () => { };

    public static string licenseKeyPart1 = "YOUR_LICENSE_KEY_PART1";

	public static InAppPurchasesManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Keyed by store product id. Each successful query adds or overwrites entries and none are
	/// ever removed; the same dictionary instance is handed to subscribers.
	/// </summary>
	private Dictionary<string, StoreItem> _fetchedItems = new Dictionary<string, StoreItem>();
	/// <summary>
	/// 0 means a fetch is needed, -1 means a query is pending, and 1 means the items were fetched.
	/// </summary>
	private int _itemsFetchedState;
	/// <summary>
	/// Failed queries since the last success or reset.
	/// </summary>
	private int _failedCounter;
	private static InAppPurchasesManager _instance;
	/// <summary>
	/// Product ids of owned managed products. It is not serialized, so it holds only what this
	/// session's inventory queries and purchases put in.
	/// </summary>
	[NonSerialized]
	public List<string> Purchases = new List<string>();
	/// <summary>
	/// RetrieveCompletedTransactions sets this to true, and within this class only Awake sets it
	/// back to false.
	/// </summary>
	public static bool RestoringTransaction { get; set; }
	/// <summary>
	/// Id of the last item passed to PurchaseItem, kept in its original case.
	/// </summary>
	private string _itemId = string.Empty;

	private InAppPurchasesManager()
	{
	}

	/// <summary>
	/// Sets the singleton and keeps it across scene loads. Handlers are attached before init, so
	/// billing callbacks raised from then on reach them.
	/// </summary>
	private void Awake()
	{
		RestoringTransaction = false;
		_instance = this;
		DontDestroyOnLoad(this);
		CatalogManager.Instance.AddPurchaseDelegates();
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

		// The key passed to init is licenseKeyPart1 joined with CatalogManager.licenseKeyPart2.
		string licenseKeyFull = licenseKeyPart1 + CatalogManager.licenseKeyPart2;
		GoogleIAB.init(licenseKeyFull);
		GoogleIAB.enableLogging(false);
		GoogleIAB.setAutoVerifySignatures(true);
	}

	/// <summary>
	/// Removes every handler added in Awake. The GoogleIABManager events are static and would
	/// otherwise keep calling into this destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}

	/// <summary>
	/// Polls every frame. A fetch starts only when none is pending or done and fewer than
	/// MAX_FAIL_ALLOWED failures have happened.
	/// </summary>
	private void Update()
	{
		if (_itemsFetchedState == 0 && _failedCounter < MAX_FAIL_ALLOWED)
		{
			FetchItemsInfo();
		}
	}

	/// <summary>
	/// Returns the state to 0 so Update retries on the next frame, and counts the failure.
	/// </summary>
	private void GetItemsFailed()
	{
		_itemsFetchedState = 0;
		_failedCounter++;
		if (OnGetItemsFailed != null)
		{
			OnGetItemsFailed();
		}
	}

	/// <summary>
	/// Setting the state to 1 stops Update from querying again.
	/// </summary>
	private void GetItemsSucceeded(Dictionary<string, StoreItem> items)
	{
		_itemsFetchedState = 1;
		_failedCounter = 0;
		if (OnGetItemsSucceeded != null)
		{
			OnGetItemsSucceeded(items);
		}
	}

	/// <summary>
	/// Re-arms fetching after retries ran out by setting the count to 0. Unless items were already
	/// fetched, the state also goes to 0, even from -1 while a query is still pending, which lets
	/// Update send another query.
	/// </summary>
	public void ResetFailedCounter()
	{
		if (_itemsFetchedState != 1)
		{
			_itemsFetchedState = 0;
		}
		_failedCounter = 0;
	}

	/// <summary>
	/// Pausing or resuming, and focus changes, each give the fetch a fresh set of retries.
	/// </summary>
	public void OnApplicationPause(bool isPaused)
	{
		ResetFailedCounter();
	}

	public void OnApplicationFocus(bool hasFocus)
	{
		ResetFailedCounter();
	}

	/// <summary>
	/// Sets the state to -1 before querying so Update does not start a second query while this one
	/// is pending.
	/// </summary>
	public void FetchItemsInfo()
	{
		_itemsFetchedState = -1;
		FetchItemsInfo(CatalogManager.Instance.GetItemsToFetchFromServer());
	}

	private void FetchItemsInfo(StoreItem[] storeItems)
	{
		// Ids are lowercased before being sent, and items with a null or empty id are skipped.
		List<string> list = new List<string>(storeItems.Length);
		for (int i = 0; i < storeItems.Length; i++)
		{
			if (!string.IsNullOrEmpty(storeItems[i].ItemId))
			{
				list.Add(storeItems[i].ItemId.ToLower());
			}
		}
		// With no ids nothing is queried and the state stays -1, so Update does not retry until
		// ResetFailedCounter is called.
		if (list.Count > 0)
		{
			GoogleIAB.queryInventory(list.ToArray());
		}
	}

	/// <summary>
	/// Sends the lowercased id; the result arrives in purchaseSucceededEvent or
	/// purchaseFailedEvent.
	/// </summary>
	public void PurchaseItem(StoreItem item)
	{
		Logger.Log("InAppPurchasesManager:PurchaseItem:" + item.ItemId);
		_itemId = item.ItemId;
		GoogleIAB.purchaseProduct(item.ItemId.ToLower());
	}

	/// <summary>
	/// Replays only the Purchases list filled by the last inventory query and this session's
	/// purchases, raising OnPurchaseSucceeded for each entry. It then raises the finished event,
	/// even when the list is empty. One receipt instance is reused, and its ItemId is overwritten
	/// for each entry.
	/// </summary>
	public void RetrieveCompletedTransactions()
	{
		RestoringTransaction = true;
		Logger.Log("InAppPurchasesManager:RetrieveCompletedTransactions");
		if (Purchases.Count > 0)
		{
			PurchaseReceipt purchaseReceipt = new PurchaseReceipt();
			foreach (string purchase in Purchases)
			{
				purchaseReceipt.ItemId = purchase;
				if (OnPurchaseSucceeded != null)
				{
					OnPurchaseSucceeded(purchaseReceipt);
				}
			}
		}
		RetrieveCompletedTransactionsFinished();
	}

	private void RetrieveCompletedTransactionsFinished()
	{
		Logger.Log("OnRetrieveCompletedTransactionsFinished");
		if (OnRetrieveCompletedTransactionsFinished != null)
		{
			OnRetrieveCompletedTransactionsFinished();
		}
	}

	private void RetrieveCompletedTransactionsFailed(string error)
	{
		Logger.Log("RetrieveCompletedTransactionsFailed");
		if (OnRetrieveCompletedTransactionsFailed != null)
		{
			OnRetrieveCompletedTransactionsFailed(error);
		}
	}

	////////////////////////////////////
	//Android
	////////////////////////////////////

	void billingSupportedEvent()
	{
		Logger.Log("Billing is Supported");

	}

	void billingNotSupportedEvent( string error )
	{
		Logger.Log("-----------------------------" + " ::: " + error);
	}

	/// <summary>
	/// Purchases is rebuilt from scratch and keeps only products listed in
	/// CatalogManager.ManagedProducts, so consumables are not tracked.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Logger.Log("InAppPurchasesManager:queryInventorySucceededEvent");
		Purchases.Clear();
		foreach (GooglePurchase googlePurchase in purchases)
		{
			Logger.Log(googlePurchase.ToString());

			Logger.Log("InAppPurchasesManager:queryInventorySucceededEvent: current purchases item: " + googlePurchase.productId);

			if(CatalogManager.ManagedProducts.Contains(googlePurchase.productId))
			{
				Logger.Log("InAppPurchasesManagerqueryInventorySucceededEvent: adding this item in the purchases list: " + googlePurchase.productId);
				Purchases.Add(googlePurchase.productId);
			}
		}

		foreach (GoogleSkuInfo googleSkuInfo in skus)
		{
			Logger.Log("queryInventorySucceededEvent: " + googleSkuInfo.ToString());
			StoreItem storeItem = new StoreItem();
			storeItem.ItemId = googleSkuInfo.productId;
			storeItem.Title = googleSkuInfo.title;
			storeItem.Description = googleSkuInfo.description;
			// Parses the store's price string with currency style in the current culture. If
			// parsing fails, Price is 0, while FormattedPrice keeps the raw string for display.
			float.TryParse(  googleSkuInfo.price, NumberStyles.Currency, CultureInfo.CurrentCulture, out storeItem.Price );
			storeItem.FormattedPrice = googleSkuInfo.price;
			_fetchedItems[storeItem.ItemId] = storeItem;
		}

		GetItemsSucceeded(_fetchedItems);//this means creating the store with the correct price
	}

	void queryInventoryFailedEvent( string error )
	{
		Logger.Log("InAppPurchasesManager:queryInventoryFailedEvent :: " + error);
		GetItemsFailed();
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}

	/// <summary>
	/// Subscribers are notified first. Then managed products are recorded so a later restore can
	/// replay them, and every other product is consumed so it can be bought again.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Logger.Log("InAppPurchasesManager:purchaseSucceededEvent:" + purchase.ToString());
		PurchaseReceipt purchaseReceipt = new PurchaseReceipt();
		purchaseReceipt.ItemId = purchase.productId;
		Logger.Log(string.Format("Google Purchase Info:\nOrigianl JSON: {0}\nSignature: {1}", purchase.originalJson, purchase.signature));
		if (OnPurchaseSucceeded != null)
		{
			OnPurchaseSucceeded(purchaseReceipt);
		}
		if (CatalogManager.ManagedProducts.Contains(purchase.productId)) // No consumption for unlockables
		{
			Logger.Log("InAppPurchasesManager:purchaseSucceededEvent: not consuming: " + purchase.productId);
			Purchases.Add(purchase.productId);
		}
		else
		{
			Logger.Log("InAppPurchasesManager:purchaseSucceededEvent: consuming this item: " + purchase.productId);
			GoogleIAB.consumeProduct(purchase.productId);
		}
	}

	/// <summary>
	/// Raises OnPurchaseFailed with the store's error text, then requests consumption of _itemId,
	/// the id last passed to PurchaseItem.
	/// </summary>
	void purchaseFailedEvent( string error )
	{
		Logger.Log("InAppPurchasesManager:purchaseFailedEvent:" + error);
		if (OnPurchaseFailed != null)
		{
			OnPurchaseFailed(error);
		}
		GoogleIAB.consumeProduct(_itemId);
	}

	/// <summary>
	/// Both consume callbacks forward only success or failure; the product id and the error text
	/// are logged, not passed on.
	/// </summary>
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Logger.Log("Consume success :: " +  purchase.productId);
		if(OnConsumeSucess != null)
			OnConsumeSucess();
	}

	void consumePurchaseFailedEvent( string error )
	{
		Logger.Log("Consume failed :: " + error);
		if(OnConsumeFail != null)
			OnConsumeFail();
	}
}
