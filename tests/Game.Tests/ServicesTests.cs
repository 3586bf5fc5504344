/*
 * The services: remote content (read from DynamicContent.json in the save folder, standing in for
 * the content server) reaching the daily reward screen and the store, and the analytics record
 * kept across starts.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("PersistentDataPath")]
    public class ServicesTests
    {
        private static void WriteRemoteContent(string folder, string json)
        {
            File.WriteAllText(Path.Combine(folder, "DynamicContent.json"), json);
        }

        /// <summary>A daily reward screen whose player last played yesterday, on login day 1.</summary>
        private static DailyRewardScreen SecondDayRewardScreen()
        {
            Host.Reset();
            string yesterday = DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture);
            FileHandler.Instance.SaveTo("RewardData", "LastPlayedTime|" + yesterday + "\nDaysPlayed|1\n", FileHandler.DirectoryType.ePlayerSettings);
            GameObject root = new GameObject("DailyReward");
            root.SetActive(false);
            DailyRewardScreen screen = root.AddComponent<DailyRewardScreen>();
            Host.FillSerializedFields(root);
            return screen;
        }

        [Fact]
        public void DailyReward_TableFromRemoteContent_ReplacesTheEmptyDefault()
        {
            ManagerTestHelper.FreshSaveFolder();
            ManagerTestHelper.Renew<DynamicContentManager>();
            InventoryManager inventory = ManagerTestHelper.Renew<InventoryManager>();

            // Nothing downloaded: no reward table, so the second login day shows nothing.
            DailyRewardScreen screen = SecondDayRewardScreen();
            screen.ShowIfNecessary();
            Assert.False(screen.gameObject.activeSelf);

            string folder = ManagerTestHelper.FreshSaveFolder();
            WriteRemoteContent(folder, "{\"Rewards\": [{\"DayStart\": 1, \"DayEnd\": 3, \"SC\": 123, \"HC\": 2}, {\"CycleDay\": 1, \"SC\": 9}]}");
            inventory = ManagerTestHelper.Renew<InventoryManager>();
            screen = SecondDayRewardScreen();
            screen.ShowIfNecessary();
            Assert.True(screen.gameObject.activeSelf);
            Assert.Equal("2", screen.CurrentDayLabel.text);

            screen.OnDailyRewardClose();
            Assert.Equal(123, inventory.GetTotalSoftCurrency());
            Assert.Equal(2, inventory.GetTotalHardCurrency());
            Assert.False(DynamicContentManager.Instance.IsDownloading());
        }

        [Fact]
        public void Store_PricesAndSalesFromRemoteContent_ChangeWhatIsCharged()
        {
            string folder = ManagerTestHelper.FreshSaveFolder();
            ManagerTestHelper.Renew<DynamicContentManager>();
            Host.Reset();
            CatalogManager catalog = new GameObject("CatalogManager").AddComponent<CatalogManager>();
            CatalogDataContainer data = ScriptableObject.CreateInstance<CatalogDataContainer>();
            StoreItem boost = new StoreItem();
            boost.ItemId = "boost.test";
            boost.Type = StoreItem.ItemType.Consumable;
            boost.SoftCurrencyPrice = 100;
            data.InGameMoneyCatalogDataList.Add(boost);
            catalog.SetCatalogDataContainer(data);
            InventoryManager inventory = ManagerTestHelper.Renew<InventoryManager>();
            inventory.AdjustSoftCurrency(500, null, "test");

            catalog.PurchaseItem(boost, StoreItem.CurrencyType.SoftCurrency, "test");
            Assert.Equal(400, inventory.GetTotalSoftCurrency());

            WriteRemoteContent(folder, "{\"Store\": {\"InGameMoneyItems\": [{\"itemId\": \"boost.test\", \"softCurrencyPrice\": 40}]}}");
            DynamicContentManager.Instance.DownloadNewFile();
            catalog.PurchaseItem(boost, StoreItem.CurrencyType.SoftCurrency, "test");
            Assert.Equal(360, inventory.GetTotalSoftCurrency());

            long saleStart = EpochConverter.ToEpoch(DateTime.UtcNow.AddHours(-1));
            WriteRemoteContent(folder, "{\"Store\": {\"InGameMoneyItems\": [{\"itemId\": \"boost.test\", \"softCurrencyPrice\": 40, "
                + "\"startingSaleDate\": " + saleStart + ", \"saleDuration\": 7200, \"saleSoftCurrencyPrice\": 15}]}}");
            DynamicContentManager.Instance.DownloadNewFile();
            Assert.True(boost.IsOnSale());
            catalog.PurchaseItem(boost, StoreItem.CurrencyType.SoftCurrency, "test");
            Assert.Equal(345, inventory.GetTotalSoftCurrency());
            Assert.Equal(345, ManagerTestHelper.Renew<InventoryManager>().GetTotalSoftCurrency());
        }

        [Fact]
        public void Analytics_SessionCountAndPurchaseFlag_PersistAcrossStarts()
        {
            ManagerTestHelper.FreshSaveFolder();
            Assert.False(new AnalyticReadWrite().AnalyticsFileExists());

            ManagerTestHelper.Renew<AnalyticManager>().StartSession();
            Assert.Equal(1, new AnalyticReadWrite().LoadFromFile().SessionNumber);

            AnalyticManager second = ManagerTestHelper.Renew<AnalyticManager>();
            second.StartSession();
            AnalyticManager.GlobalAnalyticData saved = new AnalyticReadWrite().LoadFromFile();
            Assert.Equal(2, saved.SessionNumber);
            Assert.False(saved.PurchasedBefore);

            Host.Log.Clear();
            second.SendButtonPressedEvent(AnalyticManager.ButtonEvents.Store);
            second.SendRevenueEvent(new StoreItem());
            Assert.Contains(Host.Log, line => line.Contains("Analytics: ButtonPressed button=Store"));

            ManagerTestHelper.Renew<AnalyticManager>().StartSession();
            saved = new AnalyticReadWrite().LoadFromFile();
            Assert.Equal(3, saved.SessionNumber);
            Assert.True(saved.PurchasedBefore);
        }
    }
}
