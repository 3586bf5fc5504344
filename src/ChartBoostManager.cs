/*
 * Wraps the Chartboost SDK for interstitial and More Apps ads and keeps daily ad bookkeeping.
 * Awake restores the paid flag and two per-day counters from PlayerPrefs. OnEnable then
 * initializes the SDK with the chosen app id and signature, subscribes the event handlers and sets
 * the static _isInit flag, which every public static call checks along with IsPaid. Show events
 * freeze the game through Time.timeScale and close, dismiss and click events restore it, while
 * LateUpdate re-freezes it during a visible ad. Update re-runs the 24-hour rollover each frame,
 * and UpdateFromJSon lets remote data replace the limits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChartBoostManager : MonoBehaviour
{
	/// <summary>
	/// Location names given to the SDK; DidDismissInterstitialEvent matches them with case ignored.
	/// </summary>
	public const string ON_LEVEL_COMPLETION_LOCATION = "OnLevelCompletion";
	public const string ON_GAME_LOAD_LOCATION = "OnGameLoad";
	
	/// <summary>
	/// Keys read by UpdateFromJSon: the first names the sub-dictionary, and the other three name
	/// integer fields inside it.
	/// </summary>
	public const string CHARTBOOST_JSON_KEY = "ChartBoost";
	public const string SHOW_AD_AFTER_EVERY_X_COMPLETED_LEVEL = "ShowAdAfterXCompletedLevel";
	public const string MAX_AD_AFTER_LEVEL_COMPLETION_PER_DAY = "MaxAdAfterLevelCompletionPerDay";
	public const string MAX_AD_ON_GAME_LOAD_PER_DAY = "MaxAdOnGameLoadPerDay";
	
	/// <summary>
	/// Defaults for the three public limits, applied in Awake and used as fallbacks by
	/// UpdateFromJSon.
	/// </summary>
	private const int _initialShowAdAfterLevelXCompleted = 3;
	private const int _initialNumberOfAdToShowOnLevelCompletionPerDay = 10000;
	private const int _initialNumberOfAdToShowOnGameLoadPerDay = 10000;
	
	#region Member Variables and Properties
	// IDs
	public string DebugGoogleAppId = "DEBUG_GOOGLE_APP_ID";
	public string DebugGoogleSignature = "DEBUG_GOOGLE_SIGNATURE";
	
	public string ReleaseGoogleAppId = "RELEASE_GOOGLE_APP_ID";
	public string ReleaseGoogleSignature = "RELEASE_GOOGLE_SIGNATURE";
	public string DebugAmazonAppId = "DEBUG_AMAZON_APP_ID";
	public string DebugAmazonSignature = "DEBUG_AMAZON_SIGNATURE";
	
	public string ReleaseAmazonAppId = "RELEASE_AMAZON_APP_ID";
	public string ReleaseAmazonSignature = "RELEASE_AMAZON_SIGNATURE";
	
	public string DebugIOSAppId = "DEBUG_IOS_APP_ID";
	public string DebugIOSSignature = "DEBUG_IOS_SIGNATURE";

	public string ReleaseIOSAppId = "RELEASE_IOS_APP_ID";
	public string ReleaseIOSSignature = "RELEASE_IOS_SIGNATURE";
	
	/// <summary>
	/// Credentials passed to CBBinding.init in OnEnable; Awake fills them from the release Google
	/// pair.
	/// </summary>
	private string _appId = string.Empty;
	private string _signature = string.Empty;
	
	/// <summary>
	/// Static, so it is shared by every instance and can gate the static API. Awake and OnDisable
	/// clear it, and OnEnable sets it.
	/// </summary>
	private static bool _isInit = false;
	/// <summary>
	/// True from an ad's show event until its close, dismiss or click event; LateUpdate holds the
	/// freeze only while it is set.
	/// </summary>
	private bool _adsPausedApp;
	/// <summary>
	/// Time scale saved before freezing and restored by SetPauseApp(false).
	/// </summary>
	private float _oldTimeScale;
	
	private static bool _isPaid;
	/// <summary>
	/// Persisted under the PlayerPrefs key Paid. Setting false changes only the in-memory value and
	/// leaves a stored 1 in place, so the next Awake reads the game as paid again.
	/// </summary>
	public static bool IsPaid
	{
		get
		{
			return _isPaid;
		}
		
		set
		{
			_isPaid = value;
			if (value)
			{
				PlayerPrefs.SetInt("Paid", 1);
			}
		}
	}
	
	/// <summary>
	/// Timestamp and count for level-completion ads. The timestamp is stored as DateTime.ToString
	/// text and the count under CurrentShownAdAfterXCompletedLevel.
	/// </summary>
	private static System.DateTime _lastTimeShownAdAfterXCompletedLevel;
	private static int _currentShownAdAfterXCompletedLevel;
	
	/// <summary>
	/// Same pair for game-load ads, kept under the LastTimeShownAdOnGameLoad and
	/// CurrentShownAdOnGameLoad keys.
	/// </summary>
	private static System.DateTime _lastTimeShownAdOnGameLoad;
	private static int _currentShownAdOnGameLoad;
	private static bool _firstSessionOfTheDay = false; // new day, new session
	
	public static int ShowAdAfterLevelXCompleted { get; set; }
	public static int NumberOfAdShowOnLevelCompletionPerDay { get; set; }
	public static int NumberOfAdShowOnGameLoadPerDay { get; set; }
	/// <summary>
	/// Every set writes FirstSessionOfDay to PlayerPrefs, including the read-back in Awake.
	/// </summary>
	public static bool IsFirstSessionOfTheDay
	{
		get
		{
			return _firstSessionOfTheDay;
		}
		
		set
		{
			_firstSessionOfTheDay = value;
			PlayerPrefs.SetInt("FirstSessionOfDay", value ? 1 : 0);
		}
	}
	#endregion
	
	#region Initialization
	/// <summary>
	/// Runs before OnEnable, so the credentials chosen here are the ones handed to the SDK.
	/// </summary>
	private void Awake()
	{
		_isInit = false;
		_adsPausedApp = false;

		_oldTimeScale = Time.timeScale;
		
		// Get the Data from the player prefs
		IsPaid = PlayerPrefs.GetInt("Paid", 0) == 1;
		IsFirstSessionOfTheDay = PlayerPrefs.GetInt("FirstSessionOfDay", 0) == 1;
		
		// Limits start at the defaults on every launch; remote values arrive through
		// UpdateFromJSon.
		ShowAdAfterLevelXCompleted = _initialShowAdAfterLevelXCompleted;
		NumberOfAdShowOnLevelCompletionPerDay = _initialNumberOfAdToShowOnLevelCompletionPerDay;
		NumberOfAdShowOnGameLoadPerDay = _initialNumberOfAdToShowOnGameLoadPerDay;
		
		// A day counts as passed only when now is more than 24 hours after the stored time, not at
		// midnight. For example, a time stored Monday 10:00 with now at Tuesday 09:00 keeps the
		// saved count.
		System.DateTime now = System.DateTime.Now;
		string lastTimeShownAdAfterXCompletedLevel = PlayerPrefs.GetString("LastTimeShownAdAfterXCompletedLevel", null);
		// No stored timestamp means a first launch, so the count starts at zero and now is
		// persisted as the baseline.
		if (string.IsNullOrEmpty(lastTimeShownAdAfterXCompletedLevel))
		{
			// first time
			_lastTimeShownAdAfterXCompletedLevel = now;
			_currentShownAdAfterXCompletedLevel = 0;
			
			PlayerPrefs.SetString("LastTimeShownAdAfterXCompletedLevel", now.ToString());
		}
		else
		{
			// A date that no longer parses, e.g. after the device's date format changed, reads as
			// DateTime.MinValue, long past.
			System.DateTime.TryParse(lastTimeShownAdAfterXCompletedLevel, out _lastTimeShownAdAfterXCompletedLevel);
			
			if (now > _lastTimeShownAdAfterXCompletedLevel.AddDays(1)) // a day passed
			{
				_currentShownAdAfterXCompletedLevel = 0;
			}
			else
			{
				_currentShownAdAfterXCompletedLevel = PlayerPrefs.GetInt("CurrentShownAdAfterXCompletedLevel", 0);
			}
		}
		
		// Game-load bookkeeping follows the same pattern, but a first launch or a passed day also
		// marks the first session of the day.
		string lastTimeShownAdOnGameLoad = PlayerPrefs.GetString("LastTimeShownAdOnGameLoad", null);
		if (string.IsNullOrEmpty(lastTimeShownAdOnGameLoad))
		{
			// first time
			_lastTimeShownAdOnGameLoad = now;
			_currentShownAdOnGameLoad = 0;
			
			IsFirstSessionOfTheDay = true;
			
			PlayerPrefs.SetString("LastTimeShownAdOnGameLoad", now.ToString());
		}
		else
		{
			System.DateTime.TryParse(lastTimeShownAdOnGameLoad, out _lastTimeShownAdOnGameLoad);
			
			if (now > _lastTimeShownAdOnGameLoad.AddDays(1)) // a day passed
			{
				IsFirstSessionOfTheDay = true;
				_currentShownAdOnGameLoad = 0;
			}
			else
			{
				_currentShownAdOnGameLoad = PlayerPrefs.GetInt("CurrentShownAdOnGameLoad", 0);
			}
		}
		
		// Release Google credentials are selected whatever the platform or build.
		_appId = ReleaseGoogleAppId;
		_signature = ReleaseGoogleSignature;
	}
	
	/// <summary>
	/// Runs after Awake. Every handler added here is removed in OnDisable, so enabling and
	/// disabling the component repeatedly does not stack subscriptions.
	/// </summary>
	private void OnEnable()
	{
		Chartboost.CBBinding.init(_appId, _signature);
		
		//Interstitial
		Chartboost.CBManager.didFailToLoadInterstitialEvent += DidFailToLoadInterstitialEvent;
		Chartboost.CBManager.didCloseInterstitialEvent += DidCloseInterstitialEvent;
		Chartboost.CBManager.didCacheInterstitialEvent += DidCacheInterstitialEvent;
		Chartboost.CBManager.didShowInterstitialEvent += DidShowInterstitialEvent;
		Chartboost.CBManager.didDismissInterstitialEvent += DidDismissInterstitialEvent;
		Chartboost.CBManager.didClickInterstitialEvent += DidClickInterstitialEvent;
		
		//MoreApps
		Chartboost.CBManager.didFailToLoadMoreAppsEvent += DidFailToLoadMoreAppsEvent;
		Chartboost.CBManager.didDismissMoreAppsEvent += DidDismissMoreAppsEvent;
		Chartboost.CBManager.didCloseMoreAppsEvent += DidCloseMoreAppsEvent;
		Chartboost.CBManager.didClickMoreAppsEvent += DidClickMoreAppsEvent;
		Chartboost.CBManager.didCacheMoreAppsEvent += DidCacheMoreAppsEvent;
		Chartboost.CBManager.didShowMoreAppsEvent += DidShowMoreAppsEvent;
		
		// Set last, so the static API reaches the SDK only after init and subscriptions are in
		// place.
		_isInit = true;
	}
	
	/// <summary>
	/// Called from Update every frame. When more than 24 hours have passed since a stored
	/// timestamp, it restarts that counter at zero and persists both the new timestamp and the zero
	/// count. For game-load ads it also flags the first session of the day.
	/// </summary>
	private void CheckLastTimeShownAds()
	{
		System.DateTime now = System.DateTime.Now;
		if (now > _lastTimeShownAdAfterXCompletedLevel.AddDays(1)) // more than a day has passed since we last showed an ad
		{
			PlayerPrefs.SetString("LastTimeShownAdAfterXCompletedLevel", now.ToString());
			_lastTimeShownAdAfterXCompletedLevel = now;
			_currentShownAdAfterXCompletedLevel = 0;
			PlayerPrefs.SetInt("CurrentShownAdAfterXCompletedLevel", 0);
		}
		if (now > _lastTimeShownAdOnGameLoad.AddDays(1)) // more than a day has passed since we last showed an ad
		{
			PlayerPrefs.SetString("LastTimeShownAdOnGameLoad", now.ToString());
			_lastTimeShownAdOnGameLoad = now;
			_currentShownAdOnGameLoad = 0;
			
			IsFirstSessionOfTheDay = true;
			
			PlayerPrefs.SetInt("CurrentShownAdOnGameLoad", 0);
		}
	}
	#endregion
	
	#region DeInitialization
	/// <summary>
	/// Clears _isInit first, so the static API and Update stop reaching the SDK before the handlers
	/// are removed and the binding is destroyed.
	/// </summary>
	private void OnDisable()
	{
		_isInit = false;
		
		//Interstitial
		Chartboost.CBManager.didFailToLoadInterstitialEvent -= DidFailToLoadInterstitialEvent;
		Chartboost.CBManager.didCloseInterstitialEvent -= DidCloseInterstitialEvent;
		Chartboost.CBManager.didCacheInterstitialEvent -= DidCacheInterstitialEvent;
		Chartboost.CBManager.didShowInterstitialEvent -= DidShowInterstitialEvent;
		Chartboost.CBManager.didDismissInterstitialEvent -= DidDismissInterstitialEvent;
		Chartboost.CBManager.didClickInterstitialEvent -= DidClickInterstitialEvent;
		
		//MoreApps
		Chartboost.CBManager.didFailToLoadMoreAppsEvent -= DidFailToLoadMoreAppsEvent;
		Chartboost.CBManager.didDismissMoreAppsEvent -= DidDismissMoreAppsEvent;
		Chartboost.CBManager.didCloseMoreAppsEvent -= DidCloseMoreAppsEvent;
		Chartboost.CBManager.didClickMoreAppsEvent -= DidClickMoreAppsEvent;
		Chartboost.CBManager.didCacheMoreAppsEvent -= DidCacheMoreAppsEvent;
		Chartboost.CBManager.didShowMoreAppsEvent -= DidShowMoreAppsEvent;
		
		Chartboost.CBBinding.destroy();
	}
	#endregion
	
	#region Frame Handling
	/// <summary>
	/// Forwards app pause and resume to the SDK, but only once it is initialized.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!_isInit)
		{
			return;
		}
		
		Chartboost.CBBinding.pause(paused);
	}
	
	/// <summary>
	/// The Escape check runs first. When the SDK consumes the back press, this frame's rollover
	/// check is skipped and runs on the next frame.
	/// </summary>
	public void Update()
	{
		if (!_isInit)
		{
			return;
		}
		
		//Back handling is Android specific
		if(Input.GetKeyUp(KeyCode.Escape) && Chartboost.CBBinding.onBackPressed())
		{
			return;
		}
		
		CheckLastTimeShownAds();
	}
	
	/// <summary>
	/// Keeps time frozen while an ad paused the app and is still visible. If another script set a
	/// nonzero scale meanwhile, that value is recorded so closing the ad restores it: a scale set
	/// to 1 during the ad is saved as 1, then forced back to 0.
	/// </summary>
	private void LateUpdate()
	{
		if (_adsPausedApp)
		{
			if (IsImpressionVisible())
			{
				if (Time.timeScale != 0)
				{
					_oldTimeScale = Time.timeScale;
				}
				Time.timeScale = 0;
			}
		}
	}

	/// <summary>
	/// Freezes (true) or restores (false) Time.timeScale. Either way, it then queues
	/// GameManager.TrySaveGameState four times through TimedCallbackService, with delays from 0.01
	/// to 0.07.
	/// </summary>
	private void SetPauseApp(bool state)
	{
		_adsPausedApp = state;
		if (_adsPausedApp) 
		{
			_oldTimeScale = Time.timeScale;
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = _oldTimeScale;
		}

		// Save Game state
		GameManager gameManager = GameManager.Instance;
		gameManager.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(GameManager.Instance.TrySaveGameState), 0.01f);
		gameManager.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(GameManager.Instance.TrySaveGameState), 0.03f);
		gameManager.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(GameManager.Instance.TrySaveGameState), 0.05f);
		gameManager.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(GameManager.Instance.TrySaveGameState), 0.07f);
	}
	#endregion
	
	/// <summary>
	/// Reads the ChartBoost sub-dictionary of remote data. A null argument or a missing
	/// sub-dictionary leaves the current limits untouched; otherwise each field is read with its
	/// initial constant as the fallback.
	/// </summary>
	public static void UpdateFromJSon(IDictionary json)
	{
		if (json != null)
		{
			IDictionary data = JSONObject.GetValueFromDict<IDictionary>(json, CHARTBOOST_JSON_KEY, null, true);
			if (data != null)
			{
				ShowAdAfterLevelXCompleted = JSONObject.GetIntValueFromDict(data, SHOW_AD_AFTER_EVERY_X_COMPLETED_LEVEL, _initialShowAdAfterLevelXCompleted);
				NumberOfAdShowOnLevelCompletionPerDay = JSONObject.GetIntValueFromDict(data, MAX_AD_AFTER_LEVEL_COMPLETION_PER_DAY, _initialNumberOfAdToShowOnLevelCompletionPerDay);
				NumberOfAdShowOnGameLoadPerDay = JSONObject.GetIntValueFromDict(data, MAX_AD_ON_GAME_LOAD_PER_DAY, _initialNumberOfAdToShowOnGameLoadPerDay);
			}
		}
	}

	#region static public methods
	/// <summary>
	/// Like every call in this region, it does nothing, or returns false, until OnEnable has run
	/// and whenever the player has paid.
	/// </summary>
	public static void CacheInterstitial(string location = null)
	{
		if (!_isInit || IsPaid)
		{
			return;
		}
		
		Chartboost.CBBinding.cacheInterstitial(location);
	}
	
	public static bool HasCachedInterstitial(string location = null)
	{
		if (!_isInit || IsPaid)
		{
			return false;
		}
		
		return Chartboost.CBBinding.hasCachedInterstitial(location);
	}
	
	public static void ShowInterstitial(string location = null)
	{
		if (!_isInit || IsPaid)
		{
			return;
		}
		
		Chartboost.CBBinding.showInterstitial(location);
	}
	
	public static void CacheMoreApps()
	{
		if (!_isInit || IsPaid)
		{
			return;
		}
		
		Chartboost.CBBinding.cacheMoreApps();
	}
	
	public static bool HasCachedMoreApps()
	{
		if (!_isInit || IsPaid)
		{
			return false;
		}
		
		return Chartboost.CBBinding.hasCachedMoreApps();
	}
	
	public static void ShowMoreApps()
	{
		if (!_isInit || IsPaid)
		{
			return;
		}
		
		Chartboost.CBBinding.showMoreApps();
	}
	
	/// <summary>
	/// Returns false for paid players, so LateUpdate then stops holding the freeze.
	/// </summary>
	public static bool IsImpressionVisible()
	{
		if (!_isInit || IsPaid)
		{
			return false;
		}
		
		return Chartboost.CBBinding.isImpressionVisible();
	}
	
	/// <summary>
	/// Forwards the orientation, LandscapeLeft by default, to the SDK.
	/// </summary>
	public static void ForceOrientation(ScreenOrientation orientation = ScreenOrientation.LandscapeLeft)
	{
		if (!_isInit || IsPaid)
		{
			return;
		}
		
		Chartboost.CBBinding.forceOrientation(orientation);
	}
	#endregion
	
	#region Events
	//Interstitial Events
	void DidFailToLoadInterstitialEvent (string location, Chartboost.CBManager.CBImpressionError impressionError)
	{
		// The handlers log an empty or null location as None.
		string message = "DidFailToLoadInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location) + " : " + impressionError.ToString();
		DebugLog(message);
	}
	
	void DidCloseInterstitialEvent (string location)
	{
		string message = "DidCloseInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location);
		
		// Continue the game
		SetPauseApp(false);
		
		DebugLog(message);
	}
	
	void DidCacheInterstitialEvent (string location)
	{
		string message = "DidCacheInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location);
		DebugLog(message);
	}
	
	void DidShowInterstitialEvent (string location)
	{
		string message = "DidShowInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location);
		
		// Showing an ad freezes the game; the matching close, dismiss or click handler unfreezes
		// it.
		SetPauseApp(true);
		
		DebugLog(message);
	}
	
		
	//Moreapps Events
	void DidDismissMoreAppsEvent ()
	{
		string message = "DidDismissMoreAppsEvent";
		
		SetPauseApp(false);
		
		DebugLog(message);
	}
	
	void DidCloseMoreAppsEvent ()
	{
		string message = "DidCloseMoreAppsEvent";
		
		SetPauseApp(false);
		
		DebugLog(message);
	}
	
	void DidCacheMoreAppsEvent ()
	{
		string message = "DidCacheMoreAppsEvent";

		DebugLog(message);
	}
	
	void DidClickMoreAppsEvent ()
	{
		string message = "DidClickMoreAppsEvent";

		SetPauseApp(false);
		
		DebugLog(message);
	}
	
	void DidShowMoreAppsEvent ()
	{
		string message = "DidShowMoreAppsEvent";

		SetPauseApp(true);
		
		DebugLog(message);
	}
	
	
	//Interstitial Events
	void DidDismissInterstitialEvent (string location)
	{
		string message = "DidDismissInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location);
		
		// The third argument makes the comparison ignore case.
		if ((string.Compare(location, ON_LEVEL_COMPLETION_LOCATION, true) == 0) || (string.Compare(location, ON_GAME_LOAD_LOCATION, true) == 0))
		{
			// Continue the game
			SetPauseApp(false);
		}
		else
		{
			// Unpause the game
			SetPauseApp(false);
		}
		
		DebugLog(message);
	}
	
	void DidClickInterstitialEvent (string location)
	{
		string message = "DidClickInterstitialEvent: " + (string.IsNullOrEmpty(location) ? "None" : location);

		// Clicking through also resumes the game and triggers the save calls queued in
		// SetPauseApp.
		SetPauseApp(false);
		
		DebugLog(message);
	}
	
	#region Error Callbacks
	//MoreApps
	void DidFailToLoadMoreAppsEvent (Chartboost.CBManager.CBImpressionError impressionError)
	{
		string message = "DidFailToLoadMoreAppsEvent: " + impressionError.ToString();
		
		DebugLog(message);
	}
	#endregion
		
	/// <summary>
	/// Every handler logs through the project's Logger.
	/// </summary>
	void DebugLog(string toLog)
	{
		Logger.Log(toLog);
	}
	#endregion
}
