/*
 * Drives a friends' race-time panel. ShowLoading and ShowLoadingError only change the loading text
 * and spinner, while SetData rebuilds the friend list and then swaps the loading object for the
 * friends object. A connect press either requests the no-connection popup or registers this panel
 * with DemonwareManager before starting the Facebook init. DemonwareManager later calls
 * FacebookReady, which only shows the friends object, so the list seen then is whatever SetData
 * last built.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class FacebookRanking : MonoBehaviour, DemonwareManager.IFacebookReadyHandler
{
    [SerializeField]
    private GameObject _playerTimeEntryPrefab;

    [SerializeField]
    private GameObject _loadingGO;

    [SerializeField]
    private GameObject _facebookFriendsGO;

    [SerializeField]
    private UIGrid _facebookFriendsUIGrid;

    [SerializeField]
    private UILabel _loadingText;

    [SerializeField]
    private UISprite _loadingSprite;

    public void ShowLoading()
    {
        if (_loadingText != null)
        {
            _loadingText.text = Localization.Get("UI_Ranking_FetchingDataFromServer");
        }

        if (_loadingSprite != null)
        {
            _loadingSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The loading object stays visible and only the spinner stops; only ShowFacebookFriends hides
    /// the loading object.
    /// </summary>
    public void ShowLoadingError()
    {
        if (_loadingText != null)
        {
            _loadingText.text = Localization.Get("UI_Ranking_FetchingDataFromServerFailed");
        }

        if (_loadingSprite != null)
        {
            _loadingSprite.gameObject.SetActive(false);
        }
    }

    public void SetData(IList<Demonware.LeaderboardReadBuffer> leaderboardEntries)
    {
        SetupFacebookFriendsUIGrid(leaderboardEntries);
        ShowFacebookFriends();
    }

    private void ShowFacebookFriends()
    {
        NGUITools.SetActive(_loadingGO, false);
        NGUITools.SetActive(_facebookFriendsGO, true);
    }

    void SetupFacebookFriendsUIGrid(IList<Demonware.LeaderboardReadBuffer> leaderboardEntries)
    {
        // Clearing first makes repeated SetData calls replace the rows instead of appending them;
        // an empty list leaves the grid empty.
        GameObjectUtility.DestroyAllChildrens(_facebookFriendsUIGrid.gameObject);

        for (int i = 0; i < leaderboardEntries.Count; i++)
        {
            GameObject playerTimeEntry = Instantiate(_playerTimeEntryPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Setting parent keeps the world scale, so the local scale is reset to one afterwards
            // to match the grid's units.
            playerTimeEntry.transform.parent = _facebookFriendsUIGrid.transform;
            playerTimeEntry.transform.localScale = Vector3.one;

            PlayerTimeEntry playerTimeEntryScript = playerTimeEntry.GetComponent<PlayerTimeEntry>();
            // An instance without a PlayerTimeEntry component stays in the grid as a row with no
            // data.
            if (playerTimeEntryScript != null)
            {
                playerTimeEntryScript.SetData(leaderboardEntries[i], false);
            }
        }

        // Lays the new children out at once with Reposition and also flags the grid to lay them
        // out again later.
        _facebookFriendsUIGrid.repositionNow = true;
        _facebookFriendsUIGrid.Reposition();
    }

    #region DemonwareManager.IFacebookReadyHandler
    public void FacebookReady()
    {
        ShowFacebookFriends();
    }
    #endregion

    #region UIButton Message
    void OnFacebookConnectPressed(object sender)
    {
        // Only registers for the ready callback when social is connected, so FacebookReady is not
        // requested otherwise.
        if (!GameManager.IsConnectedToSocial)
        {
            UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
        }
        else
        {
            DemonwareManager.Instance.AddCallbackWhenFacebookReady(this);
            FacebookManager.Instance.CallFBInit(false);
        }
    }
    #endregion
}
