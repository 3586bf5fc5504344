/// <summary>
/// Applying this item asks GameProgressManager to unlock the next season.
/// </summary>
public class PurchasedItemUnlockNextSeason : PurchasedItem
{
    public override void ApplyItemEffect(bool saveRightAway = true)
    {
        GameProgressManager.Instance.UnlockNextSeason();
    }
}
