/*
 * The jobs of the campaign as the player runs them: the first Play into course 1-1-1, the episode map,
 * a run with rings, checkpoint and end zone, boosts, out of time, pause, the tally,
 * objectives and level up, the level gift, the season-end chests and the next season.
 * The first course is played once for the class; the later jobs start from a copy of its save folder.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class CampaignJobTests : IClassFixture<CampaignJobTests.FirstCourse>
	{
		private const string Tally = "UIGameplay/TallyScreen";
		private const string Pause = "UIGameplay/PauseMenu";
		private const string Boosts = "UIGameplay/ConsumableUI";
		private const string Hips = "Avatar/joint_Char/Hips";

		/// <summary>Play from the main menu, past the map's tutorial popup, Continue on the selected course, fly-by skipped.</summary>
		private static readonly string[] NextCourse = { "frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60",
			"click MenuManager/TutorialPopup/BtnYes", "frames 30", "press MenuManager/EpisodeSelectMenu OnContinuePressed", "frames 60",
			"press UIGameplay/FlyByMenu OnSkipPressed", "frames 90" };

		/// <summary>
		/// Course 1-1-1 played by a new player: Play, the free teleport of the tutorial popup, the fly-by to its end, a run
		/// to the end zone (6 units a second over 4 chunks of 40) with two rings and the checkpoint, the tally with
		/// its stars played out, and Continue twice.
		/// </summary>
		public sealed class FirstCourse
		{
			public readonly PlayerRunner Player = new PlayerRunner().Run("frames 150", "click MenuManager/MainMenu/BtnPlay",
				"frames 3", "screen", "frames 57", "screen", "press UIGameplay/TutorialConsumablePopup OnBoost3Pressed", "frames 400",
				"axis Horizontal 1", "frames 60", "trigger Obstacle01(Clone)/Ring1 Avatar", "trigger Obstacle01(Clone)/Ring2 Avatar",
				"frames 30", "trigger Checkpoint01(Clone) " + Hips, "frames 600", "trigger EndZone01(Clone) " + Hips,
				"frames 450", "screen", "press " + Tally + " OnContinuePressed", "frames 60", "screen",
				"press " + Tally + " OnContinuePressed", "frames 100", "screen");
		}

		private readonly FirstCourse _first;

		public CampaignJobTests(FirstCourse first) { _first = first; }

		/// <summary>A runner whose save folder holds the first course's save.</summary>
		private PlayerRunner AfterFirstCourse()
		{
			var player = new PlayerRunner();
			foreach (string file in Directory.GetFiles(_first.Player.SaveFolder, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(player.SaveFolder, Path.GetRelativePath(_first.Player.SaveFolder, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			return player;
		}

		/// <summary>A runner whose save holds these finished courses ("S1E1C1", ...) with 3 stars, the last one last.</summary>
		private static PlayerRunner WithProgress(params string[] courses)
		{
			var player = new PlayerRunner();
			Directory.CreateDirectory(Path.Combine(player.SaveFolder, "PlayerSettings"));
			File.WriteAllLines(Path.Combine(player.SaveFolder, "PlayerSettings", "Progress"),
				courses.Select(c => "C|" + c + "|3|30000").Append("L|" + courses.Last()));
			return player;
		}

		private static string Line(string file, string start)
		{
			return file.Split('\n').FirstOrDefault(l => l.StartsWith(start));
		}

		[Fact]
		public void FirstPlayGoesStraightIntoCourse111WithSurferPirateBoy()
		{
			string[] s = _first.Player.Screens();
			Assert.StartsWith(" Main=Gameplay", s[1]);
			Assert.Contains("LoadingScreen\nUI Root\n  Camera\n    Tip \"Loading_Tip_", s[0]);
			Assert.Contains("StartZone01(Clone)\nObstacle01(Clone)\n  Ring1", s[1]);
			Assert.Contains("Analytics: FrameRateAverage fps=", _first.Player.Log);
			Assert.Contains("SelectedAvatar=SurferPirateBoy", _first.Player.SavedFile("PlayerSettings/UserPreferences"));
			Assert.Contains("SelectedCostume=1", _first.Player.SavedFile("PlayerSettings/UserPreferences"));
		}

		[Fact]
		public void RunCountsRingsAndTheEndZoneBringsTheTallyThenTheMapWithTheNextCourse()
		{
			string[] s = _first.Player.Screens();
			Assert.Contains("RingsLabel \"2/10\"", s[2]);
			// Each star adds its coins as it lands (10, 20, 30), then the beaten opponent's 50.
			Assert.Contains("  TallyScreen\n    StarGroup\n      Star1\n      Star2\n      Star3\n    BeatOpponentContainer\n"
				+ "    RewardsStarsSoftCurrency \"110\"", s[2]);
			Assert.Contains("TryAgainButton", s[3]);
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[5]);
			Assert.Contains("StarsSprite <EpSelect_icon_stars03>", s[4]);
			Assert.Contains("LblCourseNumber \"02\"", s[4]);
			// 2 rings and 110 for three new stars; best time in milliseconds.
			Assert.Equal("SoftCurrency=112", Line(_first.Player.SavedFile("PlayerSettings/Inventory"), "SoftCurrency"));
			Assert.Matches(@"^C\|S1E1C1\|3\|\d+$", Line(_first.Player.SavedFile("PlayerSettings/Progress"), "C|S1E1C1"));
		}

		[Fact]
		public void LaterPlayOpensTheMapAndContinueSpendsEnergyThatARestartStillShows()
		{
			var player = AfterFirstCourse().Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "screen",
				"click MenuManager/TutorialPopup/BtnYes", "frames 30", "press MenuManager/EpisodeSelectMenu OnContinuePressed",
				"frames 60", "screen");
			string[] s = player.Screens();
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[1]);
			Assert.Contains("Course1\n          BallSprite <EpSelect_btn_rounds_idle>\n          StarsSprite <EpSelect_icon_stars03>", s[0]);
			Assert.Contains("Course3\n          BallSprite <EpSelect_btn_rounds_disable>", s[0]);
			Assert.Contains("NbCourses \"3\"", s[0]);
			Assert.Contains("LblTotalStars \"3\"", s[0]);
			Assert.StartsWith(" Main=Gameplay", s[2]);
			Assert.Contains("Energy:10", player.SavedFile("PlayerSettings/SurferPirateBoy"));

			player.Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "screen");
			s = player.Screens();
			Assert.Contains("NbCourses \"2\"", s[0]);
			Assert.Contains("LblTotalStars \"3\"", s[0]);
			Assert.Contains("SoftCurrency=112", player.SavedFile("PlayerSettings/Inventory"));

			// With the map's tutorials done, its starter-pack button opens the popup, closed until then, with the pack's
			// price; offline, the popup's handler asks for the no-connection popup.
			s = SocialJobTests.PlayedSave().Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "screen",
				"click MenuManager/EpisodeSelectMenu/BtnStarterPack", "frames 3", "screen", "offline", "frames 3", "screen").Screens();
			Assert.DoesNotContain("StarterPackPopup", s[0]);
			Assert.Contains("StarterPackPopup\n      StarterPack\n        BtnRealCurrency <>\n          Label \"1.99\"", s[1]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=NoConnection", s[3]);
		}

		[Fact]
		public void BoostsAreUsedOrBoughtOnTheSpotAndTooLittleMoneyShowsThePopup()
		{
			// Course 1-1-2's board holds a time of 10 s, which the ghost runs.
			var player = AfterFirstCourse();
			File.WriteAllText(Path.Combine(player.SaveFolder, "Demonware.json"), "{\"BestTimes\": {\"10102\": 10}}");
			player.Run(NextCourse.Concat(new[] { "axis Horizontal 1", "frames 100",
				"trigger Checkpoint01(Clone) " + Hips, "frames 10", "press " + Boosts + " OnTeleport", "frames 30",
				"press " + Boosts + " OnRewind", "frames 30", "screen", "press " + Boosts + " OnEnergyDrink", "frames 30", "screen",
				"press " + Boosts + " OnTakeTwo", "frames 30", "screen" }).ToArray());
			string[] s = player.Screens();
			Assert.Contains("Ghost\n  LblBackArrow \"\"\n  LblForwardArrow \"Distance_Mesurement 66\"\n  ForwardGroup", s[0]);
			Assert.DoesNotContain("BuyButtons", s[0]);
			// TakeTwo costs 10 in hard currency, of which the player has 5.
			Assert.Contains("DescriptionLabel \"UI_NotEnoughMoney_Text 5 Global_HardCurrency\"", s[2]);
			Assert.Contains("BoostUsed boost=teleport", player.Log);
			Assert.Contains("soft currency -100 (consumable.rewind, Boost_purchased)", player.Log);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=-", s[1]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=NotEnoughMoney", s[2]);
			Assert.Contains("TitleLabel \"UI_NotEnoughMoney_Title Global_SoftCurrency\"", s[1]);
			string inventory = player.SavedFile("PlayerSettings/Inventory");
			Assert.Contains("SoftCurrency=12\n", inventory);
			Assert.Contains("EnergyDrink=0\n", inventory);
			// The teleport moved the respawn point on to the next subcheckpoint, whose state (no teleport left) the
			// rewind then went back to.
			Assert.Contains("Rewind=0\nTeleport=0\n", inventory);

			// A wipeout shows the hammer and the rewind offer (teleport waits for the third at one checkpoint), then the
			// avatar comes back; a rewind after a second one; the drink at twice the speed up to the end zone, where the
			// avatar stops at the centre (a walk back wider than the centre's margin steps round it) and the tally comes.
			player = AfterFirstCourseWith("Rewind", "EnergyDrink").Run(NextCourse.Concat(new[] { "axis Horizontal 1", "frames 100",
				"trigger Checkpoint01(Clone) " + Hips, "frames 10", "press Avatar OnWipeout", "frames 20", "screen", "frames 150",
				"screen", "press Avatar OnWipeout", "frames 20", "press " + Boosts + " OnRewind", "frames 150", "screen", "frames 244",
				"press " + Boosts + " OnEnergyDrink", "frames 30", "trigger EndZone01(Clone) " + Hips, "frames 150", "screen" }).ToArray());
			s = player.Screens();
			Assert.Contains("GameCamera\n  Hammer\n", s[0]);
			Assert.Contains("RewindButton", s[0]);
			Assert.DoesNotContain("TeleportButton", s[0]);
			Assert.DoesNotContain("\n  Body\n", s[0]);
			Assert.Contains("\n  Body\n", s[1]);
			Assert.DoesNotContain("RewindButton", s[1]);
			Assert.Contains("BoostUsed boost=rewind", player.Log);
			Assert.Contains("\n  Body\n", s[2]);
			Assert.Contains("BoostUsed boost=energy_drink", player.Log);
			Assert.Contains("  TallyScreen\n", s[3]);
		}

		/// <summary>A runner after the first course that also owns one of each of these boosts ("Rewind", ...).</summary>
		private PlayerRunner AfterFirstCourseWith(params string[] boosts)
		{
			PlayerRunner player = AfterFirstCourse();
			string inventory = Path.Combine(player.SaveFolder, "PlayerSettings", "Inventory");
			foreach (string boost in boosts)
				File.WriteAllText(inventory, File.ReadAllText(inventory).Replace(boost + "=0", boost + "=1"));
			return player;
		}

		[Fact]
		public void OutOfTimeShowsTheEliminatedScreenWhereRetryRestartsAndQuitGoesToTheMap()
		{
			var player = AfterFirstCourse().Run(NextCourse.Concat(new[] { "frames 2250", "screen", "frames 150", "screen",
				"press UIGameplay/EliminatedScreen OnRetry", "frames 100", "screen", "frames 2700",
				"press UIGameplay/EliminatedScreen OnQuit", "frames 60", "screen" }).ToArray());
			string[] s = player.Screens();
			// With no TakeTwo owned, the offer shows its price in hard currency.
			Assert.Contains("TakeTwoButton\n      TakeTwoCostGroup\n        TakeTwoCostLbl \"10\"", s[0]);
			Assert.Contains("EliminatedScreen\n    ContinueBtn\n    TipOfTheDay \"Survival_Tip_1\"", s[1]);
			Assert.Contains("TimeLabel \"0:00\"", s[1]);
			Assert.DoesNotContain("EliminatedScreen", s[2]);
			Assert.Contains("TimeLabel \"0:4", s[2]);
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[4]);
			Assert.Contains("LevelFinished level=S1E1C2 reason=out_of_time", player.Log);

			// An owned TakeTwo, used when the clock runs out, gives a minute and a half-second more.
			player = AfterFirstCourseWith("TakeTwo").Run(NextCourse.Concat(new[] { "frames 2250",
				"press " + Boosts + " OnTakeTwo", "frames 30", "screen" }).ToArray());
			Assert.Contains("TimeLabel \"1:00\"", player.Screens()[0]);
		}

		[Fact]
		public void PauseResumesOpensOptionsAndShopRestartsWhileEnergyLastsAndQuitsToTheMap()
		{
			string restart = "press " + Pause + " OnRestartPressed";
			string yes = "press " + Pause + " OnConfirmYesPressed";
			var player = AfterFirstCourse().Run(NextCourse.Concat(new[] { "background", "frames 90", "screen", "foreground", "frames 90", "screen",
				"press UIGameplay Pause", "frames 30", "screen",
				"press " + Pause + " OnResumePressed", "frames 30", "screen",
				"press UIGameplay Pause", "frames 30", "press " + Pause + " OnOptionsPressed", "frames 30", "screen",
				"press UIGameplay/OptionsMenu OnBackPressed", "frames 30", "screen",
				"press " + Pause + " OnShopPressed", "frames 30", "screen", "press UIGameplay/Store OnBackPressed", "frames 60", "screen",
				restart, "frames 10", yes, "frames 200", "screen", "press UIGameplay Pause", "frames 30", restart, "frames 10", yes,
				"frames 200", "press UIGameplay Pause", "frames 30", "press " + Pause + " OnQuitPressed", "frames 10", "screen",
				"press " + Pause + " OnConfirmNoPressed", "frames 10", "press " + Pause + " OnQuitPressed", "frames 10", yes,
				"frames 100", "screen" }).ToArray());
			string[] s = player.Screens();
			// In the background the clock stands still; back in front it runs on.
			Assert.Contains("TimeLabel \"0:46\"", s[0]);
			Assert.Contains("TimeLabel \"0:43\"", s[1]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=PauseMenu", s[3]);
			Assert.Contains("BtnRestart", s[2]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=-", s[4]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=PauseMenuOptions", s[5]);
			Assert.DoesNotContain("RestoreConfirmationPopup", s[4]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=PauseMenu", s[6]);
			Assert.StartsWith(" Main=Gameplay Store=Store CourseOfDay=- Popup=-", s[7]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=PauseMenu", s[8]);
			// Restarted: a new run on a running clock.
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=-", s[9]);
			Assert.DoesNotContain("EliminatedScreen", s[8]);
			// Two restarts at 5 each after Continue (15 - 5 - 5 - 5): the last pause has no restart button.
			Assert.Contains("Energy:0", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			Assert.Contains("TitleLabel \"UI_PauseMenu_QuitText_Title\"", s[9]);
			Assert.DoesNotContain("BtnRestart", s[9]);
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[11]);
		}

		/// <summary>The run of course 1-1-2 (4 chunks after the start zone) at full speed to the end zone, then the tally.</summary>
		private static readonly string[] FastRun = { "axis Horizontal 1", "frames 780", "trigger EndZone01(Clone) " + Hips, "frames 300",
			"screen", "press " + Tally + " OnContinuePressed", "frames 60" };

		[Fact]
		public void TallyPaysNewStarsOnlyRefundsEnergyByStarsAndKeepsTheBestTime()
		{
			// 3 stars, Try Again, then a run that waits 25 s first: 2 stars.
			var player = AfterFirstCourse().Run(NextCourse.Concat(FastRun).Concat(new[] { "press " + Tally + " OnTryAgainPressed",
				"frames 60", "press UIGameplay/FlyByMenu OnSkipPressed", "frames 90", "axis Horizontal 0", "frames 750",
				"axis Horizontal 1", "frames 780", "trigger EndZone01(Clone) " + Hips, "frames 900", "screen",
				"press " + Tally + " OnContinuePressed", "frames 60", "press " + Tally + " OnContinuePressed", "frames 100", "screen" }).ToArray());
			string[] s = player.Screens();
			Assert.Contains("StarsScore stars=3 level=S1E1C2", player.Log);
			Assert.Contains("StarsScore stars=2 level=S1E1C2", player.Log);
			Assert.Single(player.Log.Split('\n'), l => l.Contains("end_of_level_reward"));
			Assert.Contains("soft currency +140 (, end_of_level_reward)", player.Log);
			string best = Line(player.SavedFile("PlayerSettings/Progress"), "C|S1E1C2");
			Assert.Matches(@"^C\|S1E1C2\|3\|2\d{4}$", best);
			// 15 - 5 + 3 (three stars) - 5 + 2 (two stars).
			Assert.Contains("Energy:10", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[3]);
			Assert.Contains("LblCourseNumber \"03\"", s[2]);
		}

		[Fact]
		public void CompletedObjectivesPayCoinsAndLevelTheCharacterUp()
		{
			var rings = Enumerable.Range(1, 5).SelectMany(i => new[] { "trigger Obstacle02(Clone)/Ring" + i + " Avatar",
				"trigger Obstacle01(Clone)/Ring" + i + " Avatar" });
			var player = AfterFirstCourse().Run(NextCourse.Concat(rings).Concat(FastRun)
				.Concat(new[] { "frames 120", "screen", "press " + Tally + " OnContinuePressed", "frames 100", "screen" }).ToArray());
			string[] s = player.Screens();
			// The level-up row shows each new level in turn, the second once the first one's slide in and out is over.
			Assert.Contains("LevelUpRow\n      LevelLabel \"3\"\n      SkillDescriptionLabel \"SkillName_Sliding +1\"", s[1]);
			Assert.Equal(2, player.Log.Split('\n').Count(l => l.Contains("soft currency +50 (, secondary_goal_completed)")));
			Assert.StartsWith("3\n", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			Assert.Contains("CollectXRingInSameLevel1 : 1", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			Assert.Contains("LblCharacterLevel \"3\"", s[2]);
			// 112 + 10 rings + 2 x 50 + 140 for three new stars.
			Assert.Contains("SoftCurrency=362", player.SavedFile("PlayerSettings/Inventory"));

			// A level above the objectives done (bought upgrades) stays as it is when a pause saves the progress.
			player = AfterFirstCourse();
			string character = Path.Combine(player.SaveFolder, "PlayerSettings", "SurferPirateBoy");
			string saved = File.ReadAllText(character);
			File.WriteAllText(character, "12" + saved.Substring(saved.IndexOf('\n')));
			player.Run(NextCourse.Concat(new[] { "trigger Obstacle01(Clone)/Ring1 Avatar", "press UIGameplay Pause", "frames 30" }).ToArray());
			Assert.StartsWith("12\n", player.SavedFile("PlayerSettings/SurferPirateBoy"));
		}

		[Fact]
		public void TheGiftOfCourse113IsClaimedOnceAtTheFlyBy()
		{
			string[] start = { "frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "click MenuManager/TutorialPopup/BtnYes",
				"frames 30", "press MenuManager/EpisodeSelectMenu OnContinuePressed", "frames 60", "screen" };
			var player = WithProgress("S1E1C1", "S1E1C2").Run(start.Concat(new[] {
				"press " + Boosts + "/GiftItemPopup ClaimGiftItem3", "frames 60", "screen" }).ToArray());
			string[] s = player.Screens();
			Assert.Contains("GiftItemPopup\n      Item3\n        Name \"Title_consumable.energydrink\"", s[0]);
			Assert.Contains("Count \"2\"", s[0]);
			Assert.DoesNotContain("ClaimedGift", s[0]);
			Assert.DoesNotContain("GiftItemPopup", s[1]);
			Assert.Contains("EnergyDrink=2", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Equal("1-1-3", player.SavedFile("PlayerSettings/GiftItem").Trim());

			player.Run(start);
			Assert.DoesNotContain("GiftItemPopup", player.Screens()[0]);
		}

		[Fact]
		public void FinishingTheSeasonsLastCourseOpensTheChestsAndThePickedOneIsGranted()
		{
			var done = from e in Enumerable.Range(1, 3) from c in Enumerable.Range(1, 3) where e < 3 || c < 3 select "S1E" + e + "C" + c;
			// Course 1-3-3 is made from its seed: 10 chunks, the end zone at 360.
			var player = WithProgress(done.ToArray()).Run(NextCourse.Concat(new[] { "axis Horizontal 1", "frames 1680",
				"trigger EndZone01(Clone) " + Hips, "frames 400", "press " + Tally + " OnContinuePressed", "frames 100",
				"press " + Tally + " OnContinuePressed", "frames 100", "screen", "press MenuManager/SeasonCompletedPopup OnBuyMoneyPressed",
				"frames 30", "screen", "press MenuManager/Store OnBackPressed", "frames 30", "screen",
				"click MenuManager/SeasonCompletedPopup/Chest2/OpenButton", "frames 30", "screen",
				"click MenuManager/SeasonCompletedPopup/Chest1/OpenButton", "press MenuManager/SeasonCompletedPopup OnOkPressed",
				"frames 30", "screen" }).ToArray());
			string[] s = player.Screens();
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=- SeasonEnd=SeasonCompleted", s[1]);
			Assert.Contains("LblChestsToOpen \"UI_SeasonChest_Pick1\"", s[0]);
			// Back from the store that its buy-coins button opened, the popup is there with the chest still to pick.
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=Store_BuySoftCurrency", s[2]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=- SeasonEnd=SeasonCompleted", s[3]);
			Assert.Contains("LblChestsToOpen \"UI_SeasonChest_Pick1\"", s[2]);
			// The picked chest is granted once; the revealed ones take no tap.
			Assert.Single(player.Log.Split('\n'),
				l => l.Contains("StoreItemPurchased item=random_items_from_chest quantity=1 currency=Gift source=end_of_season_reward"));
			Assert.Contains("Value \"x", s[3]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=- SeasonEnd=-", s[5]);
			Assert.Contains("LblEpisodeNumber \"04\"\n    LblCourseNumber \"01\"", s[4]);
		}

		[Fact]
		public void TheNextSeasonOpensByStarsAndTheUnpaidStargatePurchaseGrantsNothing()
		{
			var player = WithProgress("S1E1C1", "S1E1C2", "S1E1C3").Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60",
				"screen", "click MenuManager/TutorialPopup/BtnYes", "frames 30", "press MenuManager/EpisodeSelectMenu OnEpisodePressed",
				"frames 30", "screen", "press MenuManager/MainMenuPopUp OnYesPressed", "frames 60", "screen");
			string[] s = player.Screens();
			Assert.Contains("Stargate\n      LblStarsRequired \"12\"", MiddleSeason(s[0]));
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=EpisodeSelect_StargateUnlock", s[2]);
			Assert.Contains("TitleLabel \"UI_EpisodeSelectMenu_StargateUnlockTitle\"", s[1]);
			Assert.Contains("DescriptionLabel \"UI_EpisodeSelectMenu_StargateUnlockText 3\"", s[1]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=PurchaseFinished", s[3]);
			Assert.Contains("TitleLabel \"UI_PurchaseFailed_Title\"", s[2]);
			Assert.DoesNotContain("U|", player.SavedFile("PlayerSettings/Progress"));

			// A fourth course's stars reach the 12 the second season asks for.
			File.AppendAllText(Path.Combine(player.SaveFolder, "PlayerSettings", "Progress"), "C|S1E2C1|3|30000\n");
			player.Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "screen");
			string middle = MiddleSeason(player.Screens()[0]);
			Assert.DoesNotContain("Stargate", middle);
			Assert.Contains("LblStarsRequired \"\"", middle);
		}

		private static string MiddleSeason(string screen)
		{
			int start = screen.IndexOf("    MiddleSeason");
			return screen.Substring(start, screen.IndexOf("    TopSeason") - start);
		}
	}
}
