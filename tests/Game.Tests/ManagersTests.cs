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
    /// <summary>Shared set-up for the manager tests (save folders, fresh singletons, a GameManager).</summary>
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

        /// <summary>
        /// A GameManager that has not run Awake (its object is inactive), holding an energy system
        /// and a plain costume, which is what the reward and energy code reads from it.
        /// </summary>
        public static GameManager GameManagerWithEnergy()
        {
            Host.Reset();
            GameObject holder = new GameObject("GameManager");
            holder.SetActive(false);
            GameManager gameManager = holder.AddComponent<GameManager>();
            GameManager.Instance = gameManager;
            gameManager.SelectedCostume = new CostumeData();
            EnergySystemManager energy = new EnergySystemManager();
            typeof(GameManager).GetProperty("EnergySystem").SetValue(gameManager, energy);
            energy.SetSkillSetManager(Renew<SkillSetManager>());
            return gameManager;
        }

        /// <summary>Season data whose course 1 pays 10, 20 and 30 coins for stars 1 to 3.</summary>
        public static void SeasonsWithRewards(params SeasonData[] seasons)
        {
            SeasonDataContainer container = ScriptableObject.CreateInstance<SeasonDataContainer>();
            foreach (SeasonData season in seasons)
            {
                RoundReward round = new RoundReward();
                foreach (int coins in new[] { 10, 20, 30 })
                {
                    Reward reward = new Reward();
                    reward.Coins = coins;
                    round.StarsRewards.Add(reward);
                }
                season.SeasonReward.RoundRewards.Add(round);
                container.Seasons.Add(season);
            }
            SeasonsManager.Instance.SetDataContainers(container, ScriptableObject.CreateInstance<ChestContentDataContainer>(), ScriptableObject.CreateInstance<SeasonDifficultyDataContainer>());
        }

        public static SeasonData Season(int number, int starsToUnlock)
        {
            SeasonData season = new SeasonData();
            season.Number = number;
            season.StarsToUnlock = starsToUnlock;
            return season;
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
        public void Progress_StarsAndRewardsRecorded_AndReadBackAfterReload()
        {
            ManagerTestHelper.FreshSaveFolder();
            ManagerTestHelper.GameManagerWithEnergy();
            ManagerTestHelper.SeasonsWithRewards(ManagerTestHelper.Season(1, 0));
            ManagerTestHelper.Renew<InventoryManager>();
            GameProgressManager progress = ManagerTestHelper.Renew<GameProgressManager>();

            Assert.False(progress.CheckIfPlayed(1, 1, 1));
            Assert.Equal(new CourseData(1, 1, 1), progress.GetNextCourseProgress());

            // Two stars pay the first two star rewards; a worse run keeps the best; three stars pay the third.
            progress.AddProgress(new CourseData(1, 1, 1), 2, 61000);
            Assert.Equal(30, InventoryManager.Instance.GetTotalSoftCurrency());
            progress.AddProgress(new CourseData(1, 1, 1), 1, 50000);
            Assert.Equal(2, progress.GetStarsCount("S1E1C1"));
            progress.AddProgress(new CourseData(1, 1, 1), 3, 55000);
            Assert.Equal(60, InventoryManager.Instance.GetTotalSoftCurrency());
            progress.AddProgress(new CourseData(1, 1, 2), 1, 70000);

            Assert.True(progress.NeedToSave);
            progress.WriteToFile(false);
            Assert.False(progress.NeedToSave);

            GameProgressManager reloaded = ManagerTestHelper.Renew<GameProgressManager>();
            Assert.Equal(3, reloaded.GetStarsCount("S1E1C1"));
            Assert.Equal(4, reloaded.GetTotalStarsCount());
            Assert.True(reloaded.CheckIfPlayed(new CourseData(1, 1, 2)));
            Assert.True(reloaded.IsCourseDone(1, 1, 1));
            Assert.False(reloaded.CheckIfPlayed(1, 1, 3));
            Assert.Equal(new CourseData(1, 1, 3), reloaded.GetNextCourseProgress());
            Assert.Equal(new CourseData(1, 1, 2), reloaded.GetLastCourseProgress());
        }

        [Fact]
        public void Seasons_UnlockByStars_OrByPurchase()
        {
            ManagerTestHelper.FreshSaveFolder();
            ManagerTestHelper.GameManagerWithEnergy();
            ManagerTestHelper.SeasonsWithRewards(ManagerTestHelper.Season(1, 0), ManagerTestHelper.Season(2, 5), ManagerTestHelper.Season(3, 40));
            ManagerTestHelper.Renew<InventoryManager>();
            GameProgressManager progress = ManagerTestHelper.Renew<GameProgressManager>();

            progress.AddProgress(new CourseData(1, 1, 1), 3, 1000);
            Assert.True(progress.IsSeasonUnlocked(SeasonsManager.Instance.GetSeason(1)));
            Assert.False(progress.IsSeasonUnlocked(SeasonsManager.Instance.GetSeason(2)));
            Assert.Equal(2, progress.GetNextSeason().Number);

            progress.AddProgress(new CourseData(1, 1, 2), 2, 1000);
            Assert.True(progress.IsSeasonUnlocked(SeasonsManager.Instance.GetSeason(2)));
            Assert.Equal(3, progress.GetNextSeason().Number);

            // Season 3 is bought (the stargate purchase) and stays open after a reload.
            progress.UnlockNextSeason();
            GameProgressManager reloaded = ManagerTestHelper.Renew<GameProgressManager>();
            Assert.True(reloaded.IsSeasonUnlocked(SeasonsManager.Instance.GetSeason(3)));
            Assert.False(reloaded.IsSeasonUnlocked(SeasonsManager.Instance.GetSeason(4)));
            Assert.Equal(54, reloaded.GetDefaultStarsToUnlock(4));
        }

        [Fact]
        public void Energy_SpentRefilledOverTimeAndByStars_WithinZeroAndFull()
        {
            ManagerTestHelper.FreshSaveFolder();
            GameManager gameManager = ManagerTestHelper.GameManagerWithEnergy();
            EnergySystemManager energy = gameManager.EnergySystem;
            SkillSetManager skills = SkillSetManager.Instance;
            string avatar = CharactersManager.Instance.GetAvailableCharacters()[0].ReferenceName;

            Assert.Equal(15, energy.GetInitialEnergy());
            Assert.Equal(15, energy.GetEnergyOf(avatar));
            Assert.Equal(TimeSpan.Zero, energy.GetRemainingTimeUntilFor(avatar, 15));

            // A course costs 5; energy never goes below 0 nor above full.
            skills.AdjustEnergyFor(avatar, -energy.GetCostPerCourse());
            Assert.Equal(10, energy.GetEnergyOf(avatar));
            skills.AdjustEnergyFor(avatar, -100);
            Assert.Equal(0, energy.GetEnergyOf(avatar));
            skills.AdjustEnergyFor(avatar, energy.GetRefillEnergyByStars(TimerComponent.CourseTimerState.ThreeStar));
            Assert.Equal(3, energy.GetEnergyOf(avatar));
            Assert.Equal(0, energy.GetRefillEnergyByStars(TimerComponent.CourseTimerState.NoStar));
            Assert.Equal(5, energy.GetNextCeillingFor(avatar));

            // Below full the timer starts; 11 minutes later two 5-minute refills have come in.
            energy.UpdateNow();
            Assert.Equal(3, energy.GetEnergyOf(avatar));
            Assert.InRange(energy.GetRemainingTimeUntilFor(avatar, 5).TotalSeconds, 595, 600);
            PlayerPrefs.SetString(avatar + "EnergyTimeStamp", DateTime.Now.AddMinutes(-11).ToString());
            energy.UpdateNow();
            Assert.Equal(5, energy.GetEnergyOf(avatar));

            skills.AdjustEnergyFor(avatar, 100);
            Assert.Equal(15, energy.GetEnergyOf(avatar));

            skills.SetEnergyFor(avatar, 1);
            energy.RefillAllAvatar();
            Assert.Equal(15, energy.GetEnergyOf(avatar));
        }

        [Fact]
        public void CourseOfTheDay_RecordKeptAndReadBack()
        {
            ManagerTestHelper.FreshSaveFolder();
            GameProgressManager progress = ManagerTestHelper.Renew<GameProgressManager>();
            DateTime end = CourseOfTheDayManager.Instance.GetCourseOfTheDayEndDate();
            DateTime previousEnd = CourseOfTheDayManager.Instance.GetPreviousCourseOfTheDayEndDate();

            // A challenge ends at a noon within two days, the weekend one on a Monday.
            Assert.Equal(end.Date.AddHours(12), end);
            Assert.InRange((end - DateTime.Now).TotalHours, 0, 48);
            Assert.True(previousEnd <= DateTime.Now && previousEnd < end);
            Assert.True(DateTime.Now.DayOfWeek != DayOfWeek.Sunday || end.DayOfWeek == DayOfWeek.Monday);
            Assert.NotEqual(CourseOfTheDayManager.Instance.GetCurrentLeaderboardId(), CourseOfTheDayManager.Instance.GetPreviousLeaderboardId());

            Assert.Null(progress.GetLastCourseOfTheDayPlayed());
            Assert.False(progress.CheckIfLastCourseOfTheDayIsPlayed(end));
            Assert.Equal(0, progress.GetCourseOfTheDayPlayedCount());

            progress.SetLastCourseOfTheDayPlayed(end, false, true, 1, true);
            progress.LastCourseOfTheDayStars = 2;
            progress.WriteToFile(false);

            GameProgressManager reloaded = ManagerTestHelper.Renew<GameProgressManager>();
            GameProgressManager.CourseOfTheDayPlayed record = reloaded.GetLastCourseOfTheDayPlayed();
            Assert.Equal(end.Ticks, record.EndTicks);
            Assert.True(record.FirstContestant && record.Completed && !record.PrizeClaimed);
            Assert.True(reloaded.CheckIfLastCourseOfTheDayIsPlayed(end));
            Assert.True(reloaded.CheckIfLastCourseOfTheDayIsPlayed(record.EndTicks));
            Assert.False(reloaded.CheckIfLastCourseOfTheDayIsPlayed(previousEnd));
            Assert.True(reloaded.IsTodaysCourseIsCompleted());
            Assert.Equal(1, reloaded.GetCourseOfTheDayPlayedCount());
            Assert.Equal(2, reloaded.LastCourseOfTheDayStars);
            Assert.Equal(CourseOfTheDayManager.Instance.GetCurrentLeaderboardId(), CourseOfTheDayManager.Instance.GetLastCourseOfTheDayLeaderboardId());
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
