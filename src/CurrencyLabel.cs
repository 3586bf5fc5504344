/*
 * Shows the player's soft or hard currency total in a label and opens the store on the matching
 * tab when tapped. RequestShop records that a label has already asked for the store; the store
 * clears it when it is left, so repeated taps make one request.
 */
using UnityEngine;

public class CurrencyLabel : MonoBehaviour
{
	/// <summary>
	/// Set by a tap that requests the store; cleared by StoreComponent on leave.
	/// </summary>
	public static bool RequestShop = false;

	public bool IsHardCurrency;
	public UILabel Label;

	/// <summary>
	/// Last total written, so the label text changes only when the total does.
	/// </summary>
	private int _shownAmount = -1;

	private void Update()
	{
		int amount = IsHardCurrency ? InventoryManager.Instance.GetTotalHardCurrency() : InventoryManager.Instance.GetTotalSoftCurrency();
		if (Label != null && amount != _shownAmount)
		{
			_shownAmount = amount;
			Label.text = amount.ToString();
		}
	}

	/// <summary>
	/// NGUI click: opens the store on the currency's tab unless a request is already pending.
	/// </summary>
	private void OnClick()
	{
		if (RequestShop)
			return;

		RequestShop = true;
		UnityService<GameFlowService>.Instance.RequestStoreTransition(IsHardCurrency ?
			StoreContextGroup.ContextUid.Store_BuyHardCurrency : StoreContextGroup.ContextUid.Store_BuySoftCurrency);
	}
}
