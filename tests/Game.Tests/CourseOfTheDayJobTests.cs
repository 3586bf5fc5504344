/*
 * The jobs of the course of the day as the player runs them: play it, free once and then as a paid retry,
 * yesterday's results, and the "results are in" alert on the main menu. The saves are made for each
 * case with dates relative to now, as the game's clock is the real one.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public class CourseOfTheDayJobTests
	{
		private const string Cotd = "MenuManager/CourseOfTheDayMenu/";
		private static readonly string[] OpenCotd = { "frames 150", "click MenuManager/MainMenu/BtnCourseOfTheDay", "frames 20" };
		private static readonly string[] OpenCotdFirstTime = Concat(OpenCotd, "click MenuManager/TutorialPopup/BtnYes", "frames 5");

		/// <summary>The run once it started: close the power-ups tutorial, skip the fly-by, reach the end, and continue
		/// twice on the tally.</summary>
		private static readonly string[] Run = { "press UIGameplay/TutorialConsumablePopup OnNextPressed", "frames 30",
			"press UIGameplay/FlyByMenu OnSkipPressed", "frames 200", "press Bootstrap/GameManager OnEndCourse", "frames 200",
			"press UIGameplay/TallyScreen OnContinuePressed", "frames 30", "press UIGameplay/TallyScreen OnContinuePressed",
			"frames 60", "screen" };

		private static PlayerRunner Saved(string progress, string file = null, string text = null)
		{
			var player = new PlayerRunner();
			Directory.CreateDirectory(Path.Combine(player.SaveFolder, "PlayerSettings"));
			File.WriteAllText(Path.Combine(player.SaveFolder, "PlayerSettings", "Progress"), progress + "\n");
			if (file != null)
				File.WriteAllText(Path.Combine(player.SaveFolder, file), text);
			return player;
		}

		private static string[] Screens(PlayerRunner player, params string[] script)
		{
			return player.Run(script).Screens();
		}

		private static string[] Concat(string[] first, params string[] rest)
		{
			string[] all = new string[first.Length + rest.Length];
			first.CopyTo(all, 0);
			rest.CopyTo(all, first.Length);
			return all;
		}

		[Fact]
		public void TodaysCourseIsPlayedFreeOnceRecordedAndScored_ThenEachPlayIsAPaidRetry()
		{
			CourseOfTheDayManager cotd = CourseOfTheDayManager.Instance;
			// A challenge two days ago was played.
			PlayerRunner player = Saved("D|" + DateTime.Today.AddDays(-2).AddHours(12).Ticks + "|0|0|1|1|2");
			string[] s = Screens(player, Concat(Concat(OpenCotdFirstTime, "screen", "click " + Cotd + "BtnPlay", "frames 60", "screen"), Run));
			Assert.Matches("LblTimeLeft \"\\d\\d:\\d\\d:\\d\\d\"\n", s[0]);
			Assert.Matches("LblCharacterName \"\\w+\"\n    LblGrandPrize \"150\"", s[0]);
			Assert.Contains("Star1\n      _alternateStar", s[0]);
			Assert.DoesNotContain("LblRetry", s[0]);
			Assert.StartsWith(" Main=Gameplay", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=-", s[3]);
			Assert.Contains("Star3\n      _star", s[2]);
			Assert.Contains("LblRetry \"5\"", s[2]);
			Assert.StartsWith("D|" + cotd.GetCourseOfTheDayEndDate().Ticks + "|0|0|1|1|3", player.SavedFile("PlayerSettings/Progress"));
			Assert.Contains("\"" + cotd.GetCurrentLeaderboardId() + "\":", player.SavedFile("Demonware.json"));

			File.WriteAllText(Path.Combine(player.SaveFolder, "PlayerSettings", "Inventory"), "HardCurrency=4\n");
			s = Screens(player, Concat(OpenCotd, "click " + Cotd + "BtnPlay", "frames 5", "screen"));
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=NotEnoughMoney", s[1]);

			File.WriteAllText(Path.Combine(player.SaveFolder, "PlayerSettings", "Inventory"), "HardCurrency=5\n");
			s = Screens(player, Concat(Concat(OpenCotd, "click " + Cotd + "BtnPlay", "frames 5", "screen",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 60", "screen"), Run));
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=ConfirmPurchase", s[1]);
			Assert.StartsWith(" Main=Gameplay Store=- CourseOfDay=-", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=-", s[3]);
			Assert.StartsWith("D|" + cotd.GetCourseOfTheDayEndDate().Ticks + "|0|0|2|1|", player.SavedFile("PlayerSettings/Progress"));
		}

		[Fact]
		public void YesterdaysResultsShowYourStarsAndYourTimeOnTheFinishedChallengesBoard()
		{
			CourseOfTheDayManager cotd = CourseOfTheDayManager.Instance;
			// Two stars on a challenge that ended yesterday; times on the finished board and on today's.
			PlayerRunner player = Saved("D|" + DateTime.Today.AddDays(-1).AddHours(12).Ticks + "|0|0|1|1|2", "Demonware.json",
				"{\"BestTimes\":{\"" + cotd.GetPreviousLeaderboardId() + "\":42.5,\"" + cotd.GetCurrentLeaderboardId() + "\":40}}");
			string[] s = Screens(player, Concat(OpenCotdFirstTime, "click " + Cotd + "BtnYesterday", "frames 20",
				"press MenuManager/CourseOfTheDayResult/Rankings OnTabWorldPressed", "frames 20", "screen",
				"click MenuManager/CourseOfTheDayResult/BtnContinue", "frames 20", "screen"));
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDayResult Popup=-", s[1]);
			Assert.Contains("_worldRankingDescription1Label \"00:42:500\"", s[0]);
			Assert.Contains("Star2\n      _star <>\n    Star3\n      _alternateStar", s[0]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=-", s[2]);
		}

		[Fact]
		public void ResultsAreInOnceOnTheDayThePlayedChallengeEnds_AfterNoon()
		{
			// The challenge played ends today at noon; before noon its results are not in yet.
			PlayerRunner player = Saved("D|" + DateTime.Today.AddHours(12).Ticks + "|0|0|1|1|2");
			bool afterNoon = DateTime.Now.Hour >= 12;
			string[] s = Screens(player, "frames 200", "screen");
			Assert.StartsWith(afterNoon ? " Main=MainMenu Store=- CourseOfDay=- Popup=ResultsAreIn" : " Main=MainMenu Store=- CourseOfDay=- Popup=-", s[1]);
			Assert.Equal(afterNoon, s[0].Contains("CourseOfTheDayExclamationMark"));
			Assert.Equal(afterNoon, s[0].Contains("TitleLabel \"UI_Results_Are_In_Title\""));

			s = Screens(player, "frames 200", "screen");
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=-", s[1]);
		}
	}
}
