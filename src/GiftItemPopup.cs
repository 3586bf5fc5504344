/*
 * Shows one gift's rewards, lets the player tap each one to claim it, and grants them when it
 * closes. SetPopupData puts a single item in the Item3 slot or two items in Item1 and Item2, keeps
 * the amounts and the close callback, and then shows itself. Update checks each frame whether
 * every shown slot is claimed and, half a second after the last tap, calls ClosePopup. ClosePopup
 * grants each item through the catalog as a gift, invokes the callback, saves the inventory and
 * hides the popup.
 */
using UnityEngine;

public class GiftItemPopup : MonoBehaviour 
{
    public GiftItemUI Item1;
    public GiftItemUI Item2;
    public GiftItemUI Item3;

    public delegate void GiftItemPopupClosedDelegate(GiftItemManager.LevelInfo levelInfo);
    private GiftItemPopupClosedDelegate _giftItemPopupClosedDelegate;
    
    private GiftItemManager.LevelInfo _levelInfo;
    private StoreItem _storeItem1;
    private StoreItem _storeItem2;

    private int _store1Number = 1;
    private int _store2Number = 1;
    
    /// <summary>
    /// Seconds since the last claim tap, reset by each ClaimGiftItem method.
    /// </summary>
    private float _lastPress;
    private float _popupStayTime = 0.5f;

    void Update()
    {
        _lastPress += Time.deltaTime;
        CheckIfAllItemsAreClaimed();
    }

    public void SetPopupData(GiftItem giftItem, GiftItemManager.LevelInfo levelInfo, GiftItemPopupClosedDelegate giftItemPopupClosedDelegate)
    {
        // Any item count other than 1 or 2 only logs an error: the popup stays hidden and the
        // callback is never stored.
        if (giftItem.Items.Count == 1)
        {
            _storeItem1 = CatalogManager.Instance.GetInGameMoneyItem(giftItem.Items[0].ItemType);
            _storeItem2 = null;

            NGUITools.SetActive(Item1.gameObject, false);
            NGUITools.SetActive(Item2.gameObject, false);
            NGUITools.SetActive(Item3.gameObject, true);

            Item3.SetItemData(_storeItem1, giftItem.Items[0].NumItems);
            _store1Number = giftItem.Items[0].NumItems;

            _giftItemPopupClosedDelegate = giftItemPopupClosedDelegate;
            _levelInfo = levelInfo;
            NGUITools.SetActive(gameObject, true);
        }
        else if (giftItem.Items.Count == 2)
        {
            _storeItem1 = CatalogManager.Instance.GetInGameMoneyItem(giftItem.Items[0].ItemType);
            _storeItem2 = CatalogManager.Instance.GetInGameMoneyItem(giftItem.Items[1].ItemType);

            NGUITools.SetActive(Item1.gameObject, true);
            NGUITools.SetActive(Item2.gameObject, true);
            NGUITools.SetActive(Item3.gameObject, false);

            Item1.SetItemData(_storeItem1, giftItem.Items[0].NumItems);
            Item2.SetItemData(_storeItem2, giftItem.Items[1].NumItems);

            _store1Number = giftItem.Items[0].NumItems;
            _store2Number = giftItem.Items[1].NumItems;

            _giftItemPopupClosedDelegate = giftItemPopupClosedDelegate;
            _levelInfo = levelInfo;
            NGUITools.SetActive(gameObject, true);
        }
        else
        {
            Logger.LogError("GiftItemPopup: SetPopupData: Trying to set a gift popup with an invalid Item amount: " + giftItem.Items.Count);
        }
    }

    /// <summary>
    /// Each pack's first amount is swapped for the gift amount just for the PurchaseItem call and
    /// then put back, so the catalog item keeps its normal amount. The callback runs after the
    /// grants, and the inventory is saved before the popup hides.
    /// </summary>
    public void ClosePopup()
    {
        // Add coin amount to the current amount
        if (_storeItem1 != null)
        {
            int originalNum = _storeItem1.PackItems[0].Amount;

            _storeItem1.PackItems[0].Amount = _store1Number;
            CatalogManager.Instance.PurchaseItem(_storeItem1, StoreItem.CurrencyType.Gift, "gift_popup", false);
            _storeItem1.PackItems[0].Amount = originalNum;
        }
        
        if (_storeItem2 != null)
        {
            int originalNum = _storeItem2.PackItems[0].Amount;

            _storeItem2.PackItems[0].Amount = _store2Number;
            CatalogManager.Instance.PurchaseItem(_storeItem2, StoreItem.CurrencyType.Gift, "gift_popup", false);
            _storeItem2.PackItems[0].Amount = originalNum;
        }

        if (_giftItemPopupClosedDelegate != null)
        {
            _giftItemPopupClosedDelegate(_levelInfo);
        }

        InventoryManager.Instance.WriteToFile();
        NGUITools.SetActive(gameObject, false);
    }

    private void CheckIfAllItemsAreClaimed()
    {
        // && binds tighter than ||, so this is true when both Item1 and Item2 are claimed, or when
        // Item3 is claimed.
        if (Item1.Claimed && Item2.Claimed || Item3.Claimed)
        {
            // Waits until the last tap is more than 0.5 seconds old, so the claimed look is
            // visible before the popup closes.
            if (_lastPress > _popupStayTime)
            {
                ClosePopup();
                Logger.Log("All items claimed");
            }
        }
    }

    public void ClaimGiftItem1()
    {
        Item1.ClaimItem();
        _lastPress = 0f;
		AudioController.Play("SFX_UI_Collect_Daily");
    }

    public void ClaimGiftItem2()
    {
        Item2.ClaimItem();
        _lastPress = 0f;
		AudioController.Play("SFX_UI_Collect_Daily");
    }

    public void ClaimGiftItem3()
    {
        Item3.ClaimItem();
        _lastPress = 0f;
		AudioController.Play("SFX_UI_Collect_Daily");
    }
}
