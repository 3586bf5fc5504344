/*
 * Binds the starter pack popup's store entry to the starter pack real money item. It refreshes the
 * entry when the popup starts and whenever connectivity changes. Losing the connection also
 * requests the no connection popup.
 */
using UnityEngine;

public class StarterPackPopupHandler : MonoBehaviour
{
	public UIStoreItem StarterPackObject;
	private bool _isConnectedToInternet;

	void Awake()
	{
		if (StarterPackObject != null)
		{
			StoreItem item = CatalogManager.Instance.GetRealMoneyItem("com.wipeout2.starterpack");

			if (item != null)
			{		
				StarterPackObject.StoreItem = item;
				StarterPackObject.SetData();
			}			
		}
	}
	
	void Start()
	{
		// Caching the connection state lets Update react only to changes rather than on every
		// frame.
		_isConnectedToInternet = GameManager.ConnectedToInternet;
		
		if (StarterPackObject != null && StarterPackObject.StoreItem != null)
		{
			StarterPackObject.SetData();
		}
	}

	void Update()
	{
		if (_isConnectedToInternet != GameManager.ConnectedToInternet)
		{
			_isConnectedToInternet = GameManager.ConnectedToInternet;
			
			if (StarterPackObject != null && StarterPackObject.StoreItem != null)
			{	
				StarterPackObject.SetData();
			}	
			
			// Only a change to offline opens the popup; regaining the connection just refreshes
			// the entry.
			if (!_isConnectedToInternet)
			{
				UnityService<GameFlowService>.Instance.RequestPopupTransition(PopupContextGroup.ContextUid.NoConnection);
			}
		}	
	}
}
