using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level from the start: a campaign mission played, won and failed, and the pause menu.</summary>
public class LevelTests
{
	static string Save()
	{
		return File.ReadAllText(Directory.GetFiles(Fresh.Documents, "0_0.save", SearchOption.AllDirectories).Single());
	}

	[Fact]
	public void ANewCampaignStartsItsFirstMissionInTheFirstLevel()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();

			Assert.Equal(RRScene.ImminentDeath, RRSceneExtensions.GetCurrent());
			Assert.Equal(0, RRGameMode.Current.CurrentLevelIndex);
			Assert.Contains(RRGameMode.Current.CurrentMission, RRSceneManager.Instance.GetAllAvailableMissions(RRMission.Group.A));
			Assert.True(RROverseer.IsGameplayModeActive);
			Assert.False(RROverseer.IsGamePaused);
			Assert.Equal(1f, Time.timeScale);
			RRPlayer player = RRGameMode.Current.Players.Single();
			Assert.True(player.rrHUD.HudCanvas.enabled);
			Assert.Equal("defaultPlayerWeapon", player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.WeaponName);
		});
	}

	[Fact]
	public void AMissionWonByTheDebugKeyPaysItsRewardSavesAndGoesOnToTheNextLevel()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			RRMission mission = RRGameMode.Current.CurrentMission;
			RRPlayer player = RRGameMode.Current.Players.Single();

			Fresh.Type("N");

			Assert.False(RRMission.IsMissionActuated);
			Assert.Equal(mission.MoneyReward, player.stats.currentMoney);
			Assert.True(Fresh.RunFramesUntil(() => RRGameMode.Current.CurrentLevelIndex == 1, 1200));
			Assert.Contains("<levelIndex>1</levelIndex>", Save());
			Assert.Contains("<int>" + mission.ID + "</int>", Save());
			Assert.True(Fresh.RunFramesUntil(() => RRScene.DevilsCave.IsCurrent(), 1200));
		});
	}

	[Fact]
	public void AMissionFailedByTheDebugKeyCostsHealthAndIsPlayedAgain()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayCampaignMission(null, 3); // the assassin's level
			RRPlayer player = RRGameMode.Current.Players.Single();
			float maxHealth = player.stats.currentMaxHealth;

			Fresh.Type("Comma");

			Assert.False(RRMission.IsMissionActuated);
			Assert.True(Fresh.RunFramesUntil(() => RRMission.IsMissionActuated, 3600));
			Assert.Equal(3, RRGameMode.Current.CurrentLevelIndex);
			Assert.True(player.stats.currentMaxHealth < maxHealth);
			Assert.Contains("<playerMaxHealth>" + player.stats.currentMaxHealth + "</playerMaxHealth>", Save());
		});
	}

	[Fact]
	public void WithoutADevelopmentBuildTheDebugKeysDoNothing()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(null, development: false);

			Fresh.Type("N", "Comma", "wait 10");

			Assert.True(RRMission.IsMissionActuated);
		});
	}

	[Fact]
	public void ThePauseMenuPausesResumesAndQuitsToTheMainMenuOnlyWhenConfirmed()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();

			Fresh.Type("Escape", "wait 60");
			Assert.Same(GUIManager.PauseMenu, GUIMenu.CurrentMenu);
			Assert.True(RROverseer.IsGamePaused);
			Assert.Equal(0f, Time.timeScale);
			Fresh.Type("Escape", "wait 60");
			Assert.False(RROverseer.IsGamePaused);
			Assert.Equal(1f, Time.timeScale);

			Fresh.Type("Escape", "wait 60", "DownArrow", "Space", "wait 60");
			Assert.Same(GUIManager.VideoOptionsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Escape", "wait 60");
			Assert.Same(GUIManager.PauseMenu, GUIMenu.CurrentMenu);

			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 30");
			Assert.Equal("menu: pauseMenu, selected: negativeButton", Start.Program.Status());
			Fresh.Type("Space", "wait 60");
			Assert.Same(GUIManager.PauseMenu, GUIMenu.CurrentMenu);
			Assert.True(RRMission.IsMissionActuated);

			Fresh.Type("Space", "wait 30", "UpArrow", "Space", "wait 300");
			Assert.False(RRMission.IsMissionActuated);
			for (int i = 0; i < 5 && GUIMenu.CurrentMenu != GUIManager.MainMenu; i++) Fresh.Type("Space", "Return", "wait 300"); // Return leaves the upgrades
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
		});
	}

	[Fact]
	public void AfterTheRiderDiesAndThePlayerQuitsFromThePauseMenuTheReportsGoOnToTheMainMenu()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			MissionTests.Hurt(MissionTests.ThePlayer, 1000f); // the rider dies: the game is over

			// Quit is the pause menu's fifth button, Up selects Yes; Space passes the unlock report to the results.
			Fresh.Type("Escape", "wait 60", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 30", "UpArrow", "Space", "wait 60", "Space", "wait 60");
			Assert.Same(GUIManager.PlaythroughResultsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("wait 600"); // ten seconds reading them: they stay
			Assert.Same(GUIManager.PlaythroughResultsMenu, GUIMenu.CurrentMenu);
			for (int i = 0; i < 5 && GUIMenu.CurrentMenu != GUIManager.MainMenu; i++) Fresh.Type("Space", "Return", "wait 60");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
		});
	}
}
