/*
 * The saving, progress and economy managers, through the calls the game makes: each test runs in
 * its own save folder, and "a reload" is a fresh manager reading that folder, as at the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Shared set-up for the manager tests (save folders, fresh singletons).</summary>
    internal static class ManagerTestHelper
    {
        /// <summary>Points persistentDataPath (and so every save file) at a new empty folder.</summary>
        public static string FreshSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "managers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            return folder;
        }

        /// <summary>Replaces the singleton by a new one (its private constructor), as the next start would make.</summary>
        public static T Renew<T>() where T : class
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            typeof(T).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, instance);
            return instance;
        }
    }

    [Collection("PersistentDataPath")]
    public class ManagersTests
    {
        [Fact]
        public void Inventory_AdjustsCurrenciesAndConsumables_NeverBelowZero_AndSaves()
        {
            ManagerTestHelper.FreshSaveFolder();
            InventoryManager inventory = ManagerTestHelper.Renew<InventoryManager>();
            List<int> softTotals = new List<int>();
            inventory.AddSoftCurrencyChangedListener(amount => softTotals.Add(amount));

            inventory.AdjustSoftCurrency(150, null, "Daily_login_reward");
            inventory.AdjustHardCurrency(7, null, "Daily_login_reward");
            inventory.AdjustSoftCurrency(-400, "boost", "Boost_purchased", false, true);
            inventory.AdjustSoftCurrency(40, null, null, true, true);
            inventory.AdjustTeleport(2);
            inventory.AdjustTeleport(-5);
            inventory.AdjustRewind(3, true);
            Assert.Equal(new List<int> { 150, 0, 40 }, softTotals);
            Assert.Equal(0, inventory.GetTeleportQty());

            // The coin doubler doubles gameplay gains only.
            inventory.AddCoinsDoubler(true);
            inventory.AdjustSoftCurrency(5, null, null, true, true);
            inventory.AdjustSoftCurrency(5, null, "End_of_season_reward", false, true);
            Assert.Equal(55, inventory.GetTotalSoftCurrency());

            // A change kept for later is lost without WriteToFile, and kept with it.
            inventory.AdjustEnergyDrink(4, false);
            Assert.True(inventory.NeedToSave);
            Assert.Equal(0, ManagerTestHelper.Renew<InventoryManager>().GetEnergyDrinkQty());
            inventory = ManagerTestHelper.Renew<InventoryManager>();
            inventory.AdjustEnergyDrink(4, false);
            inventory.SetPurchaseStarterPack();
            inventory.SetLastPurchaseID("com.example.pack");
            inventory.WriteToFile();
            Assert.False(inventory.NeedToSave);

            InventoryManager reloaded = ManagerTestHelper.Renew<InventoryManager>();
            Assert.Equal(55, reloaded.GetTotalSoftCurrency());
            Assert.Equal(7, reloaded.GetTotalHardCurrency());
            Assert.Equal(3, reloaded.GetRewindQty());
            Assert.Equal(4, reloaded.GetEnergyDrinkQty());
            Assert.True(reloaded.GetHasCoinsDoubler());
            Assert.False(reloaded.GetHasCrateDoubler());
            Assert.True(reloaded.IsPurchasedStarterPack());
            Assert.Equal("com.example.pack", reloaded.GetLastPurchaseID());
        }

        [Fact]
        public void Courses_NumberedInPlayOrder_AndNextCourseFollows()
        {
            CoursesManager courses = ManagerTestHelper.Renew<CoursesManager>();
            Assert.Equal(1, courses.GetTotalCourseNumber(1, 1, 1));
            Assert.Equal(12, courses.GetTotalCourseNumber(new CourseData(2, 1, 3)));
            Assert.Equal(4, courses.GetTotalEpisodeNumber(2, 1));

            courses.LoadCourse(1, 3, 3);
            Assert.Equal(new CourseData(1, 3, 3), CourseGeneratorManager.Instance.CurrentCourseData);
            CourseGeneratorManager.Instance.SelectNextCourse();
            Assert.Equal(new CourseData(2, 1, 1), CourseGeneratorManager.Instance.CurrentCourseData);

            CourseGeneratorManager.Instance.GenerateRandomCourse(SeedGenerator.GetCourseOfTheDaySeed());
            Assert.True(CourseGeneratorManager.Instance.CurrentCourseData.IsCourseOfTheDay());
        }
    }
}
