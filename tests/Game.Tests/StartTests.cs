using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game started the way the start starts it, once for these tests, with its own documents folder.</summary>
public class StartedGame : IDisposable
{
	public readonly string Documents;
	readonly string home;

	public StartedGame()
	{
		home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Start.Program.Boot();
		Documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		Player.RunFrames(600);
	}

	public void Dispose()
	{
		Directory.Delete(home, true);
	}

	public void Type(params string[] lines)
	{
		foreach (string line in lines)
		{
			Start.Program.RunInputLine(line);
		}
	}
}

public class StartTests : IClassFixture<StartedGame>
{
	readonly StartedGame game;

	public StartTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheStartPassesTheSplashScreensToTheMainMenu()
	{
		Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
		Assert.Equal("menu: mainMenu, selected: campaignButton", Start.Program.Status());
	}

	[Fact]
	public void AVolumeChangedInTheSoundOptionsIsSavedWhenGoingBack()
	{
		// Options is the seventh button of the main menu; Sound the second of the options.
		game.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
		Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);
		game.Type("DownArrow", "Space", "wait 60");
		Assert.Equal("menu: soundOptionsMenu, selected: masterVolumeSlider", Start.Program.Status());
		game.Type("DownArrow", "LeftArrow", "LeftArrow");

		game.Type("Escape", "wait 120");

		string settings = File.ReadAllText(Directory.GetFiles(game.Documents, "GameSettings.xml", SearchOption.AllDirectories)[0]);
		Assert.Contains("<musicVolume>0.98</musicVolume>", settings);
		Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);
		game.Type("Escape", "wait 60");
		Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
	}
}
