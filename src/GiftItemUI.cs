/*
 * One reward slot in the gift popup: it shows a store item's title, icon and count, and it
 * switches from the free look to the claimed look when the item is claimed.
 */
using UnityEngine;

public class GiftItemUI : MonoBehaviour
{
    public UILabel Name;
    public UISprite Sprite;
    public UILabel Count;

    public GameObject FreeGift;
    public GameObject ClaimedGift;

    public bool Claimed { get; set; }

    void Awake()
    {
        Claimed = false;
    }

    public void SetItemData(StoreItem storeItem, int numStoreItems)
    {
        if (storeItem != null)
        {
            if (Name != null)
                Name.text = storeItem.TitleLocalized;
            if (Sprite != null && !string.IsNullOrEmpty(storeItem.IconSpriteName))
            {
                Sprite.spriteName = storeItem.IconSpriteName;
                // Resizes the sprite to the new icon's native pixel size.
                Sprite.MakePixelPerfect();
            }
            if (Count != null)
                Count.text = numStoreItems.ToString();

        }
    }

    public void SetCount(int count)
    {
        Count.text = count.ToString();
    }

    /// <summary>
    /// Sets the flag that the popup polls each frame to decide when to close.
    /// </summary>
    public void ClaimItem()
    {
        Claimed = true;
        FreeGift.SetActive(false);
        ClaimedGift.SetActive(true);
    }
}
