using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartPassesTheSplashScreensToTheMainMenu()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
			Assert.Equal("menu: mainMenu, selected: campaignButton", Start.Program.Status());
		});
	}

	[Fact]
	public void AVolumeChangedInTheSoundOptionsIsSavedAndReadAtTheNextStart()
	{
		string home = Fresh.NewHome();
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			// Options is the seventh button of the main menu; Sound the second of the options.
			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
			Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("DownArrow", "Space", "wait 60");
			Assert.Equal("menu: soundOptionsMenu, selected: masterVolumeSlider", Start.Program.Status());
			Fresh.Type("DownArrow", "LeftArrow", "LeftArrow");

			Fresh.Type("Escape", "wait 120");

			string settings = File.ReadAllText(Directory.GetFiles(Fresh.Documents, "GameSettings.xml", SearchOption.AllDirectories)[0]);
			Assert.Contains("<musicVolume>0.98</musicVolume>", settings);
			Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Escape", "wait 60");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
		}, home);
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Assert.Equal(0.98f, SavedDataManager.Settings.musicVolume, 3);
		}, home);
		Directory.Delete(home, true);
	}
}
