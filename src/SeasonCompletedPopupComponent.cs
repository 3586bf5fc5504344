/*
 * Runs the season-end reward screen: the player picks one chest, or two when the paid chest
 * doubler is owned. Enter resets the pick count, offers the doubler if it is not owned, and fills
 * the chests from the completed season's content. Each press opens a chest, lowers the count and
 * schedules CollectPrize. After the last pick, every chest is revealed and OK appears. Progress is
 * written on every press except the first of two doubled picks, and again on OK.
 */
using System.Collections.Generic;
using static GameContextSystem;
using GameFlowSystem;
using System;
using UnityEngine;

public class SeasonCompletedPopupComponent : BaseMenuComponent<SeasonCompletedPopup>
{
    /// <summary>
    /// Static so it outlives the popup while the store is open; set when a buy-currency button
    /// sends the player to the store.
    /// </summary>
    [NonSerialized] public static bool ShouldReopenSeasonsEnd = false;

    private StoreItem[] _consumableItems;

    /// <summary>
    /// Starts at 2, or at 1 when a doubled pick was already taken earlier; without the doubler, the
    /// first press sets it to 0.
    /// </summary>
    private int _chestsToOpen;
    private StoreItem _doubleDown;

    /// <summary>
    /// Chests opened on this screen; CollectPrize claims every entry each time it runs.
    /// </summary>
    private List<ChestButtonComponent> _openedChests = new List<ChestButtonComponent>();

    public SeasonCompletedPopupComponent() : base(new ContextComponent.ActionTaskCount(0, 0, 2, 1, 0, 0), ContextRunScope.eRunWhenActive) { }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        switch (aActionTaskUid)
        {
            case 0: return base.Enter(aActionTaskUid);
            case 1:
            {
                _openedChests.Clear();
                _chestsToOpen = InventoryManager.Instance.GetHasCrateDoublerPartial() ? 1 : 2;
                _menu.DoubleDownGroup.SetActive(false);

                // The doubler offer appears only for players who do not own it; the price label is
                // filled only when the catalogue has the item.
                if (InventoryManager.Instance.GetHasCrateDoubler() == false)
                {
                    _doubleDown = CatalogManager.Instance.GetRealMoneyItem("com.wipeout2.chest_doubler");

                    if (_doubleDown != null)
                    {
                        _menu.LblDoubleDownPrice.text = _doubleDown.FormattedPrice;
                    }

                    _menu.DoubleDownGroup.SetActive(true);
                }
                ShowChestsToOpen();
                AudioController.Play("SFX_Season_End");
                _menu.BtnOk.SetActive(false);
                InitializeChests();
            }
                return Domain.DoneTaskHandle;
            default:
                throw new InvalidOperationException("Invalid action task uid.");
        }
    }

    protected override void BindButtons()
    {
        _menu.ChestPressed += OnChestPressed;
        _menu.OkPressed += OnOkPressed;
        _menu.BuyBallsy += OnBuyBallsyPressed;
        _menu.BuyMoney += OnBuyCoinPressed;
        _menu.DoublePressed += OnBuyDoublePressed;
        _menu.ReceiveDoubleChest += OnReceiveDoubleChest;
    }

    protected override void UnbindButtons()
    {
        _menu.ChestPressed -= OnChestPressed;
        _menu.OkPressed -= OnOkPressed;
        _menu.BuyBallsy -= OnBuyBallsyPressed;
        _menu.BuyMoney -= OnBuyCoinPressed;
        _menu.DoublePressed -= OnBuyDoublePressed;
        _menu.ReceiveDoubleChest -= OnReceiveDoubleChest;
    }

    protected override GameObject GetWrapperObject()
    {
        return MenuManager.Instance.SeasonCompletedPopup;
    }

    /// <summary>
    /// Assigns a costume, a consumable and a currency reward to each chest by index, after the
    /// chest list is shuffled. softAmounts and currencyTypes have three entries, so more than three
    /// chests would index past them. Chest 0 gets the minimum soft amount, chest 1 the maximum soft
    /// amount and chest 2 the hard amount.
    /// </summary>
    private void InitializeChests()
    {
        // Loaded first, because both reward lists draw their consumables from this array.
        _consumableItems = CatalogManager.Instance.GetSingleConsumablesCatalogData();

        int seasonCompleted = GameProgressManager.Instance.GetLastCourseProgress().Season;
        ChestContentData chestData = SeasonsManager.Instance.GetChestContent(seasonCompleted);

        _menu.Chests.Shuffle();

        List<StoreItem> lockedCostumesArray = GetRandomLockedCostumes(chestData);
        List<StoreItem> consumablesArray = GetRandomConsumables();

        int[] softAmounts = new int[] { chestData.SoftCurrencyMinAmount, chestData.SoftCurrencyMaxAmount, chestData.HardCurrencyAmount };
        StoreItem.CurrencyType[] currencyTypes = new [] {StoreItem.CurrencyType.SoftCurrency, StoreItem.CurrencyType.SoftCurrency, StoreItem.CurrencyType.HardCurrency };

        for (int i = 0; i < _menu.Chests.Count; i++)
        {
            _menu.Chests[i].Initialize(chestData, lockedCostumesArray[i], consumablesArray[i], softAmounts[i], currencyTypes[i]);
        }
    }

    private List<StoreItem> GetRandomLockedCostumes(ChestContentData chestContent)
    {
        List<string> lockedCostumes = UnlockablesManager.Instance.GetLockedCostumes();
        lockedCostumes.Shuffle();

        if (chestContent.IncludePowerfulCostumes == false)
        {
            // When powerful costumes are excluded, ids are ordered by their last character, empty
            // ids first, so the lowest endings fill the first slots.
            lockedCostumes.Sort((a, b) =>
            {
                if (string.IsNullOrEmpty(a))
                {
                    return -1;
                }
                if (string.IsNullOrEmpty(b))
                {
                    return 1;
                }

                return a[a.Length - 1].CompareTo(b[b.Length - 1]);
            });
        }

        List<StoreItem> storeItems = new List<StoreItem>();

        // Only the first Chests.Count ids are tried, and a missing or duplicate item just leaves
        // its slot to the padding loop. For example, 3 chests and 1 usable costume give 1 costume
        // plus 2 consumables.
        for (int i = 0; i < Mathf.Min(lockedCostumes.Count, _menu.Chests.Count); i++)
        {
            StoreItem si = CatalogManager.Instance.GetInGameMoneyItem(lockedCostumes[i]);
            if (si != null && storeItems.Contains(si) == false)
            {
                storeItems.Add(si);
            }
        }

        while (storeItems.Count < _menu.Chests.Count)
        {
            storeItems.Add(GetRandomConsumable());
        }

        return storeItems;
    }

    private List<StoreItem> GetRandomConsumables()
    {
        List<StoreItem> items = new List<StoreItem>();
        for (int i = 0; i < _menu.Chests.Count; i++)
        {
            items.Add(GetRandomConsumable());
        }
        return items;
    }

    private StoreItem GetRandomConsumable()
    {
        // The integer Random.Range excludes its upper bound, so every index can be chosen; the
        // array must not be empty.
        return _consumableItems[UnityEngine.Random.Range(0, _consumableItems.Length)];
    }

    private void OnChestPressed(object sender, EventArgs e)
    {
        AudioController.Play("SFX_UI_Collect_Daily");
        GameObject button = sender as GameObject;

        if (button != null)
        {
            ChestButtonComponent cbc = button.GetComponent<ChestButtonComponent>();

            if (cbc != null)
            {
                _openedChests.Add(cbc);
                cbc.Open();
            }
        }

        // Trace with the doubler: 2 becomes 1 after the first press, with no save, and
        // CollectPrize stores the partial flag. The second press sets 0, saves and reveals the
        // chests. Without the doubler, 2 becomes 0 at once.
        if (InventoryManager.Instance.GetHasCrateDoubler())
        {
            _chestsToOpen--;
        }
        else
        {
            _chestsToOpen = 0;
        }

        if (_chestsToOpen != 1)
        {
            SaveProgression();
        }

        ShowChestsToOpen();

        // Prizes are claimed 0.1 seconds later through the timed callback service, not inside this
        // handler.
        GameManager.Instance.TimedCallbackService.AddNewTimedCallback(CollectPrize, 0.1f);

        if (_chestsToOpen <= 0)
        {
            foreach (ChestButtonComponent cbc in _menu.Chests)
            {
                cbc.ShowContent();
            }

            _menu.BtnOk.SetActive(true);
        }
    }

    private void OnOkPressed(object sender, EventArgs e)
    {
        SaveProgression();
        UnityService<GameFlowService>.Instance.RequestContextEnd(ContextGroupUid.SeasonEnd);
    }

    private void OnReceiveDoubleChest(object sender, EventArgs e)
    {
        _menu.DoubleDownGroup.SetActive(false);
        // Refreshes the pick label, which reads the doubler ownership again.
        ShowChestsToOpen();
    }

    private void OnBuyDoublePressed(object sender, EventArgs e)
    {
        if (_doubleDown != null)
        {
            // Real-money purchase; nothing happens when Enter found no catalogue item.
            CatalogManager.Instance.PurchaseItem(_doubleDown, StoreItem.CurrencyType.RealMoney, "bundle_purchase", true);
        }
    }

    private void OnBuyCoinPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuySoftCurrency);
        ShouldReopenSeasonsEnd = true;
    }

    private void OnBuyBallsyPressed(object sender, EventArgs e)
    {
        UnityService<GameFlowService>.Instance.RequestStoreTransition(StoreContextGroup.ContextUid.Store_BuyHardCurrency);
        ShouldReopenSeasonsEnd = true;
    }

    private void SaveProgression()
    {
        GameProgressManager.Instance.WriteToFile(true);
    }

    /// <summary>
    /// After claiming, the partial flag is set only when exactly one doubled pick remains, and it
    /// is written at once so a reopened popup resumes with one pick.
    /// </summary>
    private void CollectPrize()
    {
        foreach(ChestButtonComponent cbc in _openedChests)
        {
            cbc.ClaimContent();
        }

        InventoryManager.Instance.SetCrateDoublerPartial(_chestsToOpen == 1);
        InventoryManager.Instance.WriteToFile();
    }

    /// <summary>
    /// A count of 0 shows collected. A count of 1, or any count without the doubler, shows pick
    /// one; otherwise pick two. For example, 2 left with no doubler still reads pick one.
    /// </summary>
    private void ShowChestsToOpen()
    {

        if (_menu.LblChestsToOpen != null)
        {
            if (_chestsToOpen == 0)
            {
                _menu.LblChestsToOpen.text = string.Format(Localization.Get("UI_SeasonChest_Collected"));
            }
            else if (_chestsToOpen == 1 || InventoryManager.Instance.GetHasCrateDoubler() == false)
            {
                _menu.LblChestsToOpen.text = string.Format(Localization.Get("UI_SeasonChest_Pick1"));
            }
            else
            {
                _menu.LblChestsToOpen.text = string.Format(Localization.Get("UI_SeasonChest_Pick2"));
            }
        }

        NGUITools.SetActive(_menu.Lbl_ChestToOpen.gameObject, false);
    }
}
