/*
 * The tutorials, the course creator, the local notifications, automatic saving and the
 * analytics events as the player runs them. Rate this app has no entry in the game's code.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test runs a player script through PlayerRunner (frames, clicks, presses, back, triggers
	/// and screen dumps) and checks three outputs: the printed screens, the files in the runner's
	/// save folder, and the log. Some tests call Run again on the same runner, which keeps the save
	/// folder between runs, so the later run shows what survives a fresh start. Screens() splits
	/// the output on "contexts:". Element 0 therefore holds the first screen's tree, and element i
	/// + 1 opens with screen i's contexts line followed by screen i + 1's tree.
	/// </summary>
	public class TutorialAndBackgroundJobTests
	{
		private const string Main = "MenuManager/MainMenu/";
		private const string Course2 = "MenuManager/EpisodeSelectMenu/BottomSeason/Episode1/Course2";

		/// <summary>A save whose first course has been played, so that Play opens the episode map.</summary>
		private static PlayerRunner FirstCoursePlayed()
		{
			var player = new PlayerRunner();
			// File.WriteAllText throws if the folder is missing, so PlayerSettings is created
			// first.
			Directory.CreateDirectory(Path.Combine(player.SaveFolder, "PlayerSettings"));
			File.WriteAllText(Path.Combine(player.SaveFolder, "PlayerSettings/Progress"), "C|S1E1C1|3|30000\nL|S1E1C1\n");
			return player;
		}

		[Fact]
		public void FreeBoostOnTheFirstCourse()
		{
			var player = new PlayerRunner().Run("frames 150", "click " + Main + "BtnPlay", "frames 60", "screen",
				"press UIGameplay/TutorialConsumablePopup OnBoost3Pressed", "frames 40", "screen");
			string[] screens = player.Screens();
			Assert.Contains("TitleTop \"Tutorial_CON_Banner_Title\"", screens[0]);
			// screens[1] starts with the contexts printed by the first screen, so the consumable
			// tutorial popup was up before the boost was pressed; screens[2] holds the contexts
			// from after the press.
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=TutorialConsumable", screens[1]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=- Popup=-", screens[2]);
			// The first line of screens[1] is the previous screen's contexts, so it is skipped;
			// the check then covers only the second screen's tree, where the banner must be gone.
			Assert.DoesNotContain("TitleTop", screens[1].Substring(screens[1].IndexOf('\n')));
			Assert.Contains("Teleport=1", player.SavedFile("PlayerSettings/Inventory"));
		}

		[Fact]
		public void MenuTutorialsBlockOtherButtonsAreSavedAndReplayFromInformation()
		{
			// Clicking Course2 and the map's Character button while the first tutorial popup is up
			// should be refused; the runner prints "blocked:" for a refused click.
			var player = FirstCoursePlayed().Run("frames 150", "click " + Main + "BtnPlay", "frames 30", "screen",
				"click MenuManager/TutorialPopup/BtnYes", "frames 10", "click " + Course2, "click MenuManager/EpisodeSelectMenu/BtnCharacter",
				"frames 30", "screen", "click MenuManager/TutorialPopup/BtnYes", "frames 10",
				"click MenuManager/CharacterSelectMenu/BtnContinue", "click MenuManager/CharacterSelectMenu/BtnNext", "frames 30", "screen");
			string[] screens = player.Screens();
			Assert.Contains("TitleLabel \"Tutorial_Build_Team_Title01\"", screens[0]);
			Assert.Contains("blocked: " + Course2, player.Output);
			Assert.Contains("Popup=TutorialPopup", screens[1]);
			Assert.Contains("DescriptionLabel \"Tutorial_CS1_Popup_Desc01\"", screens[1]);
			Assert.Contains("HardCurrency=5\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Contains("blocked: MenuManager/CharacterSelectMenu/BtnContinue", player.Output);
			Assert.Contains("TitleTop \"Tutorial_CS1_Banner_Title02\"", screens[2]);
			Assert.Contains("LblFirstName \"SHAWN\"", screens[2]);

			// Done steps are kept: the map's character-change walkthrough is not shown again.
			player.Run("frames 150", "click " + Main + "BtnPlay", "frames 30", "screen");
			Assert.DoesNotContain("Tutorial_Build_Team_Title01", player.Output);
			// The popup still appears, but it is not the walkthrough that was already done.
			Assert.Contains("Popup=TutorialPopup", player.Output);

			// Replaying from the information menu must bring back the walkthrough that the saved
			// state had suppressed.
			player.Run("frames 150", "click " + Main + "BtnInformation", "frames 10", "press MenuManager/InformationMenu OnReplayTutorialPressed",
				"frames 10", "click " + Main + "BtnPlay", "frames 30", "screen");
			Assert.Contains("TitleLabel \"Tutorial_Build_Team_Title01\"", player.Output);
			Assert.DoesNotContain("[Exception]", player.Log);
		}

		[Fact]
		public void CourseCreatorDeleteCreateTryToTheEndAndLeaveTheEditorThroughTheQuitPopup()
		{
			const string creator = "MenuManager/CourseCreatorMenu/", course = "MenuManager/CourseMenu/", delete = "MenuManager/CourseDeletePopup/";
			string[] create = { "click " + course + "BtnEdit", "frames 10", "click MenuManager/CourseThemeSelectMenu/ThemeForest", "frames 10",
				"click MenuManager/CourseLayoutSelectMenu/LayoutLength05", "frames 60" };
			const string quit = "CourseEditorPopupsManager/QuitPopup/";
			// Delete is first cancelled, then confirmed. A course is then created and left through
			// the quit popup's Yes, then played: the tutorial popup is dismissed, the horizontal
			// axis runs the avatar, and the end-zone trigger finishes it. A second course is
			// created, and the quit popup is tried with No and then with Yes.
			var player = new PlayerRunner().Run(new[] { "frames 150", "click " + Main + "BtnCourseCreator", "frames 10", "click " + creator + "BtnCourse",
				"frames 10", "click " + course + "BtnDelete", "frames 10", "screen", "click " + delete + "BtnNo", "frames 10", "screen",
				"click " + course + "BtnDelete", "frames 10", "click " + delete + "BtnYes", "frames 10", "screen",
				"click " + creator + "BtnCourse", "frames 10" }.Concat(create).Concat(new[] { "screen", "back", "frames 10",
				"click " + quit + "BtnYes", "frames 60", "click " + course + "BtnPlay", "frames 200", "screen",
				"press UIGameplay/TutorialConsumablePopup OnNextPressed", "frames 100", "axis Horizontal 1", "frames 1350",
				"trigger EndZone01(Clone) Avatar/joint_Char/Hips", "frames 300", "screen" }).Concat(create).Concat(new[] { "back", "frames 10",
				"screen", "click " + quit + "BtnNo", "frames 10", "screen", "back", "frames 10", "click " + quit + "BtnYes", "frames 60", "screen" }).ToArray());
			// The indices map as follows: screens[1] is the popup after the first Delete, [2]
			// after No, [3] after Yes (its tree is the editor's), [4] after creation (its tree is
			// the run's), [5] in the run, [6] after the end zone, [7] the quit popup, [8] after
			// No, [9] after Yes.
			string[] screens = player.Screens();
			Assert.StartsWith(" Main=CourseMenu Store=- CourseOfDay=- Popup=CourseDelete", screens[1]);
			Assert.StartsWith(" Main=CourseMenu Store=- CourseOfDay=- Popup=-", screens[2]);
			Assert.StartsWith(" Main=CourseCreatorMenu Store=- CourseOfDay=- Popup=-", screens[3]);
			Assert.StartsWith(" Main=CourseEditor Store=- CourseOfDay=- Popup=-", screens[4]);
			Assert.Contains("\nCourseEditorPopupsManager\nCourseEditor\n", screens[3]);
			// The try: a start zone, five obstacles, a checkpoint and an end zone, 10 s each.
			Assert.StartsWith(" Main=Gameplay", screens[5]);
			// Eight pieces at 10 s each give 80 s, shown as 1:20.
			Assert.Contains("TimeLabel \"1:20\"", screens[4]);
			Assert.StartsWith(" Main=CourseMenu Store=- CourseOfDay=- Popup=-", screens[6]);
			Assert.StartsWith(" Main=CourseEditor Store=- CourseOfDay=- Popup=CourseEditorQuit", screens[7]);
			Assert.StartsWith(" Main=CourseEditor Store=- CourseOfDay=- Popup=-", screens[8]);
			Assert.StartsWith(" Main=CourseMenu Store=- CourseOfDay=- Popup=-", screens[9]);
			Assert.DoesNotContain("[Exception]", player.Log);
		}

		[Fact]
		public void QuittingMidMenuAndStartingAgainKeepsInventoryProgressTutorialsAndAchievements()
		{
			// The first course, with boost 1: one ring is triggered, the course is ended, and the
			// tally screen is continued twice so that the episode map opens.
			var player = new PlayerRunner().Run("frames 150", "click " + Main + "BtnPlay", "frames 60",
				"press UIGameplay/TutorialConsumablePopup OnBoost1Pressed", "frames 200", "trigger Obstacle01(Clone)/Ring1 Avatar",
				"press Bootstrap/GameManager OnEndCourse", "frames 300", "press UIGameplay/TallyScreen OnContinuePressed", "frames 30",
				"press UIGameplay/TallyScreen OnContinuePressed", "frames 200", "screen");
			Assert.StartsWith(" Main=EpisodeSelectMenu", player.Screens()[1]);
			// The coin count is kept as text so that the store label can be compared with it after
			// the restart.
			string coins = Regex.Match(player.SavedFile("PlayerSettings/Inventory"), @"SoftCurrency=(\d+)").Groups[1].Value;
			Assert.NotEqual("0", coins);
			Assert.Contains("Rewind=1\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.StartsWith("C|S1E1C1|3|", player.SavedFile("PlayerSettings/Progress"));
			// The value has the shape of the tutorial hashes built in StoreJobTests: 327687 = (5
			// << 16) | 7.
			Assert.Contains("327687\n", player.SavedFile("PlayerSettings/Tutorial"));
			Assert.Contains("\"AchievementGroup.CoinCollecter\": {\n    \"Type\": \"int\",\n    \"Value\": \"1\"", player.SavedFile("PlayerPrefs.json"));

			// The second start checks that the coin label, the star total and the episode map all
			// come from the saved files.
			player.Run("frames 150", "click " + Main + "BtnStore", "frames 20", "screen", "back", "frames 10", "click " + Main + "BtnPlay", "frames 30", "screen");
			string[] screens = player.Screens();
			Assert.Contains("SoftCurrencyLabel\n      Label \"" + coins + "\"", screens[0]);
			Assert.Contains("LblTotalStars \"3\"", screens[1]);
			Assert.StartsWith(" Main=EpisodeSelectMenu", screens[2]);
			// session=2 shows the second start was counted as a new session, and no purchase was
			// recorded.
			Assert.Contains("Analytics: SessionStart purchased_before=False session=2", player.Log);
			Assert.Contains("327687\n", player.SavedFile("PlayerSettings/Tutorial"));
			Assert.Contains("\"AchievementGroup.CoinCollecter\": {\n    \"Type\": \"int\",\n    \"Value\": \"1\"", player.SavedFile("PlayerPrefs.json"));
			Assert.DoesNotContain("[Exception]", player.Log);
		}

		[Fact]
		public void NotificationsOnEachMainMenuStartAndAnalyticsEvents()
		{
			// A real-money coin pack is tapped, then back is pressed twice to reach the main menu.
			// The first course is then played without a boost until the clock runs out (3300
			// frames), and Quit on the eliminated screen returns to the main menu, which is
			// therefore started twice.
			var player = new PlayerRunner().Run("frames 150", "click " + Main + "BtnStore", "frames 20", "click MenuManager/Store/BtnHardCurrency",
				"frames 10", "click MenuManager/Store/StoreItemUIGridHardCurrency/1_StoreItemHardCurrency(Clone)/BtnRealCurrency", "frames 30",
				"back", "frames 10", "back", "frames 10", "click " + Main + "BtnPlay", "frames 60",
				"press UIGameplay/TutorialConsumablePopup OnNextPressed", "frames 3300", "press UIGameplay/EliminatedScreen OnQuit", "frames 200", "screen");
			Assert.StartsWith(" Main=MainMenu", player.Screens()[1]);
			// Each start of the main menu cancels and schedules the course-of-the-day reminder through the Java plugin.
			Assert.Equal(2, Regex.Matches(player.Log, @"LocalNotificationsController\.cancelNotification\(\S+, 1, ").Count);
			Assert.Equal(2, Regex.Matches(player.Log, @"LocalNotificationsController\.scheduleNotification\(\S+, 1, Notification_CourseOfTheDay_Title, Notification_CourseOfTheDay_Text, \d+\)").Count);
			Assert.Contains("Analytics: ButtonPressed button=MainMenu_PLAY session=1", player.Log);
			// The tap on the pack's price button is logged with the real-money currency.
			Assert.Matches(@"Analytics: StoreItemPurchased item=\S+ quantity=1 currency=RealMoney", player.Log);
			Assert.Contains("Analytics: Tutorial tutorial=GroupConsumable started=True", player.Log);
			Assert.Contains("Analytics: LevelFinished level=S1E1C1 reason=out_of_time session=1", player.Log);
		}
	}
}
