/*
 * The social jobs as the player runs them: the background sign-in of the online services, achievements,
 * leaderboards and rankings, invite friends and the Facebook login: without a Facebook
 * account on this machine it ends not logged in; with one and two friends on the server, yesterday's results
 * reward the player first among them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests either start from an empty save folder or fill it first with Write. A restart reuses
	/// the folder, so each later run reads what the earlier run saved.
	/// </summary>
	public class SocialJobTests
	{
		/// <summary>
		/// Path prefix of the hub buttons.
		/// </summary>
		private const string Main = "MenuManager/MainMenu/";

		/// <summary>
		/// Creates the file's folders first, so nested save files can be written before any run has
		/// made them.
		/// </summary>
		private static void Write(PlayerRunner player, string path, string text)
		{
			string file = Path.Combine(player.SaveFolder, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}

		/// <summary>A PlayerPrefs value as saved, or null.</summary>
		private static string Pref(PlayerRunner player, string key)
		{
			// The prefs file must exist. Each key maps to an object whose Value property is read
			// as a string, and a missing key gives null.
			using (JsonDocument prefs = JsonDocument.Parse(player.SavedFile("PlayerPrefs.json")))
				return prefs.RootElement.TryGetProperty(key, out JsonElement e) ? e.GetProperty("Value").GetString() : null;
		}

		/// <summary>
		/// Returns the text after the first line that starts with the name and '='. For the line
		/// HardCurrency=105 it gives "105", and First throws when no such line exists.
		/// </summary>
		private static string Inventory(PlayerRunner player, string name)
		{
			return player.SavedFile("PlayerSettings/Inventory").Split('\n').First(l => l.StartsWith(name + "=")).Substring(name.Length + 1);
		}

		[Fact]
		public void ServicesSignInAsAGuestKeptInAccountDataAndOfflineTheyRetryAsWritten()
		{
			// The first run signs in as a guest and saves the account id, and the log line must
			// name that same id.
			var player = new PlayerRunner().Run("frames 300");
			string account = player.SavedFile("PlayerSettings/AccountData").Trim();
			Assert.Contains("Demonware: account " + account + " (Guest) connected", player.Log);
			// The billing inventory query succeeded and the Play Games save file was written.
			Assert.Contains("InAppPurchasesManager:queryInventorySucceededEvent", player.Log);
			Assert.NotNull(player.SavedFile("GooglePlayGames.json"));
			// A restart reads AccountData and connects with the same id.
			player.Run("frames 300");
			Assert.Contains("Demonware: account " + account + " (Guest) connected", player.Log);

			// Offline the billing query gives up after five failures and Demonware waits for the sign-in, which the
			// information screen's platform button starts once online.
			var offline = new PlayerRunner().Run("offline", "frames 400", "online", "frames 200");
			// Splitting on the event text gives one more piece than there are occurrences, so five
			// failures give six pieces. No further failures appear during the 200 online frames.
			Assert.Equal(5, offline.Log.Split("queryInventoryFailedEvent").Length - 1);
			// No account was saved, because the sign-in never happened.
			Assert.Null(offline.SavedFile("PlayerSettings/AccountData"));
			// A second run in the same folder goes online and presses the platform button; the
			// account id that is then saved must be the one named in the log.
			offline.Run("offline", "frames 300", "online", "click " + Main + "BtnInformation", "frames 5",
				"click MenuManager/InformationMenu/BtnSocialPlatform", "frames 200");
			Assert.Contains("Demonware: account " + offline.SavedFile("PlayerSettings/AccountData").Trim() + " (Guest) connected", offline.Log);
			Assert.DoesNotContain("[Exception]", offline.Log);
		}

		/// <summary>A save past course 1-1-1 with every tutorial step done (the hashes the tutorial manager keeps).</summary>
		internal static PlayerRunner PlayedSave()
		{
			// The runner is returned without running, so callers can add more files before
			// starting it.
			var player = new PlayerRunner();
			Write(player, "PlayerSettings/Progress", "C|S1E1C1|3|30000\nL|S1E1C1\n");
			// Writes one line per pair of group and step, covering every pair. The step sits in
			// the low 16 bits and the group above them, because << binds tighter than |; group 2
			// with step 3 gives 3 | 131072 = 131075.
			Write(player, "PlayerSettings/Tutorial", string.Join("\n",
				from TutorialManager.TutorialGroupIDs g in Enum.GetValues(typeof(TutorialManager.TutorialGroupIDs))
				from TutorialManager.TutorialIDs t in Enum.GetValues(typeof(TutorialManager.TutorialIDs))
				select ((int)t | (int)g << 16).ToString()));
			return player;
		}

		[Fact]
		public void CoinsBoostsLevellingUpAndBuyingACharacterUnlockAchievementsOnPlayGamesOnceAndTrophiesShowsThem()
		{
			var player = PlayedSave();
			// 100 hard currency pays for the upgrade and for the character bought in the second
			// run.
			Write(player, "PlayerSettings/Inventory", "HardCurrency=100\nEnergyDrink=1\n");
			// The first run plays a course, triggers the ring with the avatar and uses the energy
			// drink; these take the coin and speed achievement groups to level 1.
			player.Run("frames 150", "click " + Main + "BtnPlay", "frames 60", "press MenuManager/EpisodeSelectMenu OnContinuePressed", "frames 60",
				"press UIGameplay/FlyByMenu OnSkipPressed", "frames 90", "trigger Obstacle01(Clone)/Ring1 Avatar",
				"press UIGameplay/ConsumableUI OnEnergyDrink", "frames 30");
			Assert.Equal("1", Pref(player, "AchievementGroup.CoinCollecter"));
			Assert.Equal("1", Pref(player, "AchievementGroup.SpeedBooster"));

			const string select = "MenuManager/CharacterSelectMenu/";
			// Written between runs, so the second run loads it at start.
			Write(player, "PlayerSettings/SurferPirateBoy", "19\n");
			// Second run: upgrade with hard currency and confirm, go back, move to the next
			// character, and buy it with confirmation.
			player.Run("frames 150", "click " + Main + "BtnPlay", "frames 60", "click MenuManager/EpisodeSelectMenu/BtnCharacter", "frames 60",
				"click " + select + "CharacterUpgradeButton", "frames 10", "click MenuManager/CharacterUpgradeMenu/CharacterUpgrade1/BtnHardCurrency",
				"frames 5", "click MenuManager/MainMenuPopUp/BtnYes", "frames 30", "back", "frames 10",
				"click " + select + "BtnNext", "frames 30", "click " + select + "BtnBuyCharacter", "frames 5",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 60");
			Assert.DoesNotContain("[Exception]", player.Log);
			Assert.Equal("1", Pref(player, "AchievementGroup.LevelUp"));
			Assert.Equal("2", Pref(player, "AchievementGroup.CharacterOwner"));
			// Each id must be marked unlocked in PlayerPrefs and also stored in the Play Games
			// save file.
			string[] unlocked = { "LevelUp_1", "CharacterOwner_1", "CharacterOwner_2" };
			foreach (string id in unlocked)
			{
				Assert.Equal("1", Pref(player, "GamePlatformAchievement." + id + ".unlocked"));
				Assert.Contains("\"" + id + "\"", player.SavedFile("GooglePlayGames.json"));
			}
			// 100 - 10 (upgrade) - 5 (character) + 5 + 5 + 10 (the three rewards)
			Assert.Equal("105", Inventory(player, "HardCurrency"));

			// A third run opens Trophies. The log lists the three ids in this order, and the
			// balance stays 105, so the restart paid no reward twice.
			player.Run("frames 150", "click " + Main + "BtnInformation", "frames 5", "click MenuManager/InformationMenu/BtnTrophies");
			Assert.Contains("Google Play Games achievements: " + string.Join(", ", unlocked), player.Log);
			Assert.Equal("105", Inventory(player, "HardCurrency"));
		}

		[Fact]
		public void ACoursesTimeAndStarsGoToTheBoardsTheRankingsReadThemBackAndCompeteShowsTheLeaderboard()
		{
			// The hips object is what the trigger commands send into the checkpoint and the end
			// zone.
			const string hips = "Avatar/joint_Char/Hips";
			// Plays a course to its end zone and takes a single capture on the tally screen, after
			// the first continue.
			var player = new PlayerRunner().Run("frames 150", "click " + Main + "BtnPlay", "frames 60",
				"press UIGameplay/TutorialConsumablePopup OnNextPressed", "frames 400", "axis Horizontal 1", "frames 90",
				"trigger Checkpoint01(Clone) " + hips, "frames 600", "trigger EndZone01(Clone) " + hips, "frames 300",
				"press UIGameplay/TallyScreen OnContinuePressed", "frames 100", "screen", "press UIGameplay/TallyScreen OnContinuePressed", "frames 300");
			string tally = player.Screens()[0];
			using (JsonDocument board = JsonDocument.Parse(player.SavedFile("Demonware.json")))
			{
				// Single requires exactly one best-time entry in the server save, the course just
				// played.
				JsonProperty best = board.RootElement.GetProperty("BestTimes").EnumerateObject().Single();
				// The time is formatted the same way the tally formats it, so the label text can
				// be compared directly.
				string time = PlayerTimeEntry.GetTimeString(best.Value.GetSingle());
				Assert.Contains("_worldRankingDescription1Label \"" + time + "\"", tally);
				Assert.Contains("_worldRankingDescription3Labelb \" / 1\"", tally);
				Assert.Equal(3, board.RootElement.GetProperty("Stars").GetInt32());

				// Second run with four captures: the leaderboard over Compete, the hub after
				// Compete's back, the course tile's ranking online, and the same tile offline.
				player.Run("frames 300", "click " + Main + "BtnCompete", "frames 20", "click MenuManager/CompeteMenu/BtnLeaderboard",
					"frames 20", "screen", "click MenuManager/CompeteMenu/BtnBack", "frames 20", "screen",
					"click " + Main + "BtnPlay", "frames 100", "click MenuManager/EpisodeSelectMenu/BottomSeason/Episode1/Course1", "frames 60",
					"screen", "offline", "frames 5", "click MenuManager/EpisodeSelectMenu/BottomSeason/Episode1/Course1", "frames 30", "screen");
				string[] s = player.Screens();
				// The leaderboard leaves Main on CompeteMenu and shows up only in the log, as the
				// Play Games stars-total line with 3.
				Assert.StartsWith(" Main=CompeteMenu Store=- CourseOfDay=- Popup=-", s[1]);
				Assert.Matches("Google Play Games leaderboard STARS_TOTAL: [^,\n]+ 3\n", player.Log);
				Assert.StartsWith(" Main=MainMenu", s[2]);
				// Piece 2 holds the ranking from capture 3, which reads the saved time back.
				Assert.Contains("_worldRankingDescription1Label \"" + time + "\"", s[2]);
				// Offline, the same tile's ranking shows the service-unavailable title.
				Assert.Contains("_titleLabel \"UI_Ranking_ServiceNotAvailable_Title\"", s[3]);
			}
		}

		[Fact]
		public void InviteFriendsReturnsToCompeteAndOfflineOpensNoConnection()
		{
			var player = new PlayerRunner().Run("frames 300", "click " + Main + "BtnCompete", "frames 20",
				"click MenuManager/CompeteMenu/BtnInviteFriends", "frames 20", "screen", "offline", "frames 5",
				"click MenuManager/CompeteMenu/BtnInviteFriends", "frames 20", "screen");
			string[] s = player.Screens();
			// Online, invite returns to Compete with no popup; offline, it opens NoConnection over
			// Compete.
			Assert.StartsWith(" Main=CompeteMenu Store=- CourseOfDay=- Popup=-", s[1]);
			Assert.StartsWith(" Main=CompeteMenu Store=- CourseOfDay=- Popup=NoConnection", s[2]);
		}

		[Fact]
		public void FacebookLoginFromTheMenuOrARankingEndsNotLoggedInAndOfflineOpensNoConnection()
		{
			const string ranking = "MenuManager/EpisodeSelectMenu/Rankings";
			// Four captures: after the Facebook button, on the ranking's friends tab, after its
			// connect button, and after the Facebook button offline. No Facebook save is written
			// for this player.
			var player = PlayedSave().Run("frames 300", "click " + Main + "BtnFacebook", "frames 5", "screen",
				"click " + Main + "BtnPlay", "frames 60", "press " + ranking + " OnTabFriendsPressed", "screen",
				"press " + ranking + " OnFacebookConnectPressed", "frames 5", "screen", "back", "frames 30",
				"offline", "frames 5", "click " + Main + "BtnFacebook", "frames 5", "screen");
			string[] s = player.Screens();
			// Once the attempt ends, the status line shows not-logged-in with the login button and
			// no loading gear.
			Assert.Contains("LblMessage \"UI_MainMenu_FacebookNotLoggedIn\"\n    FacebookLoginButton\n", s[0]);
			Assert.DoesNotContain("LoadingGear", s[0]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=-", s[1]);
			// Piece 1 holds the friends tab's not-connected title; piece 2, taken after connect,
			// holds the connection-failed title.
			Assert.Contains("_titleLabel \"UI_Ranking_FacebookNotConnected_Title\"", s[1]);
			Assert.Contains("_titleLabel \"UI_Ranking_FacebookConnectionFailed_Title\"", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=NoConnection", s[4]);
		}

		[Fact]
		public void LoggedInWithTwoFriendsFirstOnYesterdaysBoardOpensTheFirstAmongFriendsPopupWhoseOkRewardsOnce()
		{
			// The test process works out the board ids from its own singleton, and the player must
			// arrive at the same ids.
			CourseOfTheDayManager cotd = CourseOfTheDayManager.Instance;
			// JSON key prefix for the board of the challenge that ended last.
			string board = "\"" + cotd.GetPreviousLeaderboardId() + "\":";
			var player = PlayedSave();
			// An earlier challenge was played (its end is not today, so no results-are-in alert); the player has the best
			// time on the one that ended last, and Ann has played today's.
			Write(player, "PlayerSettings/Progress", "C|S1E1C1|3|30000\nL|S1E1C1\nD|"
				+ cotd.GetPreviousCourseOfTheDayEndDate().AddDays(-1).Ticks + "|0|0|1|1|2\n");
			Write(player, "Facebook.json", "{\"Name\":\"Pat\",\"AccessToken\":\"EAAB1234\"}");
			// On that board the player has 55 and the two friends 60 and 70, so the ranks are 1, 2
			// and 3. The first friend's 50 on today's board does not count.
			Write(player, "Demonware.json", "{\"BestTimes\":{" + board + "55},\"Stars\":3,\"Friends\":["
				+ "{\"Name\":\"Ann\",\"Stars\":12,\"HighestCourse\":2,\"BestTimes\":{" + board + "60,\"" + cotd.GetCurrentLeaderboardId() + "\":50}},"
				+ "{\"Name\":\"Bob\",\"Stars\":5,\"HighestCourse\":3,\"BestTimes\":{" + board + "70}}]}");
			// Logs in with the Facebook button, opens the Course of the Day, captures the popup,
			// then captures again after answering Yes.
			string[] s = player.Run("frames 300", "click " + Main + "BtnFacebook", "frames 30", "click " + Main + "BtnCourseOfTheDay",
				"frames 60", "screen", "click MenuManager/MainMenuPopUp/BtnYes", "frames 30", "screen").Screens();
			// Capture 1 shows the result screen with the popup, and capture 2 shows it closed.
			// Piece 1 also lists capture 2's friends, at ranks 2 and 3.
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDayResult Popup=CourseOfTheDay_FirstAmongFacebookFriends", s[1]);
			Assert.Contains("DescriptionLabel \"UI_CourseOfTheDayMenu_FirstPrizeAmongFriendsPopup_Text 2 200\"", s[0]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDayResult Popup=-", s[2]);
			Assert.Contains("FriendsRank2\n      _positionLabel \"2\"\n      _pictureTexture\n      _nameLabel \"Ann\"", s[1]);
			Assert.Contains("FriendsRank3\n      _positionLabel \"3\"\n      _pictureTexture\n      _nameLabel \"Bob\"", s[1]);
			// The inventory started empty, so the soft currency equals the 200 in the popup text.
			Assert.Equal("200", Inventory(player, "SoftCurrency"));
			Assert.Equal("1", Pref(player, "AchievementGroup.Competitor"));

			// Restarted, still logged in: the results reopened the same day grant nothing more.
			s = player.Run("frames 300", "click " + Main + "BtnCourseOfTheDay", "frames 20", "click MenuManager/CourseOfTheDayMenu/BtnYesterday",
				"frames 60", "screen").Screens();
			// After a restart, yesterday's results opened from the Course of the Day menu show no
			// popup, and the 200 and the achievement level stay as they were.
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDayResult Popup=-", s[1]);
			Assert.Contains("FriendsRank3\n      _positionLabel \"3\"\n      _pictureTexture\n      _nameLabel \"Bob\"", s[0]);
			Assert.Equal("200", Inventory(player, "SoftCurrency"));
			Assert.Equal("1", Pref(player, "AchievementGroup.Competitor"));
		}
	}
}
