/*
 * The character jobs as the player runs them: character select reached through Play, the episode map
 * and its character button, on a save whose first course is done and whose tutorials are finished; the carousel
 * and costumes, buying a character or a costume for hard currency, level upgrades, and the character's energy.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test makes its own runner and save folder, so tests share no state. A runner that is
	/// run again plays on from the save its earlier run left.
	/// </summary>
	public class CharacterJobTests
	{
		/// <summary>
		/// Every Screens call starts with this: the main menu, Play, then the map's character
		/// button, with no tutorial popup clicked on the way. That relies on Save marking every
		/// tutorial done; the tutorial test below, on a new player, has to click each popup.
		/// </summary>
		private static readonly string[] ToCharacterSelect = { "frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60",
			"click MenuManager/EpisodeSelectMenu/BtnCharacter", "frames 60" };

		/// <summary>
		/// Ends in a slash so that appending a child name gives a full object path, as in Menu +
		/// "BtnNext".
		/// </summary>
		private const string Menu = "MenuManager/CharacterSelectMenu/";

		/// <summary>
		/// A save past course 1-1-1 with every tutorial step done (the hashes the tutorial manager keeps), holding the
		/// given hard currency, plus extra files (path under the save folder, text).
		/// </summary>
		private static PlayerRunner Save(int hardCurrency, params string[] files)
		{
			var player = new PlayerRunner();
			// Course 1-1-1 is done with 3 stars and a time of 30000, and the L line names it as
			// the last one. This is the same C|course|stars|time form the campaign tests write.
			Write(player, "PlayerSettings/Progress", "C|S1E1C1|3|30000\nL|S1E1C1\n");
			// Writes one line per pair of tutorial group and step: the step goes in the low 16
			// bits and the group in the high ones, so group 2 with step 3 gives 3 | 2 << 16 =
			// 131075. The shift binds tighter than |, and every pair of the two enums is written.
			Write(player, "PlayerSettings/Tutorial", string.Join("\n",
				from TutorialManager.TutorialGroupIDs g in Enum.GetValues(typeof(TutorialManager.TutorialGroupIDs))
				from TutorialManager.TutorialIDs t in Enum.GetValues(typeof(TutorialManager.TutorialIDs))
				select ((int)t | (int)g << 16).ToString()));
			// The inventory holds only this line. An entry in files with the same path replaces
			// it, since Write rewrites the whole file.
			Write(player, "PlayerSettings/Inventory", "HardCurrency=" + hardCurrency + "\n");
			// files alternates path and text, so its count must be even; an odd count makes
			// files[i + 1] throw on the last path. Entries are written after the defaults, so a
			// later one with the same path wins.
			for (int i = 0; i < files.Length; i += 2)
				Write(player, files[i], files[i + 1]);
			return player;
		}

		private static void Write(PlayerRunner player, string path, string text)
		{
			string file = Path.Combine(player.SaveFolder, path);
			// A new runner's save folder lacks subfolders such as Unlocked, so they are created
			// first. WriteAllText then replaces any file already there.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}

		/// <summary>The screens printed by the last run; screen i ends with the contexts line that starts element i + 1.</summary>
		private static string[] Screens(PlayerRunner player, params string[] script)
		{
			// The runner keeps its save folder across runs, so a second call on the same runner
			// starts from what the first run saved.
			return player.Run(ToCharacterSelect.Concat(script).ToArray()).Screens();
		}

		private static int HardCurrency(PlayerRunner player)
		{
			// First throws if the inventory has no HardCurrency line. int.Parse accepts a trailing
			// carriage return, since it allows white space at the end.
			string line = player.SavedFile("PlayerSettings/Inventory").Split('\n').First(l => l.StartsWith("HardCurrency="));
			return int.Parse(line.Substring("HardCurrency=".Length));
		}

		/// <summary>The character select menu's part of a screen: the lines under the menu's line.</summary>
		private static string Select(string screen)
		{
			// The menu's own line sits two spaces in, so the leading newline and indent match only
			// that depth.
			int start = screen.IndexOf("\n  CharacterSelectMenu\n");
			// An absent menu gives an empty string, so a Contains on it fails and a DoesNotContain
			// passes.
			if (start < 0) return "";
			string[] lines = screen.Substring(start + 1).Split('\n');
			// Skips the menu's own line and keeps lines indented four or more spaces, stopping at
			// the first shallower one. For the lines "  CharacterSelectMenu", "    BtnContinue", "
			// Other", the result is just "    BtnContinue".
			return string.Join("\n", lines.Skip(1).TakeWhile(l => l.StartsWith("    ")));
		}

		[Fact]
		public void CarouselSelectsCharactersAndCostumesAndTheChoiceIsKeptAfterARestart()
		{
			// The player has no hard currency and owns two characters, one id per line, so the
			// third character is shown for sale.
			var player = Save(0, "Unlocked/Characters", "character.SurferPirateBoy\ncharacter.Shawn");
			// Screens are taken at the start, after Next, after the grid's 08 button, after
			// Previous with costume 2, and after Continue. The k-th screen's tree is in s[k - 1],
			// and its contexts line starts s[k].
			string[] s = Screens(player, "screen", "click " + Menu + "BtnNext", "frames 30", "screen",
				"click " + Menu + "CharacterScrollView/CharacterGrid/08_CharacterButton(Clone)", "frames 30", "screen",
				"click " + Menu + "BtnPrevious", "frames 30",
				"click " + Menu + "CostumeButton2", "frames 5", "screen", "click " + Menu + "CostumeButton1", "frames 5",
				"click " + Menu + "BtnContinue", "frames 30", "screen");
			Assert.Contains("LblFirstName \"SURFERPIRATEBOY\"", s[0]);
			Assert.Contains("BtnContinue", Select(s[0]));
			Assert.Contains("LblFirstName \"SHAWN\"", s[1]);
			Assert.Contains("BtnContinue", Select(s[1]));
			Assert.Contains("LblFirstName \"CHARACTER3\"", s[2]);
			// Character3 is not owned, so Continue is hidden and a buy button with the price takes
			// its place.
			Assert.DoesNotContain("BtnContinue", Select(s[2]));
			Assert.Contains("BtnBuyCharacter <>\n      Label \"50\"", s[2]);
			Assert.Contains("LblFirstName \"SHAWN\"", s[3]);
			Assert.Contains("Shawn_Costume2(Clone)", s[3]);
			// Costume 2 is only previewed, not owned, so Continue stays hidden until costume 1 is
			// picked again.
			Assert.DoesNotContain("BtnContinue", Select(s[3]));
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[5]);
			Assert.Contains("CharacterSprite <costume.Shawn.1>", s[4]);
			Assert.Contains("SelectedAvatar=Shawn\nSelectedCostume=1", player.SavedFile("PlayerSettings/UserPreferences"));

			// A second run restarts the game on the saved files, so the carousel opens on Shawn in
			// costume 1.
			s = Screens(player, "screen");
			Assert.Contains("LblFirstName \"SHAWN\"", s[0]);
			Assert.Contains("Shawn_Costume1(Clone)", s[0]);
		}

		[Fact]
		public void BuyingACharacterUnlocksItAndTooLittleMoneyLeadsToTheHardCurrencyStore()
		{
			// Shawn's price, as the log line below shows, is exactly these 5, so the first buy
			// succeeds and leaves no popup.
			var player = Save(5);
			string[] s = Screens(player, "click " + Menu + "BtnNext", "frames 30", "click " + Menu + "BtnBuyCharacter", "frames 5", "screen",
				"click " + Menu + "BtnNext", "frames 30", "click " + Menu + "BtnBuyCharacter", "frames 5", "screen",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 30", "screen");
			Assert.StartsWith(" Main=CharacterSelectMenu Store=- CourseOfDay=- Popup=-", s[1]);
			Assert.Contains("LblFirstName \"SHAWN\"", s[0]);
			Assert.Contains("BtnContinue", Select(s[0]));
			Assert.DoesNotContain("BtnBuyCharacter", s[0]);
			Assert.Contains("character.Shawn", player.SavedFile("Unlocked/Characters"));
			Assert.Contains("hard currency -5 (character.Shawn", player.Log);
			// Owning a second character also pays an achievement's reward: the popup shows what is missing then.
			int left = HardCurrency(player);
			Assert.InRange(left, 0, 49);
			Assert.StartsWith(" Main=CharacterSelectMenu Store=- CourseOfDay=- Popup=NotEnoughMoney", s[2]);
			Assert.Contains("DescriptionLabel \"UI_NotEnoughMoney_Text " + (50 - left) + " Global_HardCurrency\"", s[1]);
			// Yes on the popup opens the store's hard-currency page over character select.
			Assert.StartsWith(" Main=CharacterSelectMenu Store=Store_BuyHardCurrency CourseOfDay=- Popup=-", s[3]);
			Assert.DoesNotContain("character.Character3", player.SavedFile("Unlocked/Characters"));

			// In the store's characters tab a character is bought after a confirmation.
			Write(player, "PlayerSettings/Inventory", "HardCurrency=50\n");
			// The inventory is overwritten with exactly Character3's price before a new run from
			// the main menu. Grid item 4 is that character, as the unlock below shows.
			s = player.Run("frames 150", "click MenuManager/MainMenu/BtnStore", "frames 30", "click MenuManager/Store/BtnCharacters", "frames 30",
				"click MenuManager/Store/StoreItemUIGridCharacters/4_StoreItemCharacter(Clone)/BtnHardCurrency", "frames 5", "screen",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 10", "screen").Output.Split("contexts:");
			// The tap only opens a confirmation; the buy happens on Yes, after which no popup is
			// left.
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=ConfirmPurchase", s[1]);
			Assert.Contains("DescriptionLabel \"UI_ConfirmPurchase_Description 50 Global_HardCurrency\"", s[0]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=-", s[2]);
			Assert.Contains("character.Character3", player.SavedFile("Unlocked/Characters"));
		}

		[Fact]
		public void AfterTheFirstCourseTheCharacterSelectTutorialBuysTheSecondCharacterAndLeadsOnWithIt()
		{
			const string popup = "click MenuManager/TutorialPopup/BtnYes";
			// Starts a new player: the popup's free boost, the course ended at once through the
			// game manager, and two tally Continues. The map and character-select tutorials then
			// lead through Next and buying Shawn for 5.
			var player = new PlayerRunner().Run("frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60",
				"press UIGameplay/TutorialConsumablePopup OnBoost1Pressed", "frames 200", "press Bootstrap/GameManager OnEndCourse",
				"frames 300", "press UIGameplay/TallyScreen OnContinuePressed", "frames 30", "press UIGameplay/TallyScreen OnContinuePressed",
				"frames 200", popup, "frames 60", "click MenuManager/EpisodeSelectMenu/BtnCharacter", "frames 90", popup, "frames 90",
				"click " + Menu + "BtnNext", "frames 60", "click " + Menu + "BtnBuyCharacter", "frames 30", popup, "frames 60", "screen",
				"click " + Menu + "BtnContinue", "frames 60", "screen");
			string[] s = player.Output.Split("contexts:");
			// After the buy, the banner shows the tutorial's third title while Continue is
			// offered.
			Assert.Contains("TitleTop \"Tutorial_CS1_Banner_Title03\"", s[0]);
			Assert.Contains("BtnContinue", Select(s[0]));
			Assert.Contains("hard currency -5 (character.Shawn", player.Log);
			Assert.StartsWith(" Main=EpisodeSelectMenu", s[2]);
			Assert.Contains("SelectedAvatar=Shawn\n", player.SavedFile("PlayerSettings/UserPreferences"));
		}

		[Fact]
		public void BuyingACostumeUnlocksAndSelectsItButALockedCharactersCostumeHasNoPrice()
		{
			// The player has exactly costume 2's price.
			var player = Save(30);
			// The third screen is taken on Shawn, whom this save does not own.
			string[] s = Screens(player, "screen", "click " + Menu + "CostumeButton2/BtnBuy", "frames 5",
				"click MenuManager/MainMenuPopUp/BtnYes", "frames 10", "screen", "click " + Menu + "BtnNext", "frames 30", "screen");
			Assert.Contains("CostumeButton2\n      BtnBuy <>\n        Label \"30\"", s[0]);
			Assert.Contains("SurferPirateBoy_Costume2(Clone)", s[1]);
			Assert.Contains("BtnContinue", Select(s[1]));
			// The bought costume is owned, so its button no longer shows a price.
			Assert.DoesNotContain("BtnBuy <>", s[1]);
			Assert.Contains("costume.SurferPirateBoy.2", player.SavedFile("Unlocked/Costumes"));
			Assert.Contains("hard currency -30 (costume.SurferPirateBoy.2", player.Log);
			Assert.Contains("LblFirstName \"SHAWN\"", s[2]);
			// Shawn is locked here, so his costumes show no buy button either.
			Assert.DoesNotContain("BtnBuy <>", s[2]);

			// In the store, the locked character's costume (after the character itself) takes no tap.
			const string grid = "MenuManager/Store/StoreItemUIGridCharacters/";
			// Store item 3 is a costume of the locked character. Tapping its priced button opens
			// no popup, as the third screen's contexts line shows.
			s = player.Run("frames 150", "click MenuManager/MainMenu/BtnStore", "frames 30", "click MenuManager/Store/BtnCharacters",
				"frames 30", "screen", "click " + grid + "3_StoreItemCharacterCostume(Clone)/BtnHardCurrency", "frames 10", "screen").Output.Split("contexts:");
			Assert.Contains("3_StoreItemCharacterCostume(Clone)\n        BtnHardCurrency <>\n          Label \"30\"", s[0]);
			Assert.Contains("CharacterNotUnlockedGO", s[0]);
			Assert.StartsWith(" Main=MainMenu Store=Store CourseOfDay=- Popup=-", s[2]);
		}

		[Fact]
		public void UpgradePacksRaiseTheLevelAndPacksPassingTwentyAreDisabled()
		{
			// Packs 1 and 3 together take 90 (200 - 90 = 110 left) and raise the level from 1 to
			// 12.
			var player = Save(200);
			const string upgrade = "MenuManager/CharacterUpgradeMenu/CharacterUpgrade";
			// Each tap is followed by a confirmation; the third tap, on pack 3, is blocked, and
			// the menu is then closed.
			string[] s = Screens(player, "screen", "click " + Menu + "CharacterUpgradeButton", "frames 10",
				"click " + upgrade + "1/BtnHardCurrency", "frames 5", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5",
				"click " + upgrade + "3/BtnHardCurrency", "frames 5", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5", "screen",
				"click " + upgrade + "3/BtnHardCurrency", "frames 5", "click MenuManager/CharacterUpgradeMenu/BtnClose", "frames 10", "screen");
			Assert.Contains("LblLevel \"1\"", s[0]);
			Assert.Contains("SkillStamina\n      Sprite <> (off)\n", s[0]);
			Assert.StartsWith(" Main=CharacterSelectMenu Store=CharacterUpgradeMenu CourseOfDay=- Popup=-", s[2]);
			Assert.Contains("Label \"80\"\n      DisabledComponent", s[1]);
			// The runner prints a blocked line for a tap on a disabled control.
			Assert.Contains("blocked: " + upgrade + "3/BtnHardCurrency", s[2]);
			Assert.StartsWith(" Main=CharacterSelectMenu Store=- ", s[3]);
			// The skills follow the level: at 12 the scheme has raised every skill.
			Assert.Contains("LblLevel \"12\"", s[2]);
			// At level 1 the stamina sprite was marked off; at 12 it is not.
			Assert.Contains("SkillStamina\n      Sprite <>\n", s[2]);
			Assert.StartsWith("12\n", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			Assert.Contains("HardCurrency=110\n", player.SavedFile("PlayerSettings/Inventory"));

			// At level 20 the level shows the max text and its upgrade button takes no tap.
			Write(player, "PlayerSettings/SurferPirateBoy", "20\nEnergy:15\n");
			s = Screens(player, "click " + Menu + "CharacterUpgradeButton", "frames 10", "screen");
			Assert.Contains("blocked: " + Menu + "CharacterUpgradeButton", s[0]);
			Assert.Contains("LblLevel \"UI_CHARACTERSELECTMENU_MAXLEVEL_TEXT\"", s[0]);
			Assert.DoesNotContain("CharacterUpgradePlusIcon", s[0]);
			Assert.StartsWith(" Main=CharacterSelectMenu Store=- ", s[1]);
		}

		[Fact]
		public void EnergyRefillsByTimeIsSpentByACourseComesBackByStarsAndRefillIsFreeOnceThenPaid()
		{
			// Nine minutes ago, written with the invariant culture as the string stored under the
			// character's energy time stamp in PlayerPrefs.json.
			string stamp = DateTime.Now.AddMinutes(-9).ToString(CultureInfo.InvariantCulture);
			var player = Save(20, "PlayerSettings/SurferPirateBoy", "1\nEnergy:4\n",
				"PlayerPrefs.json", "{\"SurferPirateBoyEnergyTimeStamp\": {\"Type\": \"string\", \"Value\": \"" + stamp + "\"}}");
			const string map = "MenuManager/EpisodeSelectMenu/";
			// On a save with progress, Play opens the map; Course2 is picked and Continue starts
			// it.
			string[] play = { "frames 150", "click MenuManager/MainMenu/BtnPlay", "frames 60", "screen",
				"click " + map + "BottomSeason/Episode1/Course2", "press MenuManager/EpisodeSelectMenu OnContinuePressed", "frames 30", "screen" };
			string[] s = player.Run(play.Concat(new[] { "frames 400", "press Bootstrap/GameManager OnEndCourse", "frames 400",
				"press UIGameplay/TallyScreen OnContinuePressed", "frames 30", "press UIGameplay/TallyScreen OnContinuePressed", "frames 100" })
				.ToArray()).Output.Split("contexts:");
			// 4 energy and one refill step make one course's 5, which the course spends; its three stars give 3 back.
			Assert.Contains("AvatarEnergy\n      EnergyGreen\n", s[0]);
			Assert.Contains("NbCourses \"1\"", s[0]);
			Assert.StartsWith(" Main=Gameplay", s[2]);
			Assert.StartsWith("C|S1E1C1|3|30000\nC|S1E1C2|3|", player.SavedFile("PlayerSettings/Progress"));
			// 5 - 5 + 3 = 3 after the course and its three stars.
			Assert.Contains("Energy:3", player.SavedFile("PlayerSettings/SurferPirateBoy"));

			// With 3 energy, Continue opens the not-enough-energy popup, whose Yes leads to
			// character select. Back on the map the first refill is free; the second asks for a
			// confirmation and is paid.
			s = player.Run(play.Concat(new[] { "click MenuManager/TutorialPopup/BtnYes", "frames 30", "screen",
				"click " + Menu + "BtnContinue", "frames 30", "click " + map + "AvatarEnergy/BtnRefill", "frames 90", "screen",
				"click " + map + "AvatarEnergy/BtnRefill", "frames 5", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5", "screen" }).ToArray())
				.Output.Split("contexts:");
			Assert.Contains("AvatarEnergy\n      EnergyYellow\n", s[0]);
			// The 4 minutes past the first step count: the two points to the next course come in under 6 minutes, not 10.
			Assert.Matches("RemainingTime \"[0-5]:\\d\\d\"", s[0]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=NotEnoughEnergyPopup", s[2]);
			Assert.StartsWith(" Main=CharacterSelectMenu Store=- CourseOfDay=- Popup=-", s[3]);
			// This is the fourth screen, after the free refill: 15 energy is three courses' worth.
			Assert.Contains("NbCourses \"3\"", s[3]);
			Assert.StartsWith(" Main=EpisodeSelectMenu Store=- CourseOfDay=- Popup=-", s[5]);
			Assert.Contains("Energy:15", player.SavedFile("PlayerSettings/SurferPirateBoy"));
			// The first refill is free, the second is paid.
			Assert.Single(Regex.Matches(player.Log, @"hard currency -10 \([^)]*RefillEnergy"));
			Assert.DoesNotContain("[Exception]", player.Log);
		}
	}
}
