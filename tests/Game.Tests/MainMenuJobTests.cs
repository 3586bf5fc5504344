/*
 * The jobs of the main menu as the player runs them: the hub and its friends' status line, options,
 * information with credits, trophies and legal text, and the daily login reward. Quit is in
 * BootTests.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every test starts a fresh player process with its own save folder, so nothing carries over
	/// between tests; only a later Run on the same runner sees what an earlier run saved.
	/// </summary>
	public class MainMenuJobTests
	{
		/// <summary>
		/// Path prefix of the hub buttons, in the form the click command takes.
		/// </summary>
		private const string Menu = "MenuManager/MainMenu/";

		[Fact]
		public void EveryHubButtonLeadsToItsScreenAndBackReturns()
		{
			// Ten captures: one after 250 start-up frames, then one per hub button opened and
			// closed with back. The Course of the Day entry first answers Yes in the tutorial
			// popup, and Play is captured last with no back.
			var player = new PlayerRunner().Run("frames 250", "screen",
				"click " + Menu + "BtnCompete", "frames 20", "screen", "back", "frames 20", "screen",
				"click " + Menu + "BtnCourseCreator", "frames 20", "screen", "back", "frames 20",
				"click " + Menu + "BtnStore", "frames 20", "screen", "back", "frames 20",
				"click " + Menu + "BtnCourseOfTheDay", "frames 20", "click MenuManager/TutorialPopup/BtnYes", "frames 5", "screen",
				"back", "frames 20", "click " + Menu + "BtnOptions", "frames 5", "screen", "back", "frames 5",
				"click " + Menu + "BtnInformation", "frames 5", "screen", "back", "frames 5", "screen",
				"click " + Menu + "BtnPlay", "frames 20", "screen");
			string[] s = player.Screens();
			// Piece 0 holds only the objects of the first capture, the hub at start, where the
			// friends' status line shows the not-logged-in text.
			Assert.Contains("LblMessage \"UI_MainMenu_FacebookNotLoggedIn\"", s[0]);
			// Piece 2 begins with the contexts of capture 2, taken after Compete; piece 3 matches
			// capture 3, after its back, and so on up to capture 10 on Gameplay.
			Assert.StartsWith(" Main=CompeteMenu Store=- CourseOfDay=- Popup=-", s[2]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=-", s[3]);
			Assert.StartsWith(" Main=CourseCreatorMenu", s[4]);
			// The store and the Course of the Day screen open over the hub, so Main stays MainMenu
			// while their own context is set.
			Assert.StartsWith(" Main=MainMenu Store=Store", s[5]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=CourseOfTheDay Popup=-", s[6]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=OptionsMenu", s[7]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=InformationMenu", s[8]);
			// After Information's back the popup slot is empty again; this capture's line also
			// lists SeasonEnd.
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=- SeasonEnd=-", s[9]);
			Assert.StartsWith(" Main=Gameplay", s[10]);

			// A second run in the same save folder, offline from the start, turns the status line
			// into the not-connected text.
			player.Run("offline", "frames 200", "screen");
			Assert.Contains("LblMessage \"UI_MainMenu_NotConnected\"", player.Screens()[0]);
		}

		[Fact]
		public void OptionsChangeAndAreStillSetAfterARestart()
		{
			string menu = "MenuManager/OptionsMenu/";
			// Six captures: options just opened, after the four toggles, restore asked, restore
			// confirmed, restore tried offline, and the hub after leaving options.
			var player = new PlayerRunner().Run("frames 150", "click " + Menu + "BtnOptions", "frames 5", "screen",
				"click " + menu + "BtnSFX", "click " + menu + "BtnMusic", "click " + menu + "BtnControls",
				"click " + menu + "BtnControlScheme", "screen", "click " + menu + "BtnRestore", "screen",
				"click " + menu + "RestoreConfirmationPopup/BtnYes", "frames 3", "screen", "click " + menu + "RestoreResultPopup/BtnBack",
				"offline", "frames 3", "click " + menu + "BtnRestore", "screen", "click " + menu + "NoConnectionPopup/BtnBack",
				"click " + menu + "BtnBack", "frames 5", "screen");
			string[] s = player.Screens();
			// At the start the first three checks are on and the control scheme is off. One click
			// on each button flips all four, giving the reverse state seen in capture 2.
			Assert.Contains("SFXCheck <>\n    MusicCheck <>\n    ControlsCheck <>\n    ControlSchemeCheck <> (off)", s[0]);
			string changed = "SFXCheck <> (off)\n    MusicCheck <> (off)\n    ControlsCheck <> (off)\n    ControlSchemeCheck <>\n";
			Assert.Contains(changed, s[1]);
			// The restore popups and the no-connection popup are closed until the code opens them: restore asks first,
			// then shows the result; offline it shows no connection.
			foreach (string popup in new[] { "RestoreConfirmationPopup", "RestoreResultPopup", "NoConnectionPopup" })
				Assert.DoesNotContain(popup, s[0] + s[1]);
			// Capture 3 shows the confirmation popup alone, with its question text.
			Assert.Contains("RestoreConfirmationPopup\n      BtnYes <>\n      BtnNo <>\n      confirmText \"UI_Confirm_Restore_Purchase\"", s[2]);
			Assert.DoesNotContain("RestoreResultPopup", s[2]);
			Assert.Contains("RestoreResultPopup\n      BtnBack <>\n      descriptionLbl \"UI_Restore_Successful\"", s[3]);
			Assert.DoesNotContain("RestoreConfirmationPopup", s[3]);
			// Capture 5, taken after going offline, shows only the no-connection popup.
			Assert.Contains("    NoConnectionPopup\n", s[4]);
			Assert.DoesNotContain("RestoreConfirmationPopup", s[4]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=- ", s[6]);

			// A restart in the same save folder still shows the toggled values, so they were
			// saved.
			player.Run("frames 150", "click " + Menu + "BtnOptions", "frames 5", "screen");
			Assert.Contains(changed, player.Screens()[0]);
		}

		[Fact]
		public void InformationShowsCreditsTrophiesAndLegalPagesAndLegalReturnsToIt()
		{
			string info = "MenuManager/InformationMenu/", legal = "MenuManager/LegalMenu/";
			// Six captures: the credits after 1200 frames, after closing them, the legal menu
			// opened from Information, its next page, the previous page again, and Information
			// after legal's back.
			var player = new PlayerRunner().Run("frames 150", "click " + Menu + "BtnInformation", "frames 5",
				"click " + info + "BtnWebsite", "click " + info + "BtnCredits", "frames 1200", "screen", "click " + info + "CreditsMenu/BtnBack", "screen",
				"click " + info + "BtnTrophies", "click " + info + "BtnLegal", "frames 5", "screen",
				"click " + legal + "BtnNext", "screen", "click " + legal + "BtnPrevious", "screen",
				"click " + legal + "BtnBack", "frames 5", "screen");
			string[] s = player.Screens();
			// Piece 0 holds the credits list, built from cloned entries.
			Assert.Contains("CreditsText\n        001_Credits_Company_Title(Clone) \"PRILETIA\"", s[0]);
			Assert.Contains("_hitchhiker", s[0]);
			Assert.DoesNotContain("CreditsMenu", s[1]);
			// Piece 2 starts with capture 2's contexts, with Information still the popup, and
			// holds the legal objects of capture 3, whose first page label is empty.
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=InformationMenu", s[2]);
			// The website and trophies buttons show up only in the engine's log, so they are
			// checked there.
			Assert.Contains("Google Play Games achievements", player.Log);
			Assert.Contains("OpenURL: website-url-placeholder", player.Log);
			Assert.Contains("Page1 \"\"", s[2]);
			Assert.Contains("PageNumber \"( 1/3 )\"", s[2]);
			// Legal replaces the main context. Next moves to page 2 of 3 and previous goes back to
			// page 1 of 3.
			Assert.StartsWith(" Main=LegalTextMenu Store=- CourseOfDay=- Popup=-", s[3]);
			Assert.Contains("PageNumber \"( 2/3 )\"", s[3]);
			Assert.Contains("PageNumber \"( 1/3 )\"", s[4]);
			// Leaving legal reopens Information as the popup instead of returning to the bare hub.
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=InformationMenu", s[6]);
		}

		[Fact]
		public void OnALaterDayTheRewardStripShowsAndClosingItGrantsTheRewardOnce()
		{
			var player = new PlayerRunner();
			// The save is written before the first run: last played a day ago after four days,
			// plus three reward rules.
			Directory.CreateDirectory(Path.Combine(player.SaveFolder, "PlayerSettings"));
			// The date is written with the invariant culture, so its text does not depend on the
			// machine's culture settings.
			File.WriteAllText(Path.Combine(player.SaveFolder, "PlayerSettings", "RewardData"),
				"LastPlayedTime|" + DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture) + "\nDaysPlayed|4\n");
			// Today becomes day 5 (4 days played plus this one). That matches the day-5 rule of 50
			// soft and 5 hard, not the days 1–4 rule or the cycle rule.
			File.WriteAllText(Path.Combine(player.SaveFolder, "DynamicContent.json"),
				"{\"Rewards\":[{\"DayStart\":1,\"DayEnd\":4,\"SC\":100},{\"DayStart\":5,\"DayEnd\":5,\"SC\":50,\"HC\":5},{\"CycleDay\":1,\"SC\":200}]}");
			player.Run("frames 150", "screen", "click " + Menu + "DailyReward/BtnClose", "frames 5", "screen");
			string[] s = player.Screens();
			Assert.Contains("CurrentDayLabel \"5\"", s[0]);
			Assert.Contains("DayNumberLabel \"UI_DAILYREWARD_DAY 5\"", s[0]);
			Assert.Contains("Description \"50\\nGLOBAL_SOFTCURRENCY\"", s[0]);
			Assert.DoesNotContain("DailyReward", s[1]);
			// There was no inventory file before, so after closing the strip it holds exactly the
			// day-5 reward, and the saved day count is now 5.
			Assert.Contains("SoftCurrency=50\nHardCurrency=5\n", player.SavedFile("PlayerSettings/Inventory"));
			Assert.Contains("DaysPlayed|5", player.SavedFile("PlayerSettings/RewardData"));

			// A restart on the same day shows no strip and grants nothing more.
			player.Run("frames 150", "screen");
			Assert.DoesNotContain("DailyReward", player.Screens()[0]);
			Assert.Contains("SoftCurrency=50\nHardCurrency=5\n", player.SavedFile("PlayerSettings/Inventory"));
		}
	}
}
