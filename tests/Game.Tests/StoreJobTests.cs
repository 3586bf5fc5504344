/*
 * The store jobs as the player runs them: browsing the tabs, buying with soft and hard currency, real
 * money through the billing stand-in (which answers unpaid), an interrupted purchase resumed at the next start,
 * restoring purchases, prices and sales from the remote-content file, and interstitial ads. A paid purchase can only
 * come from a test's own call to the billing stand-in, which a child process cannot receive: that one test drives
 * the same player commands in this process.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("PersistentDataPath")]
	public class StoreJobTests
	{
		private static readonly string[] ToStore = { "frames 150", "click MenuManager/MainMenu/BtnStore", "frames 30" };

		private const string Store = "MenuManager/Store/";

		/// <summary>A save whose courses 1 and 2 are done and whose tutorials are finished (the hashes the tutorial manager keeps).</summary>
		private static readonly string[] CourseThreeReady = { "PlayerSettings/Progress", "C|S1E1C1|3|30000\nC|S1E1C2|3|30000\nL|S1E1C2\n", "PlayerSettings/Tutorial",
			string.Join("\n", from TutorialManager.TutorialGroupIDs g in Enum.GetValues(typeof(TutorialManager.TutorialGroupIDs))
				from TutorialManager.TutorialIDs t in Enum.GetValues(typeof(TutorialManager.TutorialIDs)) select ((int)t | (int)g << 16).ToString()) };

		/// <summary>Play, course 3 on the episode map, its fly-by skipped, running.</summary>
		private static readonly string[] PlayCourseThree = { "frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60",
			"click MenuManager/EpisodeSelectMenu/BottomSeason/Episode1/Course3", "press MenuManager/EpisodeSelectMenu OnContinuePressed", "frames 60",
			"press UIGameplay/FlyByMenu OnSkipPressed", "frames 100" };

		/// <summary>The course ends as the end trigger ends it (GameManager.OnEndCourse), and the tally screen follows.</summary>
		private static readonly string[] EndCourse = { "press Bootstrap/GameManager OnEndCourse", "frames 200", "screen" };

		/// <summary>A runner whose save folder holds the given files (path under the save folder, text).</summary>
		private static PlayerRunner Save(params string[] files)
		{
			var player = new PlayerRunner();
			for (int i = 0; i < files.Length; i += 2)
			{
				string file = Path.Combine(player.SaveFolder, files[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, files[i + 1]);
			}
			return player;
		}

		/// <summary>Runs the script from the store; the screens printed, screen i ending before element i + 1's contexts.</summary>
		private static string[] Screens(PlayerRunner player, params string[] script)
		{
			string[] all = new string[ToStore.Length + script.Length];
			ToStore.CopyTo(all, 0);
			script.CopyTo(all, ToStore.Length);
			player.Run(all);
			Assert.DoesNotContain("error:", player.Output);
			return player.Screens();
		}

		[Fact]
		public void Browse_TabsListTheCatalogWithPrices_OwnedShowsOwned_BackCloses_OfflineSaysNoConnection()
		{
			string[] s = Screens(Save("PlayerSettings/Inventory", "CoinsDoubler=1\n"), "screen", "click " + Store + "BtnSpecialItems", "screen",
				"click " + Store + "BtnHardCurrency", "screen", "back", "frames 5", "screen", "offline", "click MenuManager/MainMenu/BtnStore", "frames 5", "screen");
			Assert.Contains("LblSelectedTab \"UI_Store_Tab_Consumables_Text\"", s[0]);
			Assert.Contains("1_StoreItemConsumable(Clone)\n        BtnSoftCurrency <>\n          Label \"150\"\n        ButtonText \"Title_consumable.energydrink\"", s[0]);
			Assert.Contains("4_StoreItemConsumable(Clone)", s[0]);
			// The owned coin doubler has no price but the owned mark; the chest doubler is priced by the billing service.
			Assert.Contains("1_StoreItemCoinDoubler(Clone)\n        ButtonText \"Title_coin_doubler\"\n        BackgroundSprite <>\n        ItemSprite <coin_doubler>\n        OwnedSprite <>", s[1]);
			Assert.Contains("2_StoreItemCrateDoubler(Clone)\n        BtnRealCurrency <>\n          Label \"1.99\"", s[1]);
			Assert.Contains("3_StoreItemStarterPack(Clone)\n        BtnRealCurrency <>\n          Label \"1.99\"", s[1]);
			Assert.Contains("5_StoreItemHardCurrency(Clone)\n        BtnRealCurrency <>\n          Label \"19.99\"", s[2]);
			Assert.DoesNotContain("StoreItemUIGridConsumables", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=Store ", s[1]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=-", s[4]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=NoConnection", s[5]);
			Assert.Contains("TitleLabel \"UI_No_Connection_Title\"", s[4]);
			// Started offline, the packs have no price from billing, and no today's-special badge.
			string offline = new PlayerRunner().Run("offline", "frames 150", "click MenuManager/MainMenu/BtnStore", "frames 30",
				"click " + Store + "BtnHardCurrency", "screen").Output;
			Assert.Contains("1_StoreItemHardCurrency(Clone)", offline);
			Assert.DoesNotContain("SaleBadge", offline);

			// In a run, back pauses as the pause button does, the pause menu's shop opens the store over the course, and back
			// brings the pause menu again.
			var run = Save(CourseThreeReady).Run(PlayCourseThree.Concat(new[] { "back", "frames 5",
				"press UIGameplay/PauseMenu OnShopPressed", "frames 10", "screen", "back", "frames 10", "screen" }).ToArray());
			s = run.Output.Split("contexts:");
			Assert.Contains("  Store\n", s[0]);
			Assert.Contains("1_StoreItemConsumable(Clone)\n        BtnSoftCurrency <>\n          Label \"150\"", s[0]);
			Assert.StartsWith(" Main=Gameplay Store=Store CourseOfDay=- Popup=-", s[1]);
			Assert.Contains("  PauseMenu\n", s[1]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=PauseMenu", s[2]);
			Assert.DoesNotContain("[Exception]", run.Log);

			// Started offline, the billing query gives up; back online, the real-money packs are priced once the app has
			// been in the background and back.
			s = new PlayerRunner().Run(new[] { "offline", "frames 150", "online", "frames 30", "background", "foreground", "frames 5" }
				.Concat(ToStore.Skip(1)).Append("click " + Store + "BtnSpecialItems").Append("screen").ToArray()).Output.Split("contexts:");
			Assert.Contains("3_StoreItemStarterPack(Clone)\n        BtnRealCurrency <>\n          Label \"1.99\"", s[0]);
		}

		[Fact]
		public void BuyWithCurrency_SoftAtOnce_HardAfterConfirm_ShortBalanceShowsTheMissingAmount()
		{
			var player = Save("PlayerSettings/Inventory", "SoftCurrency=200\nHardCurrency=100\nRewind=1\n");
			const string consumables = "click " + Store + "StoreItemUIGridConsumables/";
			string[] s = Screens(player, consumables + "2_StoreItemConsumable(Clone)/BtnSoftCurrency", "screen",
				consumables + "1_StoreItemConsumable(Clone)/BtnSoftCurrency", "frames 3", "screen", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5", "screen",
				"click " + Store + "BtnCharacters", "click " + Store + "StoreItemUIGridCharacters/1_StoreItemCharacterCostume(Clone)/BtnHardCurrency", "frames 3", "screen",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 5", "screen");
			// A 100-coin rewind is bought at once; a 150-coin energy drink is 50 short, and Yes opens the coin tab.
			Assert.Contains("SoftCurrencyLabel\n      Label \"100\"", s[0]);
			Assert.Contains("DescriptionLabel \"UI_NotEnoughMoney_Text 50 Global_SoftCurrency\"", s[1]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=NotEnoughMoney", s[2]);
			Assert.Contains("LblSelectedTab \"UI_Store_Tab_SoftCurrency_Text\"", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=Store_BuySoftCurrency CourseOfDay=- Popup=-", s[3]);
			// A 30-buck costume asks first; Yes charges it (the first costume's achievement may pay 5 back) and shows it owned.
			Assert.Contains("DescriptionLabel \"UI_ConfirmPurchase_Description 30 Global_HardCurrency\"", s[3]);
			Assert.StartsWith(" Main=MainMenu Store=Store_BuySoftCurrency CourseOfDay=- Popup=ConfirmPurchase", s[4]);
			Assert.Contains("1_StoreItemCharacterCostume(Clone)\n        ButtonText \"Title_costume.SurferPirateBoy.2\"\n        BackgroundSprite <>\n"
				+ "        ItemSprite <costume.SurferPirateBoy.2>\n        OwnedSprite <>", s[4]);
			Assert.StartsWith(" Main=MainMenu Store=Store_BuySoftCurrency CourseOfDay=- Popup=-", s[5]);
			string saved = player.SavedFile("PlayerSettings/Inventory");
			Assert.Contains("Inventory: hard currency -30 (costume.SurferPirateBoy.2", player.Log);
			Assert.Contains("SoftCurrency=100\nHardCurrency=7", saved);
			Assert.Contains("Rewind=2\n", saved);
		}

		[Fact]
		public void RealMoney_TheBillingServiceAnswersUnpaid_PurchaseFailsAndNothingIsGranted()
		{
			var player = new PlayerRunner();
			string[] s = Screens(player, "click " + Store + "BtnSpecialItems", "click " + Store + "StoreItemUIGridSpecialItems/1_StoreItemCoinDoubler(Clone)/BtnRealCurrency",
				"frames 5", "screen", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5",
				"click " + Store + "StoreItemUIGridSpecialItems/3_StoreItemStarterPack(Clone)/BtnRealCurrency", "frames 5", "screen", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5",
				"click " + Store + "StoreItemUIGridSpecialItems/4_StoreItemUltimatePack(Clone)/BtnRealCurrency", "click " + Store + "UltimatePackPopup/BtnBuy", "frames 5", "screen",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 5",
				"click " + Store + "BtnSoftCurrency", "click " + Store + "StoreItemUIGridSoftCurrency/1_StoreItemSoftCurrency(Clone)/BtnRealCurrency", "frames 5", "screen");
			string[] items = { "coin_doubler", "starterpack", "ultimate_pack", "smallsy_coin_pack" };
			for (int i = 0; i < items.Length; i++)
			{
				Assert.Contains("TitleLabel \"UI_PurchaseFailed_Title\"\n    DescriptionLabel \"UI_PurchaseFailed_Description Title_" + items[i] + "\"", s[i]);
				Assert.StartsWith(" Main=MainMenu Store=Store", s[i + 1]);
				Assert.Contains("Popup=PurchaseFinished", s[i + 1]);
			}
			Assert.Contains("SoftCurrency=0\nHardCurrency=0\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Contains("CoinsDoubler=0\nCrateDoubler=0\nCrateDoublerPartial=0\nStarterPack=0\nLastPurchaseID=\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.DoesNotContain("\"Paid\"", player.SavedFile("PlayerPrefs.json"));
		}

		/// <summary>
		/// The test's own call: the player's commands run in this process (its Run, as typed lines), and the billing
		/// stand-in is told that the buyer paid for the pack that the store's price button asked it for.
		/// </summary>
		[Fact]
		public void RealMoney_PaidByTheTestsOwnCall_GrantsTheCoinsSwitchesAdsOffAndShowsSuccess()
		{
			ManagerTestHelper.FreshSaveFolder();
			ManagerTestHelper.Renew<InventoryManager>();
			Host.Reset();
			Scenes.RegisterAll();
			Host.LoadScene("FirstScene");
			MethodInfo run = typeof(global::Program).GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Static);
			foreach (string line in new[] { "frames 150", "click MenuManager/MainMenu/BtnStore", "frames 30", "click " + Store + "BtnSoftCurrency",
				"click " + Store + "StoreItemUIGridSoftCurrency/2_StoreItemSoftCurrency(Clone)/BtnRealCurrency", "frames 5" })
				run.Invoke(null, new object[] { line });
			Assert.False(PurchaseFinishedPopupContext.IsPurchaseSuccessful);
			Assert.Equal(0, InventoryManager.Instance.GetTotalSoftCurrency());
			string productId = PurchaseFinishedPopupContext.item.ItemId.ToLowerInvariant();

			run.Invoke(null, new object[] { "click MenuManager/MainMenuPopUp/BtnYes" });
			GoogleIAB.SimulatePaidPurchaseForTest(productId);
			Host.Frames(5);
			Assert.Equal(1500, InventoryManager.Instance.GetTotalSoftCurrency());
			Assert.Contains("SoftCurrency=1500\n", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerSettings", "Inventory")));
			Assert.True(ChartBoostManager.IsPaid);
			Assert.Equal(1, PlayerPrefs.GetInt("Paid", 0));
			Assert.True(new AnalyticReadWrite().LoadFromFile().PurchasedBefore);
			Assert.Equal("UI_PurchaseSuccessful_Description Title_bulky_coin_pack",
				GameObject.Find("MenuManager/MainMenuPopUp/DescriptionLabel").GetComponent<UILabel>().text);
			Assert.Equal("UI_PurchaseSuccessful_Title", GameObject.Find("MenuManager/MainMenuPopUp/TitleLabel").GetComponent<UILabel>().text);
			Assert.DoesNotContain(Host.Log, line => line.Contains("[Exception]"));
			Host.Reset();
		}

		[Fact]
		public void AnInterruptedPurchaseIsAskedForAtTheNextStart_UnpaidItIsDroppedWithoutAGrant()
		{
			var player = Save("PlayerSettings/Inventory", "SoftCurrency=7\nLastPurchaseID=" + CatalogManager.STARTER_PACK_ITEM_ID + "\n");
			player.Run("frames 200", "screen");
			Assert.Contains("Start Restore Purchase OnConsumeFail", player.Log);
			Assert.Contains(" Main=MainMenu Store=- CourseOfDay=- Popup=-", player.Output);
			Assert.Contains("SoftCurrency=7\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Contains("StarterPack=0\nLastPurchaseID=\n", player.SavedFile("PlayerSettings/Inventory"));
		}

		[Fact]
		public void RestorePurchases_AsksFirst_ReportsTheResult_AndOfflineSaysNoConnection()
		{
			var player = new PlayerRunner();
			string[] s = Screens(player, "click " + Store + "BtnRestore", "screen", "click " + Store + "RestoreConfirm/BtnYes", "frames 3", "screen",
				"click " + Store + "RestoreResult/BtnBack", "screen", "offline", "frames 3", "click MenuManager/MainMenuPopUp/BtnYes", "frames 3",
				"click " + Store + "BtnRestore", "frames 3", "screen");
			Assert.Contains("    RestoreConfirm\n      BtnYes <>\n      BtnNo <>\n      confirmText \"UI_Confirm_Restore_Purchase\"", s[0]);
			Assert.DoesNotContain("RestoreResult", s[0]);
			Assert.Contains("    RestoreResult\n      BtnBack <>\n      descriptionLbl \"UI_Restore_Successful\"", s[1]);
			Assert.DoesNotContain("RestoreConfirm", s[1]);
			Assert.DoesNotContain("RestoreResult", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=-", s[3]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=NoConnection", s[4]);
			Assert.DoesNotContain("RestoreConfirm", s[3]);
			Assert.Contains("CoinsDoubler=0\nCrateDoubler=0\nCrateDoublerPartial=0\nStarterPack=0\n", player.SavedFile("PlayerSettings/Inventory"));
		}

		[Fact]
		public void TheRemoteContentFileChangesAPriceAndStartsASale_TheStoreShowsAndChargesIt()
		{
			long start = EpochConverter.ToEpoch(DateTime.UtcNow.AddHours(-1));
			var player = Save("PlayerSettings/Inventory", "SoftCurrency=200\n", "DynamicContent.json", "{\"Store\": {\"InGameMoneyItems\": ["
				+ "{\"itemId\": \"consumable.energydrink\", \"softCurrencyPrice\": 120, \"startingSaleDate\": " + start + ", \"saleDuration\": 7200, \"saleSoftCurrencyPrice\": 90}, "
				+ "{\"itemId\": \"consumable.rewind\", \"softCurrencyPrice\": 80}]}}");
			string[] s = Screens(player, "screen", "click " + Store + "StoreItemUIGridConsumables/1_StoreItemConsumable(Clone)/BtnSoftCurrency",
				"click " + Store + "StoreItemUIGridConsumables/2_StoreItemConsumable(Clone)/BtnSoftCurrency", "frames 3", "screen");
			Assert.Contains("1_StoreItemConsumable(Clone)\n        BtnSoftCurrency <>\n          Label \"90\"\n        SaleBadge\n          ButtonTextSale \"UI_Store_Sale_Text 25\"\n"
				+ "        SoftCurrencySaleRegularPrice\n          Label \"120\"", s[0]);
			Assert.Contains("2_StoreItemConsumable(Clone)\n        BtnSoftCurrency <>\n          Label \"80\"\n        ButtonText", s[0]);
			Assert.Contains("SoftCurrency=30\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Contains("EnergyDrink=1\nRewind=1\n", player.SavedFile("PlayerSettings/Inventory"));
		}

		[Fact]
		public void FinishingTheSetCourseAsksForAnInterstitial_NoneIsShown_AndAfterPayingItIsNotAsked()
		{
			var player = Save(CourseThreeReady).Run(PlayCourseThree.Concat(EndCourse).ToArray());
			Assert.Contains("DidFailToLoadInterstitialEvent: OnLevelCompletion : NoAdFound", player.Log);
			Assert.DoesNotContain("DidShowInterstitialEvent", player.Log);
			Assert.Contains("TallyScreen", player.Output);

			// A paid purchase leaves "Paid" in the player preferences (see the test above); from then on no ad is asked for.
			player = Save(CourseThreeReady.Concat(new[] { "PlayerPrefs.json", "{\"Paid\": {\"Type\": \"int\", \"Value\": \"1\"}}" }).ToArray())
				.Run(PlayCourseThree.Concat(EndCourse).ToArray());
			Assert.DoesNotContain("Interstitial", player.Log);
			Assert.Contains("TallyScreen", player.Output);
			Assert.DoesNotContain("[Exception]", player.Log);
		}
	}
}
