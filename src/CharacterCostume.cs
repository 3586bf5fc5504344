/*
 * Store entry for a costume, counted as owned once the costume is unlocked. It also blocks buying
 * while the costume's character is still locked, by showing a marker and disabling the price
 * buttons.
 */
using UnityEngine;

public class CharacterCostume : OneTimePurchase
{
    public GameObject CharacterNotUnlockedGO;

    public override void SetData()
    {
        base.SetData();

        if(CharacterNotUnlockedGO != null)
        {
            if(StoreItem != null)
            {
                // The second dot-separated part of the item id names the character, so an id like
                // "costume.knight" is checked against "character.knight". Ids without a dot skip
                // the lock check.
                string[] split = StoreItem.ItemId.Split('.');
                if(split != null && split.Length > 1)
                {
                    string characterId = "character." + split[1];
                    SetCharacterLocked(!UnlockablesManager.Instance.IsCharacterUnlocked(characterId));
                }
            }            
        }
    }

    private void SetCharacterLocked(bool isLocked)
    {
        NGUITools.SetActive(CharacterNotUnlockedGO, isLocked);
        // Disabling each price button's UIButtonMessage stops clicks while the price stays
        // visible. All three price labels must be assigned for this to run.
        SoftCurrencyText.transform.parent.GetComponent<UIButtonMessage>().enabled = !isLocked;
        HardCurrencyText.transform.parent.GetComponent<UIButtonMessage>().enabled = !isLocked;
        RealCurrencyText.transform.parent.GetComponent<UIButtonMessage>().enabled = !isLocked;
    }

    protected override bool IsOwned()
    {
        return UnlockablesManager.Instance.IsCostumeUnlocked(StoreItem.ItemId);
    }
}
