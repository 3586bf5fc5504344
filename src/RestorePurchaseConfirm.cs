/*
 * Asks the player to confirm restoring purchases, and StoreMenu.SetRestoreConfirmActive opens it
 * only when online. The scrolling list is hidden while it is open, the three labels get localized
 * text once in Start, and Close shows the list again before deactivating the popup.
 */
using UnityEngine;

// show a popup asking the player to confirm restoring purchases
public class RestorePurchaseConfirm : MonoBehaviour
{
	// set through in-game inspector
	public UILabel			confirmText;
	public UILabel 			yesText;
	public UILabel			noText;
	public GameObject		scrollingList;

	// on enbale, disable scrolling.
	private void OnEnable()
	{
		if(scrollingList != null)
		{
			scrollingList.SetActive(false);
		}
	}
	
	// set value to localize strings.
	private void Start()
	{
		confirmText.text = Localization.Get("UI_Confirm_Restore_Purchase");
		yesText.text = Localization.Get("Global_Yes");
		noText.text = Localization.Get("Global_No");
    }
	
	// on close of popup unthrottle scroller and close gameObject.
	public void Close()
	{
		if(scrollingList != null)
		{
			scrollingList.SetActive(true);
		}
		
		base.gameObject.SetActive(false);
	}
	
	
	public void OnNoPressed(object sender)
	{
		Close();
	}

	public void OnYesPressed()
	{
		Close();
	}
}
