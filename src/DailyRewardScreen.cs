/*
 * Decides once per session whether to show the daily login reward, lays out four day tiles around
 * today's reward and grants that reward when the screen is closed. ShowIfNecessary first updates
 * the persisted play-day count through ReadDailyRewardInfo. It then waits briefly for
 * DynamicContentManager's download, parses the reward table from its JSON with
 * ParseDailyRewardData, and looks up rewards with FindRewardForDay. The parsed list, its highest
 * fixed day and the cycle's length and start index are shared fields that FindRewardForDay reads,
 * so parsing must come before any lookup. OnDailyRewardClose later grants the reward held in
 * _reward.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class DailyRewardScreen : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// The save file holds one key|value pair per line: the last play time in invariant-culture
    /// form and the play-day count.
    /// </summary>
    private const string FILE_NAME = "RewardData";
    private const string LAST_PLAYED_TIME_ID = "LastPlayedTime";
    private const string DAYS_PLAYED_ID = "DaysPlayed";
    private const char SEPARATOR = '|';

    /// <summary>
    /// Fixed-range entries come first in the list and repeating cycle entries follow from
    /// _cycleStartIdx. _maxRewardDay is the largest DayEnd seen and _cycleLength the number of
    /// cycle entries.
    /// </summary>
    private List<DailyReward> _rewardList = null;
    private int _maxRewardDay = 0;
    private int _cycleLength = 0;
    private int _cycleStartIdx = -1;

    public UILabel TitleLabel;
    public UILabel LoginDayLabel;
    public UILabel CurrentDayLabel;
   
    public DailyRewardItemContainer Container1 = null;
    public DailyRewardItemContainer Container2 = null;
    public DailyRewardItemContainer Container3 = null;
    public DailyRewardItemContainer Container4 = null;
    public GameObject GiftedReward0 = null;
    public GameObject GiftTodayReward0 = null;
    public GameObject GiftTodayReward1 = null;
    public GameObject GiftSoonReward1 = null;
    public GameObject HardCurrency;
    public GameObject SoftCurrency;

    /// <summary>
    /// One row of the reward table. A CycleDay of -1 marks a fixed entry matched by its inclusive
    /// DayStart..DayEnd range, and any other value marks a cycle entry matched by its position in
    /// the cycle. A row may carry several reward kinds, and GiveReward grants all of them.
    /// </summary>
    public class DailyReward
    {
        public int CycleDay = 0;
        public int DayStart = 0;
        public int DayEnd = 0;
        public int SC = 0;
        public int HC = 0;
        public string StoreItem;
        public int Consumable = 0;
        public int Quantity;
    }

    /// <summary>
    /// Set on the first ShowIfNecessary call so later calls do nothing until DoUpdate clears it.
    /// </summary>
    private bool _isCalled = false;
    private DailyReward _reward;

	#endregion Variables

    /// <summary>
    /// Days up to _maxRewardDay are matched against the fixed entries' ranges, and later days wrap
    /// into the cycle. With _maxRewardDay 7 and a three-entry cycle, day 11 gives (11 - 7) % 3 = 1,
    /// and day 10 gives 0, which is mapped to cycle day 3. If nothing matches, the last entry
    /// examined is returned, and null only when no entry was examined.
    /// </summary>
    private DailyReward FindRewardForDay(int daysPlayed)
    {
        DailyReward currentReward = null;

        if (daysPlayed <= _maxRewardDay)
        {
            for (int i = 0; i < _cycleStartIdx; ++i)
            {
                currentReward = _rewardList[i];
                if (daysPlayed >= currentReward.DayStart && daysPlayed <= currentReward.DayEnd)
                {
                    return currentReward;
                }
            }
        }
        else if (_cycleLength > 0)
        {
            int relativeDay = (daysPlayed - _maxRewardDay) % _cycleLength;
            // A zero remainder stands for the last day of the cycle, since cycle days are numbered
            // from 1.
            if (relativeDay == 0)
            {
                relativeDay = _cycleLength;
            }

            for (int i = _cycleStartIdx; i < _rewardList.Count; ++i)
            {
                currentReward = _rewardList[i];
                if (relativeDay == currentReward.CycleDay)
                {
                    return currentReward;
                }
            }
        }

        return currentReward;
    }

    public void DoUpdate()
    {
        _isCalled = false;
    }

    public void ShowIfNecessary()
    {
        if (!_isCalled)
        {
            _isCalled = true;

            // Reading also advances and saves the count. It returns 1 for a new player, the
            // incremented count on a new calendar day, and 0 on a repeat visit the same day.
            int daysPlayed = ReadDailyRewardInfo();
            DynamicContentManager dcm = DynamicContentManager.Instance;
            dcm.DownloadNewFile();

            // Waits at most about half a second after the download started; if it is still running
            // then, parsing uses whatever JSON the manager holds at that point.
            if (dcm.IsDownloading())
            {
                // block the thread until the file is downloaded
                while (dcm.IsDownloading() && dcm.SecondsSinceDownloadStart() < 0.5f)
                {
                  
                }
            }

            ParseDailyRewardData(dcm.GetJSON());

            // Only counts above 1 show the screen, so a player's first day and a same-day revisit
            // (count 0) show nothing.
            if (daysPlayed > 1)
            {
                _reward = FindRewardForDay(daysPlayed);
                if (_reward != null)
                {
                    gameObject.SetActive(true);

                    TitleLabel.text = Localization.Get("UI_DailyReward_Title").ToUpper();
                    LoginDayLabel.text = Localization.Get("UI_DailyReward_LogInDay").ToUpper();
                    HardCurrency.SetActive(true);
                    SoftCurrency.SetActive(true);

                    int minimalLoginDay = 1;
                    CurrentDayLabel.text = daysPlayed.ToString();

                    // Tiles show yesterday, today and the next two days, with yesterday marked as
                    // gifted and today in the second slot. For example, day 5 fills tiles for days
                    // 4, 5, 6 and 7.
                    if (daysPlayed > minimalLoginDay)
                    {
                        GiftedReward0.SetActive(true);
                        GiftTodayReward0.SetActive(false);
                        GiftTodayReward1.SetActive(true);
                        GiftSoonReward1.SetActive(false);

                        Container1.SetReward(daysPlayed - 1, FindRewardForDay(daysPlayed - 1));
                        Container2.SetReward(daysPlayed, _reward);
                        Container3.SetReward(daysPlayed + 1, FindRewardForDay(daysPlayed + 1));
                        Container4.SetReward(daysPlayed + 2, FindRewardForDay(daysPlayed + 2));
                    }
                    else if(daysPlayed == minimalLoginDay)
                    {
                        // On day one, today's reward takes the first slot, followed by the next
                        // three days.
                        GiftedReward0.SetActive(false);
                        GiftTodayReward0.SetActive(true);
                        GiftTodayReward1.SetActive(false);
                        GiftSoonReward1.SetActive(true);

                        Container1.SetReward(daysPlayed, _reward);
                        Container2.SetReward(daysPlayed + 1, FindRewardForDay(daysPlayed + 1));
                        Container3.SetReward(daysPlayed + 2, FindRewardForDay(daysPlayed + 2));
                        Container4.SetReward(daysPlayed + 3, FindRewardForDay(daysPlayed + 3));
                    }
                    
                }
            }
        }
    }
    
    public void OnDailyRewardClose()
    {
        GiveReward();
        HardCurrency.SetActive(false);
        SoftCurrency.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The in-game money catalog is searched first, so an id present in both catalogs resolves to
    /// the in-game money item.
    /// </summary>
    public static StoreItem GetStoreItem(string id)
    {
        StoreItem item = CatalogManager.Instance.GetInGameMoneyItem(id);

        if (item == null)
        {
            item = CatalogManager.Instance.GetRealMoneyItem(id);
        }

        return item;
    }

    /// <summary>
    /// Unlike the tile display, every nonzero kind on the reward is granted, and store items are
    /// delivered through a gift purchase. This relies on _reward being set, which ShowIfNecessary
    /// does before activating the screen.
    /// </summary>
    private void GiveReward()
    {
        if (_reward.SC > 0)
        {
            InventoryManager.Instance.AdjustSoftCurrency(_reward.SC, null, "Daily_login_reward");
        }

        if (_reward.HC > 0)
        {
            InventoryManager.Instance.AdjustHardCurrency(_reward.HC, null, "Daily_login_reward");
        }

        if (!string.IsNullOrEmpty(_reward.StoreItem) && _reward.StoreItem != "0")
        {
            StoreItem item = GetStoreItem(_reward.StoreItem);
            if (item != null)
            {
                CatalogManager.Instance.PurchaseItem(item, StoreItem.CurrencyType.Gift, "Daily_login_reward");
            }
            else
            {
                // A store item id found in neither catalog is overwritten on the reward with a
                // marker string, and nothing is granted for it.
                _reward.StoreItem = "null store_item";
            }
        }

        // Consumable values that match none of the four cases grant nothing.
        switch ((GameManager.ConsumableType)_reward.Consumable)
        {
            case GameManager.ConsumableType.EnergyDrink:
                InventoryManager.Instance.AdjustEnergyDrink(_reward.Quantity);
                break;
            case GameManager.ConsumableType.Rewind:
                InventoryManager.Instance.AdjustRewind(_reward.Quantity);
                break;
            case GameManager.ConsumableType.Teleport:
                InventoryManager.Instance.AdjustTeleport(_reward.Quantity);
                break;
            case GameManager.ConsumableType.TakeTwo:
                InventoryManager.Instance.AdjustTakeTwo(_reward.Quantity);
                break;
            default:
                break;
        }

        AudioController.Play("SFX_UI_Collect_Daily");
    }


    private int ReadDailyRewardInfo()
    {
        DateTime currentTime = DateTime.Now;
        DateTime lastPlayedTime = currentTime;
        int daysPlayed = 0; // increment and rewrite it later

        if (FileHandler.Instance.IsFileExist(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings))
        {
            List<string> inputFromFile = FileHandler.Instance.ReadFrom(FILE_NAME, FileHandler.DirectoryType.ePlayerSettings);
            if (inputFromFile != null && inputFromFile.Count > 0)
            {
                foreach (string input in inputFromFile)
                {
                    string[] keyValue = input.Split(SEPARATOR);

                    // 1st - key ; 2nd - corresponding value
                    if (keyValue.Length == 2)
                    {
                        string keyId = keyValue[0];
                        string value = keyValue[1];
                        switch (keyId)
                        {
                            case LAST_PLAYED_TIME_ID: lastPlayedTime = DateTime.Parse(value, CultureInfo.InvariantCulture);
                                break;
                            case DAYS_PLAYED_ID:
                                int dayCount = 0;
                                // An unparsable count leaves 0, which the code below treats as a
                                // new player.
                                int.TryParse(keyValue[1], out dayCount);

                                daysPlayed = dayCount;
                                break;
                            default: Logger.Log("Daily Reward: Unknown Key in the save data: " + keyId);
                                break;
                        }
                    }
                }
            }
        }

        if (daysPlayed == 0)
        {
            daysPlayed = 1; // any new player is starting from nought and will be increased later
            WriteDailyRewardInfo(currentTime, 1);
        }
        else
        {
            // The difference is taken between calendar dates, so 23:59 to 00:01 the next day
            // counts as one day. Any gap of one or more days adds exactly one to the count, and a
            // negative difference lands in the same-day branch.
            int dayDiff = currentTime.Date.Subtract(lastPlayedTime.Date).Days;
            if (dayDiff >= 1) // the date difference should always be greater than or equal to 1
            {
                daysPlayed++;
                WriteDailyRewardInfo(currentTime, daysPlayed);
            }
            else
            {
                daysPlayed = 0; // if the dayDiff is not greater or equal to 1, "ignore" this
            }
        }

        return daysPlayed;
    }

    private void WriteDailyRewardInfo(DateTime lastPlayedTime, int daysPlayed)
    {
        StringBuilder builder = new StringBuilder();
        // Writing with the invariant culture lets ReadDailyRewardInfo parse the time back with the
        // same culture whatever the device locale.
        builder.AppendLine(LAST_PLAYED_TIME_ID + SEPARATOR + lastPlayedTime.ToString(CultureInfo.InvariantCulture));
        builder.AppendLine(DAYS_PLAYED_ID + SEPARATOR + daysPlayed);

        FileHandler.Instance.SaveTo(FILE_NAME, builder.ToString(), FileHandler.DirectoryType.ePlayerSettings);
    }

    private void ParseDailyRewardData(IDictionary jsonObj)
    {
        // Missing JSON fields take the defaults below: -1 for the day fields, 0 for amounts and
        // consumable, and 1 for quantity.
        ArrayList jsonList = JSONObject.GetValueFromDict<ArrayList>(jsonObj, "Rewards", null);
        if (jsonList != null)
        {
            int len = jsonList.Count;

            _rewardList = new List<DailyReward>(len);
            _maxRewardDay = 0;
            _cycleLength = 0;
            _cycleStartIdx = -1;
            for (int i = 0; i < len; ++i)
            {
                IDictionary rewardJson = jsonList[i] as IDictionary;
                DailyReward reward = new DailyReward();

                reward.CycleDay    = JSONObject.GetIntValueFromDict(rewardJson, "CycleDay", -1);
                reward.DayStart    = JSONObject.GetIntValueFromDict(rewardJson, "DayStart", -1);
                reward.DayEnd      = JSONObject.GetIntValueFromDict(rewardJson, "DayEnd",   -1);
                reward.SC          = JSONObject.GetIntValueFromDict(rewardJson, "SC", 0);
                reward.HC          = JSONObject.GetIntValueFromDict(rewardJson, "HC", 0);
                reward.StoreItem   = JSONObject.GetValueFromDict(rewardJson, "StoreItem", string.Empty);
                reward.Consumable  = JSONObject.GetIntValueFromDict(rewardJson, "Consumable", 0);
                reward.Quantity    = JSONObject.GetIntValueFromDict(rewardJson, "Quantity", 1);

                _rewardList.Add(reward);
                _maxRewardDay = Mathf.Max(_maxRewardDay, reward.DayEnd);

                // The first entry with a CycleDay marks where the cycle begins, and
                // FindRewardForDay treats every entry from there on as a cycle entry.
                if (reward.CycleDay != -1)
                {
                    _cycleLength++;
                    if (_cycleStartIdx == -1)
                    {
                        _cycleStartIdx = i;
                    }
                }
            }

            if (_cycleStartIdx == -1)
            {
                // Without cycle entries the start index becomes the list length, so every entry is
                // scanned as a fixed range.
                _cycleStartIdx = _rewardList.Count;
            }
        }
    }
}
