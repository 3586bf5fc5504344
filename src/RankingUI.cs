/*
 * Drives a ranking panel that shows one of several mutually exclusive pages: friends list, world
 * rank, connect prompt, connecting, loading, failure, not played or service unavailable.
 * ShowRanking is the entry point, and Update calls it again every 120 seconds of real time. Each
 * Show* method records the page in _currentPageView and calls HideAll before turning its own
 * objects on. Leaderboard data comes back asynchronously through DemonwareManager callbacks, which
 * cache the result by leaderboard id and call the matching Show* method again. That call then
 * finds the cached data, draws it, and clears the cache so the next refresh fetches fresh data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static Demonware;
using UnityEngine;

public class RankingUI : MonoBehaviour, DemonwareManager.IFacebookReadyHandler
{


	/// <summary>
	/// Page identifiers stored in _currentPageView. ShowRanking adopts only
	/// FacebookFriendsScrollView and WorldRanking from its caller; None means keep the current
	/// page.
	/// </summary>
	public enum RankingPageView
	{
		FacebookConnect,
		FacebookConnecting,
		FacebookConnectionFailed,
		FacebookFriendsScrollView,
		WorldRanking,
		DataFetching,
		DataFetchingFailed,
		ServiceNotAvailable,
		None
	}

	/// <summary>
	/// Static, so the last tab chosen carries over to every RankingUI created later in the same
	/// run. Awake reads it to pick the starting page.
	/// </summary>
	private static bool GlobalFacebookMode;

	[SerializeField]
	private UnityEngine.GameObject _playerTimeEntryPrefab;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UnityEngine.GameObject _facebookConnectGO;

	[SerializeField]
	private UnityEngine.GameObject _facebookConnectingGO;

	[SerializeField]
	private UnityEngine.GameObject _facebookConnectionFailedGO;

	[SerializeField]
	private UnityEngine.GameObject _facebookFriendsScrollViewGO;

	[SerializeField]
	private UIGrid _facebookFriendsUIGrid;

	[SerializeField]
	private UnityEngine.GameObject _worldRankingGO;

	[SerializeField]
	private UILabel _worldRankingDescription1Label;

	[SerializeField]
	private UILabel _worldRankingDescription2Label;

	[SerializeField]
	private UILabel _worldRankingDescription3Label;

	[SerializeField]
	private UILabel _worldRankingDescription3Labelb;

	[SerializeField]
	private UnityEngine.GameObject _dataFetchingGO;

	[SerializeField]
	private UnityEngine.GameObject _dataFetchFailedGO;

	[SerializeField]
	private UnityEngine.GameObject _serviceNotAvailableGO;

	[SerializeField]
	private UnityEngine.GameObject _worldRankingNotPlayedGO;

	[SerializeField]
	private UnityEngine.GameObject _facebookFriendsNotPlayedGO;

	[SerializeField]
	private TabButton _tabFacebookFriendsButton;

	[SerializeField]
	private TabButton _tabWorldButton;

	/// <summary>
	/// Stored as DateTime ticks; GetLeaderboardIdOnTime turns it back into a DateTime. Zero means
	/// no ending time was given.
	/// </summary>
	private long _endingTime;

	/// <summary>
	/// True from the moment Connect is pressed until FacebookReady runs. While it is true,
	/// ShowFacebook shows the connecting page instead of the connect prompt.
	/// </summary>
	private bool _isConnectingToFacebook;

	/// <summary>
	/// While a world or friends request is pending, these flags stop a refresh from sending the
	/// same request again; the loading page is shown instead.
	/// </summary>
	private bool _isFetchingWorldData;

	private bool _isFetchingFriendsData;

	private float lastTimeRefreshed;

	private RankingUI.RankingPageView _currentPageView = RankingUI.RankingPageView.None;

	/// <summary>
	/// Shared by both loaders: the callbacks use the id requested most recently by either one as
	/// their cache key, and fall back to the current course's id when it is -1.
	/// </summary>
	private int _leaderboardRequested = -1;

	/// <summary>
	/// Cache filled by the async callbacks and read once by the Show* methods, which then clear it.
	/// A failed friends request stores null under its key.
	/// </summary>
	private Dictionary<int, IList<LeaderboardReadBuffer>> _facebookFriendsLeaderboardEntries = new Dictionary<int, IList<LeaderboardReadBuffer>>();

	private Dictionary<int, RankingUI.WorldRankingInfo> _worldRankings = new Dictionary<int, RankingUI.WorldRankingInfo>();

	private PlayerTimeEntry _playerEntryUI;

	/// <summary>
	/// Index of the local player's row in the friends grid, or -1 if none.
	/// RepositioningFacebookFriendsGrid uses it to decide whether to center on that row.
	/// </summary>
	private int playerPositionInList = -1;

	private RankingUI.OnWorldDataObtained _onWorldDataObtained;

	private RankingUI.OnFriendDataObtained _onFriendDataObtained;

	public RankingUI()
	{
	}

	/// <summary>
	/// Makes sure the social registration state is read only once per run; later instances keep
	/// whatever tab GlobalFacebookMode was last set to.
	/// </summary>
	private static bool GlobalFacebookModeFirstInit = false;
	public void AddWorldDataObtainedListener(RankingUI.OnWorldDataObtained callback)
	{
		this._onWorldDataObtained += callback;
	}

	public void RemoveWorldDataObtainedListener(RankingUI.OnWorldDataObtained callback)
	{
		this._onWorldDataObtained -= callback;
	}

	public void AddFriendDataObtainedListener(RankingUI.OnFriendDataObtained callback)
	{
		this._onFriendDataObtained += callback;
	}

	public void RemoveFriendDataObtainedListener(RankingUI.OnFriendDataObtained callback)
	{
		this._onFriendDataObtained -= callback;
	}

	/// <summary>
	/// Deactivating the object also stops Update, so no automatic refresh happens while the panel
	/// is hidden.
	/// </summary>
	public void HideRanking()
	{
		NGUITools.SetActive(base.gameObject, false);
	}

	public RankingUI.RankingPageView GetCurrentRankingView()
	{
		return this._currentPageView;
	}

	private void Awake()
	{
		this._leaderboardRequested = -1;
		UnityService<GameFlowService>.Instance.OnStoreRequested += new GameFlowService.StoreRequested(this.StoreResquested);
		UnityService<GameFlowService>.Instance.OnStoreEndRequested += new GameFlowService.StoreEndResquested(this.StoreEnded);

	    // The first instance seeds the tab choice from the social registration state, where 1
	    // means registered.
	    if (!GlobalFacebookModeFirstInit)
	    {
	        GlobalFacebookMode = Demonware.DW_IsFacebookRegistered() == 1; 
	    }
	    
		this._currentPageView = ((!RankingUI.GlobalFacebookMode) ? RankingUI.RankingPageView.WorldRanking : RankingUI.RankingPageView.FacebookFriendsScrollView);
	    GlobalFacebookModeFirstInit = true;
	}


	private void OnDestroy()
	{
		UnityService<GameFlowService>.Instance.OnStoreRequested -= new GameFlowService.StoreRequested(this.StoreResquested);
		UnityService<GameFlowService>.Instance.OnStoreEndRequested -= new GameFlowService.StoreEndResquested(this.StoreEnded);
	}


	/// <summary>
	/// Hides the friends grid while the store is open, but only if the friends list is the current
	/// page.
	/// </summary>
	private void StoreResquested()
	{
		if (this._currentPageView == RankingUI.RankingPageView.FacebookFriendsScrollView)
		{
			this._facebookFriendsUIGrid.gameObject.SetActive(false);
		}
	}

	private void StoreEnded()
	{
		if (this._currentPageView == RankingUI.RankingPageView.FacebookFriendsScrollView)
		{
			this._facebookFriendsUIGrid.gameObject.SetActive(true);
			// The grid is repositioned 0.01 seconds after it is re-enabled, not straight away, so
			// that the scroll offset is set again once the grid shows.
			GameManager.Instance.TimedCallbackService.AddNewTimedCallback(new TimedCallbackService.TimedCallback(this.RepositioningFacebookFriendsGrid), 0.01f, true, false);
		}
	}

	private void Update()
	{
		// lastTimeRefreshed is reset by every ShowRanking call. A manual call therefore pushes the
		// next automatic refresh back by a full 120 seconds.
		if (Time.realtimeSinceStartup > this.lastTimeRefreshed + 120f)
		{
			this.ShowRanking(this._currentPageView, this._endingTime);
		}
	}

	/// <summary>
	/// Resets the refresh timer, stores endingTime, and picks a page. The friends page is chosen if
	/// the current page is friends or the connect prompt, or if social is enabled and Facebook is
	/// connected. Otherwise the world page is chosen, or the service-unavailable page when offline.
	/// Other view values passed in leave the previous page in place.
	/// </summary>
	public void ShowRanking([Optional][DefaultParameterValue(RankingUI.RankingPageView.None)] RankingUI.RankingPageView viewMode, long endingTime = 0)
	{
		this.lastTimeRefreshed = Time.realtimeSinceStartup;
		this._endingTime = endingTime;

		if (viewMode != RankingUI.RankingPageView.None)
		{
			switch (viewMode)
			{
			case RankingUI.RankingPageView.FacebookFriendsScrollView:
			case RankingUI.RankingPageView.WorldRanking:
				this._currentPageView = viewMode;
				break;
			}
		}

		// ShowTabsBtn runs here because ShowServiceNotAvailable hides the tabs, and a later
		// refresh while connected has to bring them back.
		if (GameManager.IsConnectedToSocial)
		{
			this.ShowTabsBtn();
			CourseData courseDataByCurrentMode = CourseDataHelper.GetCourseDataByCurrentMode();
			if (this._currentPageView == RankingUI.RankingPageView.FacebookFriendsScrollView || this._currentPageView == RankingUI.RankingPageView.FacebookConnect || (DemonwareManager.Instance.SocialEnabled && DemonwareManager.Instance.IsFacebookConnected))
			{
				this.ShowFacebook(courseDataByCurrentMode);
			}
			else
			{
				this.ShowWorldRanking(courseDataByCurrentMode);
			}
		}
		else
		{
			this.ShowServiceNotAvailable();
		}
		NGUITools.SetActive(base.gameObject, true);
	}

	/// <summary>
	/// The rank is shown only if the course was played or the mode is course of the day or
	/// yesterday. On a cache miss this starts a fetch and shows the loading page; the world
	/// callback then calls this method again with data cached. In every case the friends tab sprite
	/// is set to off and the world tab sprite to on.
	/// </summary>
	private void ShowWorldRanking(CourseData courseData)
	{
		this._currentPageView = RankingUI.RankingPageView.WorldRanking;
		this.HideAll();
		if (GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay || GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfYesterday || GameProgressManager.Instance.CheckIfPlayed(courseData))
		{
			int leaderboardIdOnTime = this.GetLeaderboardIdOnTime(courseData);
			if (leaderboardIdOnTime == -1)
			{
				this.ShowServiceNotAvailable();
			}
			else if (!this._isFetchingWorldData && this.LoadWorldDataIfNotLoaded(leaderboardIdOnTime))
			{
				NGUITools.SetActive(this._worldRankingGO, true);
				NGUITools.SetActive(this._worldRankingNotPlayedGO, false);
				if (this._titleLabel != null)
				{
					this._titleLabel.text = Localization.Get("UI_Ranking_World_Title");
				}
				// The key is always present here, because LoadWorldDataIfNotLoaded returned true
				// only for a cached id.
				RankingUI.WorldRankingInfo worldRankingInfo = this._worldRankings[leaderboardIdOnTime];
				this._worldRankingDescription1Label.text = worldRankingInfo.FormattedScoreTime;
				// Picks the percentile text from Ratio. With one entry it shows "1". At 0.9 or
				// more it shows "10" using the Description2b text. For example, Ratio 0.37 gives
				// ceil(3.7)*10 = 40 with Description2, and Ratio 0.73 gives 100 - floor(7.3)*10 =
				// 30 with Description2b.
				if (worldRankingInfo.EntriesCount == 1)
				{
					this._worldRankingDescription2Label.text = string.Format(Localization.Get("UI_Ranking_World_Description2"), "1");
				}
				else if ((double)worldRankingInfo.Ratio >= 0.9)
				{
					this._worldRankingDescription2Label.text = string.Format(Localization.Get("UI_Ranking_World_Description2b"), "10");
				}
				else
				{
					float num;
					if ((double)worldRankingInfo.Ratio < 0.1)
					{
						// Ratio 0.04 gives ceil(0.4)*10 = 10, so every positive ratio below 0.1
						// shows 10.
						num = (float)Math.Ceiling((double)(worldRankingInfo.Ratio * 10f)) * 10f;
						if (num < 1f)
						{
							num = 1f;
						}
						this._worldRankingDescription2Label.text = string.Format(Localization.Get("UI_Ranking_World_Description2"), num.ToString());
					}
					else if ((double)worldRankingInfo.Ratio <= 0.5)
					{
						num = (float)Math.Ceiling((double)(worldRankingInfo.Ratio * 10f)) * 10f;
						this._worldRankingDescription2Label.text = string.Format(Localization.Get("UI_Ranking_World_Description2"), num.ToString());
					}
					else
					{
						num = 100f - (float)Math.Floor((double)(worldRankingInfo.Ratio * 10f)) * 10f;
						this._worldRankingDescription2Label.text = string.Format(Localization.Get("UI_Ranking_World_Description2b"), num.ToString());
					}
				}
				this._worldRankingDescription3Label.text = string.Format(Localization.Get("UI_Ranking_World_Description3"), worldRankingInfo.Rank);
				// Shown next to the rank label, for example " / 250" for 250 entries.
				this._worldRankingDescription3Labelb.text = " / " + worldRankingInfo.EntriesCount.ToString();
				// Clearing the cache after drawing makes the next refresh fetch fresh data, not
				// show this snapshot again.
				this.ClearRankings();
			}
			else
			{
				this.ShowFetchingData();
			}
		}
		else
		{
			NGUITools.SetActive(this._worldRankingGO, false);
			NGUITools.SetActive(this._worldRankingNotPlayedGO, true);
			if (this._titleLabel != null)
			{
				this._titleLabel.text = Localization.Get("UI_Ranking_World_Title");
			}
		}
		this._tabFacebookFriendsButton.SetStateManually(UIButtonColor.State.Disabled);
		this._tabWorldButton.SetStateManually(UIButtonColor.State.Normal);
	}

	/// <summary>
	/// Also hides both tab buttons; only ShowRanking turns them back on, through ShowTabsBtn.
	/// </summary>
	private void ShowServiceNotAvailable()
	{
		this._currentPageView = RankingUI.RankingPageView.ServiceNotAvailable;
		this.HideAll();
		this.HideTabsBtn();
		NGUITools.SetActive(this._serviceNotAvailableGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_ServiceNotAvailable_Title");
		}
	}

	/// <summary>
	/// Writes to the first UILabel found under the service-unavailable object; nothing happens if
	/// the object or a label is missing.
	/// </summary>
	public void SetServiceNotAvailableText(string text)
	{
		if (this._serviceNotAvailableGO != null)
		{
			UILabel componentInChildren = this._serviceNotAvailableGO.GetComponentInChildren<UILabel>();
			if (componentInChildren != null)
			{
				componentInChildren.text = text;
			}
		}
	}

	/// <summary>
	/// If social is disabled this falls back to the world page. The tab sprites below are still set
	/// afterwards in every branch, friends on and world off.
	/// </summary>
	private void ShowFacebook(CourseData courseData)
	{
		if (DemonwareManager.Instance.SocialEnabled)
		{
			if (DemonwareManager.Instance.IsFacebookConnected)
			{
				int leaderboardIdOnTime = this.GetLeaderboardIdOnTime(courseData);
				this.ShowFacebookFriendsScrollView(leaderboardIdOnTime);
			}
			else if (this._isConnectingToFacebook)
			{
				this.ShowFacebookConnecting();
			}
			else
			{
				this.ShowFacebookConnect();
			}
		}
		else
		{
			this.ShowWorldRanking(courseData);
		}
		this._tabFacebookFriendsButton.SetStateManually(UIButtonColor.State.Normal);
		this._tabWorldButton.SetStateManually(UIButtonColor.State.Disabled);
	}

	/// <summary>
	/// For course of the day with an ending time, uses the previous leaderboard when now is the
	/// same calendar day as the ending time and it is noon or later. For example, an ending time on
	/// today's date viewed at 13:00 selects GetPreviousLeaderboardId.
	/// </summary>
	private int GetLeaderboardIdOnTime(CourseData courseData)
	{
		int result = courseData.GetLeaderboardId();
		if (this._endingTime != 0L && GameManager.Instance.CurrentMode == GameManager.GameMode.CourseOfTheDay)
		{
			DateTime now = DateTime.Now;
			DateTime dateTime = new DateTime(this._endingTime);
			if (now.Year == dateTime.Year && now.Month == dateTime.Month && now.Day == dateTime.Day && now.Hour >= 12)
			{
				result = CourseOfTheDayManager.Instance.GetPreviousLeaderboardId();
			}
		}
		return result;
	}

	/// <summary>
	/// An id of -1 means no leaderboard is available. The page is set before HideAll so that the
	/// loading page can override it when the data isn't cached yet.
	/// </summary>
	private void ShowFacebookFriendsScrollView(int leaderboardId)
	{
		if (leaderboardId == -1)
		{
			this.ShowServiceNotAvailable();
		}
		else
		{
			this._currentPageView = RankingUI.RankingPageView.FacebookFriendsScrollView;
			this.HideAll();
			if (!this._isFetchingFriendsData && this.LoadFriendDataIfNotLoaded(leaderboardId))
			{
				NGUITools.SetActive(this._facebookFriendsScrollViewGO, true);
				NGUITools.SetActive(this._facebookFriendsNotPlayedGO, false);

				if (this._titleLabel != null)
				{
					this._titleLabel.text = Localization.Get("UI_Ranking_FacebookFriends_Title");
				}
				this.SetupFacebookFriendsUIGrid(leaderboardId);
				this.ClearRankings();
			}
			else
			{
				this.ShowFetchingData();
			}
		}
	}

	private void ShowFacebookConnecting()
	{
		this._currentPageView = RankingUI.RankingPageView.FacebookConnecting;
		this.HideAll();
		NGUITools.SetActive(this._facebookConnectingGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_FacebookConnecting_Title");
		}
	}

	private void ShowFacebookConnect()
	{
		this._currentPageView = RankingUI.RankingPageView.FacebookConnect;
		this.HideAll();
		NGUITools.SetActive(this._facebookConnectGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_FacebookNotConnected_Title");
		}
	}

	private void ShowFetchingData()
	{
		this._currentPageView = RankingUI.RankingPageView.DataFetching;
		this.HideAll();
		NGUITools.SetActive(this._dataFetchingGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_FetchingData_Title");
		}
	}

	private void ShowFacebookConnectionFailed()
	{
		this._currentPageView = RankingUI.RankingPageView.FacebookConnectionFailed;
		this.HideAll();
		NGUITools.SetActive(this._facebookConnectionFailedGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_FacebookConnectionFailed_Title");
		}
	}

	private void ShowFetchingDataFailed()
	{
		this._currentPageView = RankingUI.RankingPageView.DataFetchingFailed;
		this.HideAll();
		NGUITools.SetActive(this._dataFetchFailedGO, true);
		if (this._titleLabel != null)
		{
			this._titleLabel.text = Localization.Get("UI_Ranking_FetchingDataFailed_Title");
		}
	}

	/// <summary>
	/// Rebuilds the grid from scratch: it destroys the old rows, creates one prefab row per entry,
	/// and marks the row whose IsHero is 1 as the local player. The dictionary indexer requires the
	/// key to exist, which LoadFriendDataIfNotLoaded guarantees. A null list draws nothing, and an
	/// empty list shows the not-played page.
	/// </summary>
	private void SetupFacebookFriendsUIGrid(int leaderboardId)
	{

		if (this._facebookFriendsLeaderboardEntries != null && this._facebookFriendsUIGrid != null)
		{
			
			// Reset before rebuilding, so a stale row from the previous list is never used for
			// centering.
			_playerEntryUI = null;

			playerPositionInList = -1;
			GameObjectUtility.DestroyAllChildrens(this._facebookFriendsUIGrid.gameObject);
			IList<LeaderboardReadBuffer> list = this._facebookFriendsLeaderboardEntries[leaderboardId];
			if (list != null)
			{
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						GameObject gameObject = UnityEngine.Object.Instantiate(this._playerTimeEntryPrefab, Vector3.zero, Quaternion.identity) as GameObject;
						// Rows are parented to the grid and given unit scale so that
						// UIGrid.Reposition lays them out in the grid's own space.
						gameObject.transform.parent = this._facebookFriendsUIGrid.transform;
						gameObject.transform.localScale = Vector3.one;
						PlayerTimeEntry component = gameObject.GetComponent<PlayerTimeEntry>();

						if (component != null)
						{
							bool isLocalPlayer = list[i].IsHero == 1;

							if (isLocalPlayer) 
							{
								_playerEntryUI = component;
								playerPositionInList = i;
							}

							component.SetData(list[i], isLocalPlayer);
						}
					}
					// A one-shot subscription: OnGridSetupDone removes itself once the first
					// reposition finishes.
					this._facebookFriendsUIGrid.onReposition += this.OnGridSetupDone;
					this._facebookFriendsUIGrid.Reposition();
				}
				else
				{
					NGUITools.SetActive(this._facebookFriendsScrollViewGO, false);
					NGUITools.SetActive(this._facebookFriendsNotPlayedGO, true);
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when the id is already cached. Otherwise it starts a rank request, except
	/// for id -1, and returns false; the callback then fills the cache and redraws the page.
	/// </summary>
	private bool LoadWorldDataIfNotLoaded(int leaderboardId)
	{
		this._leaderboardRequested = leaderboardId;
		bool result;
		if (!this._worldRankings.ContainsKey(leaderboardId))
		{
			if (leaderboardId != -1)
			{
				this._isFetchingWorldData = true;
				DemonwareManager.Instance.GetPlayerLeaderboardRank(leaderboardId, new DemonwareManager.AsyncRankInfo(this.OnWorldLeaderboardDataObtainedCallback), 30f);
			}
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Same contract as LoadWorldDataIfNotLoaded, but requests the friends leaderboard rows and
	/// sets _isFetchingFriendsData.
	/// </summary>
	private bool LoadFriendDataIfNotLoaded(int leaderboardId)
	{
		this._leaderboardRequested = leaderboardId;
		bool result;
		if (!this._facebookFriendsLeaderboardEntries.ContainsKey(leaderboardId))
		{
			if (leaderboardId != -1)
			{
				this._isFetchingFriendsData = true;
				DemonwareManager.Instance.RequestLeaderboardData(leaderboardId, 1, 0, new DemonwareManager.OnLeaderboardDataObtainedCallback(this.OnFriendsLeaderboardDataObtainedCallback), 30f);
			}
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	private void OnWorldLeaderboardDataObtainedCallback(float rankRatio, int rank, int nbInLeaderboard, float scoreTime)
	{
		this._isFetchingWorldData = false;
		// A zero in any of the four values counts as failure. In that case nothing is cached, the
		// failure page is shown, and listeners receive (0, 0).
		bool flag = (double)rankRatio == 0.0 || rank == 0 || nbInLeaderboard == 0 || (double)scoreTime == 0.0;
		if (!flag)
		{
			int key = (this._leaderboardRequested != -1) ? this._leaderboardRequested : CourseDataHelper.GetCourseDataByCurrentMode().GetLeaderboardId();
			this._worldRankings[key] = new RankingUI.WorldRankingInfo(rankRatio, rank, nbInLeaderboard, scoreTime);
		}
		if (flag)
		{
			this.ShowFetchingDataFailed();
			if (this._onWorldDataObtained != null)
			{
				this._onWorldDataObtained(0, 0);
			}
		}
		else
		{
			// The result was just cached, so this call draws the rank directly and does not fetch
			// again.
			this.ShowWorldRanking(CourseDataHelper.GetCourseDataByCurrentMode());
			if (this._onWorldDataObtained != null)
			{
				this._onWorldDataObtained(rank, nbInLeaderboard);
			}
		}
	}

    private void OnFriendsLeaderboardDataObtainedCallback(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry)
	{
        _isFetchingFriendsData = false;
        int leaderboardId = ((_leaderboardRequested != -1) ? _leaderboardRequested : CourseDataHelper.GetCourseDataByCurrentMode().GetLeaderboardId());
        // Null is stored too, so the key exists until ClearRankings. A later friends page call
        // then skips the fetch, and SetupFacebookFriendsUIGrid draws nothing.
        _facebookFriendsLeaderboardEntries[leaderboardId] = leaderboardEntries;
        if (leaderboardEntries == null)
        {
            ShowFetchingDataFailed();
            if (_onFriendDataObtained != null)
            {
                // Listeners tell failure apart by the null list.
                _onFriendDataObtained(null, null);
            }
        }
        else
        {
            ShowFacebookFriendsScrollView(leaderboardId);
            if (_onFriendDataObtained != null)
            {
                _onFriendDataObtained(leaderboardEntries, playerEntry);
            }
        }
	}

	/// <summary>
	/// Both tab sprites go to the on state here; the Show* method that runs next then turns the
	/// inactive tab off.
	/// </summary>
	private void ShowTabsBtn()
	{
		if (this._tabFacebookFriendsButton != null)
		{
			NGUITools.SetActive(this._tabFacebookFriendsButton.Button.gameObject, true);
			this._tabFacebookFriendsButton.SetStateManually(UIButtonColor.State.Normal);
		}
		if (this._tabWorldButton != null)
		{
			NGUITools.SetActive(this._tabWorldButton.Button.gameObject, true);
			this._tabWorldButton.SetStateManually(UIButtonColor.State.Normal);
		}
	}

	private void HideTabsBtn()
	{
		if (this._tabFacebookFriendsButton != null)
		{
			NGUITools.SetActive(this._tabFacebookFriendsButton.Button.gameObject, false);
		}
		if (this._tabWorldButton != null)
		{
			NGUITools.SetActive(this._tabWorldButton.Button.gameObject, false);
		}
	}

	private void HideDataFetchFailed()
	{
		NGUITools.SetActive(this._dataFetchFailedGO, false);
	}

	private void HideDataFetching()
	{
		NGUITools.SetActive(this._dataFetchingGO, false);
	}

	private void HideFacebookConnect()
	{
		NGUITools.SetActive(this._facebookConnectGO, false);
	}

	private void HideFacebookConnecting()
	{
		NGUITools.SetActive(this._facebookConnectingGO, false);
	}

	private void HideFacebookConnectionFailed()
	{
		NGUITools.SetActive(this._facebookConnectionFailedGO, false);
	}

	private void HideFacebookFriendsScrollView()
	{
		NGUITools.SetActive(this._facebookFriendsScrollViewGO, false);
	}

	private void HideServiceNotAvailable()
	{
		NGUITools.SetActive(this._serviceNotAvailableGO, false);
	}

	private void HideWorldRanking()
	{
		NGUITools.SetActive(this._worldRankingGO, false);
	}

	private void HideWorldRankingNotPlayed()
	{
		NGUITools.SetActive(this._worldRankingNotPlayedGO, false);
	}

	private void HideFacebookFriendsNotPlayed()
	{
		NGUITools.SetActive(this._facebookFriendsNotPlayedGO, false);
	}

	/// <summary>
	/// Every Show* method calls this first so that only one page is visible. A new page object has
	/// to be added here, or it stays visible next to the others.
	/// </summary>
	private void HideAll()
	{
		this.HideDataFetchFailed();
		this.HideDataFetching();
		this.HideFacebookConnect();
		this.HideFacebookConnecting();
		this.HideFacebookConnectionFailed();
		this.HideFacebookFriendsScrollView();
		this.HideServiceNotAvailable();
		this.HideWorldRanking();
		this.HideWorldRankingNotPlayed();
		this.HideFacebookFriendsNotPlayed();
	}

	/// <summary>
	/// Called by DemonwareManager after registration in OnFacebookConnectPressed. On success it
	/// redraws only if the connecting page is still shown, so a switch to the world tab in the
	/// meantime is kept. On failure it always shows the connection-failed page.
	/// </summary>
	public void FacebookReady()
	{
		this._isConnectingToFacebook = false;
		if (DemonwareManager.Instance.IsFacebookConnected)
		{
			if (this._currentPageView == RankingUI.RankingPageView.FacebookConnecting)
			{
				this.ShowFacebook(CourseDataHelper.GetCourseDataByCurrentMode());
			}
		}
		else
		{
			this.ShowFacebookConnectionFailed();
		}
	}

	/// <summary>
	/// When offline it opens the no-connection popup instead. The order matters: the page and flag
	/// are set before FB init starts, so any refresh during the wait keeps showing the connecting
	/// page.
	/// </summary>
	private void OnFacebookConnectPressed(object sender)
	{
		if (!GameManager.IsConnectedToSocial)
		{
			UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
		}
		else
		{
			this.ShowFacebookConnecting();
			DemonwareManager.Instance.AddCallbackWhenFacebookReady(this);
			this._isConnectingToFacebook = true;
			FacebookManager.Instance.CallFBInit(false);
		}
	}

	/// <summary>
	/// Also updates the static tab choice, so later panels open on the world tab.
	/// </summary>
	private void OnTabWorldPressed(object sender)
	{
		RankingUI.GlobalFacebookMode = false;
		this.ShowWorldRanking(CourseDataHelper.GetCourseDataByCurrentMode());
	}

	private void OnTabFriendsPressed(object sender)
	{
		RankingUI.GlobalFacebookMode = true;
		this.ShowFacebook(CourseDataHelper.GetCourseDataByCurrentMode());
	}

	public void ClearRankings()
	{
		this._facebookFriendsLeaderboardEntries.Clear();
		this._worldRankings.Clear();
	}

	/// <summary>
	/// Removes itself from onReposition after the first call, so later repositions of the grid
	/// don't recenter the list.
	/// </summary>
	public void OnGridSetupDone()
	{
		this.RepositioningFacebookFriendsGrid();
		this._facebookFriendsUIGrid.onReposition -= this.OnGridSetupDone;
	}

	/// <summary>
	/// Needs a UICenterOnChild on the grid; without one nothing happens. It centers on the local
	/// player only when there are more than three rows and the player is at index 2 or later. For
	/// example, with 5 rows and the player at index 3 it centers; with the player at index 1 it
	/// scrolls to the top.
	/// </summary>
	private void RepositioningFacebookFriendsGrid()
	{
		UICenterOnChild component = this._facebookFriendsUIGrid.GetComponent<UICenterOnChild>();
		if (component != null)
		{
			if (this._playerEntryUI != null)
			{
				int childCount = this._facebookFriendsUIGrid.transform.childCount;
				if (childCount > 3 && playerPositionInList > 1)
				{
					component.CenterOn(this._playerEntryUI.transform);
				}
				else
				{
					this.GoToTop();
				}
			}
			else
			{
				this.GoToTop();
			}
		}
	}

	private void GoToTop()
	{
		UIScrollView component = this._facebookFriendsScrollViewGO.GetComponent<UIScrollView>();
		if (component != null)
		{
			component.ResetPosition();
		}
	}

	/// <summary>
	/// Read-only snapshot of one world rank result, cached per leaderboard id by
	/// OnWorldLeaderboardDataObtainedCallback.
	/// </summary>
	private class WorldRankingInfo
	{
		private float _ratio;

		private int _rank;

		private int _entriesCount;

		private float _scoreTime;

		public WorldRankingInfo(float ratio, int rank, int entriesCount, float scoreTime)
		{
			this._ratio = ratio;
			this._rank = rank;
			this._entriesCount = entriesCount;
			this._scoreTime = scoreTime;
		}

		public float Ratio
		{
			get
			{
				return this._ratio;
			}
		}

		public int Rank
		{
			get
			{
				return this._rank;
			}
		}

		public int EntriesCount
		{
			get
			{
				return this._entriesCount;
			}
		}

		public float ScoreTime
		{
			get
			{
				return this._scoreTime;
			}
		}

		public string FormattedScoreTime
		{
			get
			{
				return PlayerTimeEntry.GetTimeString(this._scoreTime);
			}
		}
	}

	/// <summary>
	/// Tab state is shown only by swapping the button's normal sprite between SpriteNameOn and
	/// SpriteNameOff; any state other than Normal or Disabled leaves it as it is.
	/// </summary>
	[Serializable]
	private class TabButton
	{
		public UIButton Button;

		public string SpriteNameOn;

		public string SpriteNameOff;

		public void SetStateManually(UIButtonColor.State state)
		{
			switch (state)
			{
			case UIButtonColor.State.Normal:
				this.Button.normalSprite = this.SpriteNameOn;
				break;
			case UIButtonColor.State.Disabled:
				this.Button.normalSprite = this.SpriteNameOff;
				break;
			}
		}
	}

    /// <summary>
    /// Receives the friend rows and the player's own entry on success, and (null, null) on failure.
    /// </summary>
    public delegate void OnFriendDataObtained(IList<LeaderboardReadBuffer> leaderboardEntries, LeaderboardReadBuffer playerEntry);

    /// <summary>
    /// Receives the player's rank and the leaderboard size on success, and (0, 0) on failure.
    /// </summary>
    public delegate void OnWorldDataObtained(int playerRank, int nbInLeaderboard);
}
