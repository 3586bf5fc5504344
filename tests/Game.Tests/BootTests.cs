/*
 * The start of the game as the player runs it: first scene, Bootstrap, splash, main menu, and the
 * quit popup that the back key opens on the main menu.
 */
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void StartsFromTheFirstSceneThroughTheSplashToTheMainMenu()
		{
			var player = new PlayerRunner().Run("frames 5", "screen", "frames 25", "screen", "frames 150", "screen");
			string[] screens = player.Output.Split("contexts:");
			// The first screen, before Bootstrap, starts no service: Bootstrap's objects come first on the next one.
			Assert.StartsWith("FirstSceneLoader\nBootstrap\n", screens[0]);
			Assert.Contains("Splash", screens[0]);
			Assert.StartsWith(" Main=SplashScreen", screens[1]);
			Assert.Contains("MenuManager\n  MainMenu\n    BtnPlay", screens[1]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=-", screens[2]);
			// A start that only shows the menu counts as a session.
			Assert.Contains("Analytics: SessionStart purchased_before=False session=1", player.Log);
			Assert.DoesNotContain("[Exception]", player.Log);
			Assert.DoesNotContain("[Error]", player.Log);
			Assert.Contains("Java: com.crittercism.app.Crittercism.initialize", player.Log);
		}

		[Fact]
		public void BackOnTheMainMenuAsksToQuitAndYesQuits()
		{
			var player = new PlayerRunner().Run("frames 150", "back", "click MenuManager/MainMenuPopUp/BtnNo", "frames 5", "screen",
				"back", "screen", "click MenuManager/MainMenuPopUp/BtnYes", "frames 5", "screen");
			string[] screens = player.Output.Split("contexts:");
			Assert.Equal(3, screens.Length);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=- ", screens[1]);
			Assert.Contains("DescriptionLabel \"UI_QuitPopup_Description\"", screens[1]);
			Assert.StartsWith(" Main=MainMenu Store=- CourseOfDay=- Popup=QuitGame", screens[2]);
		}
	}
}
