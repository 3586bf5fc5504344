/*
 * Shows the result of restoring purchases. StoreMenu activates this popup from its restore
 * callbacks and then calls OnSuccess or OnFail to put localized text in the description label.
 * While the popup is active the scrolling list behind it stays hidden. OnBackPressed closes the
 * popup and clears InAppPurchasesManager.RestoringTransaction.
 */
using UnityEngine;


//on-off component filter to set notification and description text.
//call OnBackPressed when clicking to close current popup and reset.
public class RestoreNotify : MonoBehaviour
{	
	//set by setting notify text.
	public UILabel		descriptionLbl;
	//set through in-game inspector
	public GameObject	scrollingList;
	
	//on active, set scroller to inactive
	void OnEnable()
	{
		if (scrollingList != null)
		{
			scrollingList.SetActive(false);
		}
		
	}
		
	/// <summary>
	/// Runs whenever the popup is deactivated, including through OnBackPressed, so the list comes
	/// back however the popup closes.
	/// </summary>
	void OnDisable()
	{
		if (scrollingList != null)
		{
			scrollingList.SetActive(true);
		}
		
	}

	// closes gameObject and clears the restoring transaction flag
	public void OnBackPressed(object sender)
	{
		base.gameObject.SetActive(false);

		InAppPurchasesManager.RestoringTransaction = false;
	}
	
	//sets description text to Successful.
	public void OnSuccess()
	{
    	if (scrollingList != null)
		{
			scrollingList.SetActive(false);
		}

		descriptionLbl.text = Localization.Get("UI_Restore_Successful");
	}
	//sets description text to Fail.
	public void OnFail(string msg)
    {
    	if (scrollingList != null)
		{
			scrollingList.SetActive(false);
		}

		descriptionLbl.text = Localization.Get("UI_Restore_Failed");
		
	}
}
