using System;
using System.IO;
using System.Linq;
using BradaNo.Tools.Input;
using RRInput;
using UnityEngine;
using Xunit;

/// <summary>The main menu's shell from the start: options, key rebinding, dialogs, a gamepad, the language, quitting.</summary>
public class ShellTests
{
	/// <summary>Main menu → Options (the seventh entry) → the entry of the options given by its place.</summary>
	static void OpenOptions(int entry)
	{
		Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
		for (int i = 0; i < entry; i++) Fresh.Type("DownArrow");
		Fresh.Type("Space", "wait 60");
	}

	static void Down(int times)
	{
		for (int i = 0; i < times; i++) Fresh.Type("DownArrow");
	}

	static string ProfileSettings()
	{
		return File.ReadAllText(Directory.GetFiles(Fresh.Documents, "0.settings", SearchOption.AllDirectories).Single());
	}

	static string GameSettings()
	{
		return File.ReadAllText(Directory.GetFiles(Fresh.Documents, "GameSettings.xml", SearchOption.AllDirectories).Single());
	}

	[Fact]
	public void VideoOptionsLeftUnappliedAreRevertedByNoAndSavedByYes()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			OpenOptions(0);
			Down(11);
			Assert.Equal("menu: videoOptionsMenu, selected: fieldOfViewSlider", Start.Program.Status());
			Fresh.Type("RightArrow", "Escape", "wait 60");
			Assert.Equal("menu: videoOptionsMenu, selected: negativeButton", Start.Program.Status());

			Fresh.Type("Escape", "wait 60");
			Assert.Contains("<fieldOfView>60</fieldOfView>", GameSettings());
			Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);

			Fresh.Type("Space", "wait 60");
			Down(11);
			Fresh.Type("RightArrow", "Escape", "wait 60", "UpArrow");
			Assert.Equal("menu: videoOptionsMenu, selected: affirmativeButton", Start.Program.Status());
			Fresh.Type("Space", "wait 60");
			Assert.Contains("<fieldOfView>61</fieldOfView>", GameSettings());
		});
	}

	[Fact]
	public void InputOptionsAreSavedInTheProfileSettings()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			OpenOptions(2);
			Assert.Equal("menu: inputOptionsMenu, selected: mouseXSensitivitySlider", Start.Program.Status());
			float before = SavedDataManager.CurrentProfileSettings.mouseXSensitivity;

			Fresh.Type("RightArrow", "Escape", "wait 60");

			Assert.True(SavedDataManager.CurrentProfileSettings.mouseXSensitivity > before);
			Assert.Contains("<mouseXSensitivity>" + SavedDataManager.CurrentProfileSettings.mouseXSensitivity.ToString(System.Globalization.CultureInfo.InvariantCulture), ProfileSettings());
		});
	}

	[Fact]
	public void ALowerRowRebindsToAKeyThatLeavesItsFormerActionAndDrivesTheNewOne()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			OpenOptions(2);
			Down(9);
			Fresh.Type("Space", "wait 60");
			Assert.Same(GUIManager.RebindingMenu, GUIMenu.CurrentMenu);
			Down(3);
			Assert.Equal("menu: rebindingMenu, selected: 03 - Input_Gameplay/Reverse", Start.Program.Status());

			Fresh.Type("Space", "Q", "wait 2", "Escape", "wait 60");

			Assert.Same(GUIManager.InputOptionsMenu, GUIMenu.CurrentMenu);
			InputBinding[] saved = SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard;
			Assert.Equal("Q", saved.Single(b => b.action == GameplayInputActions.ReverseKey).input);
			Assert.DoesNotContain(saved, b => b.action == GameplayInputActions.GrabKey && b.input == "Q");
			Assert.Contains("<Binding action=\"Reverse\" input=\"Q\" />", ProfileSettings());

			// Back in the main menu, a new campaign: the player's own keyboard input reverses on Q and grabs no more.
			Fresh.Type("Escape", "wait 60", "Escape", "wait 60");
			for (int i = 0; i < 12 && Start.Program.Status() != "menu: mainMenu, selected: campaignButton"; i++) Fresh.Type("UpArrow");
			Fresh.Type("Space", "wait 60", "Space", "wait 300", "Space", "Space", "Space");
			Assert.True(Fresh.PlayOnUntil(() => RRMission.IsMissionActuated, 3600));
			Player.RunFrames(30);
			RRActorController player = RRGameMode.Current.Players.Single().actor.ActorController;
			Input.SetKey(KeyCode.Q, true);
			Player.RunFrames(60); // held for a second, the axis is full
			Assert.Equal(1f, player.Reverse.Value);
			Assert.False(player.Grab.IsDown);
		});
	}

	[Fact]
	public void RestoringTheDefaultKeysAsksFirstAndCanBeDeclined()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			OpenOptions(2);
			Down(9);
			Fresh.Type("Space", "wait 60", "DownArrow", "DownArrow", "DownArrow", "Space", "Q", "wait 2");
			Func<string> reverseKey = () => SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard.Single(b => b.action == GameplayInputActions.ReverseKey).input;
			Assert.Equal("Q", reverseKey());

			Fresh.Type("Return", "wait 60");
			Assert.Equal("menu: rebindingMenu, selected: negativeButton", Start.Program.Status());
			Fresh.Type("Space", "wait 60");
			Assert.Equal("Q", reverseKey());

			Fresh.Type("Return", "wait 60", "UpArrow", "Space", "wait 60");
			Assert.Equal("S", reverseKey());
		});
	}

	[Fact]
	public void APluggedInPadDrivesTheMenus()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Fresh.Type("Joystick1Button0", "wait 60");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);

			Fresh.Type("pad", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Joystick1Button0", "wait 60");
			Assert.Same(GUIManager.MainOptionsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Joystick1Button1", "wait 60");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
		});
	}

	[Fact]
	public void TheLockedCampaignPlusShowsItsTooltip()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Fresh.Type("DownArrow", "wait 30");
			Assert.Equal("menu: mainMenu, selected: campaignPlusButton", Start.Program.Status());
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<GUITooltip>(), t => t.GetComponentInChildren<UILabel>().text == "campaignPlusLockedTooltipText");
		});
	}

	[Fact]
	public void TheLanguageIsReadFromTheProfileSettings()
	{
		string home = Fresh.NewHome();
		string dataFile = Path.Combine(AppContext.BaseDirectory, I2.Loc.LocalizationManager.DataFileName);
		File.WriteAllText(dataFile, "Term\tEnglish [en]\tSpanish [es]\nGUI_Button/Yes\tYes\tSí\n");
		try
		{
			Fresh.Run(() =>
			{
				Fresh.BootToMainMenu();
				OpenOptions(2);
				Fresh.Type("Escape", "wait 60"); // leaving the input options saves the profile settings
			}, home);
			string settingsFile = Directory.GetFiles(Path.Combine(home), "0.settings", SearchOption.AllDirectories).Single();
			Assert.Contains("<language>English</language>", File.ReadAllText(settingsFile));
			File.WriteAllText(settingsFile, File.ReadAllText(settingsFile).Replace("<language>English</language>", "<language>Spanish</language>"));

			Fresh.Run(() =>
			{
				Fresh.BootToMainMenu();
				Assert.Equal("Spanish", I2.Loc.LocalizationManager.CurrentLanguage);
				Assert.Equal("Sí", I2.Loc.ScriptLocalization.GUI_Button.Yes);
			}, home);
		}
		finally
		{
			File.Delete(dataFile);
			Directory.Delete(home, true);
		}
	}

	[Fact]
	public void ExitQuitsTheGameAsTheEngineDoes()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			for (int i = 0; i < 12 && Start.Program.Status() != "menu: mainMenu, selected: exitButton"; i++) Fresh.Type("DownArrow");
			Fresh.Type("Space", "wait 60");
			Assert.True(Player.QuitRequested);
			Assert.True(RROverseer.IsApplicationQuitting);
		});
	}
}
