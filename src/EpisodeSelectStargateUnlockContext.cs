/*
 * Offers a real-money unlock of the next season in a popup. The store item is fetched once at
 * construction. Every text and the Yes handler recheck three conditions live: the item is present,
 * it was loaded from the server, and the internet is reachable. When all three hold, Yes shows the
 * localized price and buys the item, and a No label is offered; otherwise Yes reads OK and only
 * closes, and no No label is given.
 */
using System;
using UnityEngine;

/// <summary>
/// Context for the episode select unlock context and its associated components.
/// </summary>
public class EpisodeSelectStargateUnlockContext : BaseMainMenuPopupContext
{
    private StoreItem _unlockStargateItem;
    
    public EpisodeSelectStargateUnlockContext(GameFlowSystem.Domain domain)
    : base(domain, false)
    {
        FetchUnlockStargateItem();
    }

    protected override void OnYesPressed(object sender, EventArgs e)
    {
        // Reachability is read again here, so if the connection is lost after the popup opened,
        // the purchase is skipped and the popup just closes.
        if(_unlockStargateItem != null && _unlockStargateItem.LoadedFromServer && Application.internetReachability != NetworkReachability.NotReachable) {
            CatalogManager.Instance.PurchaseItem(_unlockStargateItem, StoreItem.CurrencyType.RealMoney, "next_season_purchase", true);
        }

        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

    protected override void OnNoPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestContextEnd(GameContextSystem.ContextGroupUid.Popup);
    }

    protected override string GetTitle()
    {
        return Localization.Get("UI_EpisodeSelectMenu_StargateUnlockTitle");
    }

    protected override string GetDescription()
    {
        var nextSeason = GameProgressManager.Instance.GetNextSeason();
        // Stars still needed: a season needing 30 stars with 22 earned gives 8. The count appears
        // in both the priced text and the no-data text.
        var starsLeft = nextSeason.StarsToUnlock - GameProgressManager.Instance.GetTotalStarsCount();
        if(_unlockStargateItem != null && _unlockStargateItem.LoadedFromServer && Application.internetReachability != NetworkReachability.NotReachable) {
            return string.Format(Localization.Get("UI_EpisodeSelectMenu_StargateUnlockText"), starsLeft);
        } else {
            return string.Format(Localization.Get("UI_EpisodeSelectMenu_StargateUnlock_NoData_Text"), starsLeft);
        }
    }

    protected override string GetYesBtn()
    {
        if (_unlockStargateItem != null) {
            if(_unlockStargateItem.LoadedFromServer && Application.internetReachability != NetworkReachability.NotReachable) {
                return _unlockStargateItem.FormattedPrice;
            }
        }
        return Localization.Get("Global_OK");
    }

    protected override string GetAlternateBtn()
    {
        return null;
    }

    protected override string GetNoBtn()
    {
        if(_unlockStargateItem != null && _unlockStargateItem.LoadedFromServer && Application.internetReachability != NetworkReachability.NotReachable) {
            return Localization.Get("Global_No");
        }
        return null;
    }
    
    private void FetchUnlockStargateItem()
    {
        // Looked up as a real-money item by product id. The result may be null, which every caller
        // checks.
        _unlockStargateItem = CatalogManager.Instance.GetRealMoneyItem("com.wipeout2.unlock_next_seasnon");
    }
}
