using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Each game mode's flow from the start, played with the development build's debug keys.</summary>
public class GameModeTests
{
	static string Save()
	{
		return File.ReadAllText(Directory.GetFiles(Fresh.Documents, "0_0.save", SearchOption.AllDirectories).Single());
	}

	static GUIInteractable Button(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<GUIInteractable>().Single(button => button.name == name);
	}

	/// <summary>Plays on until the condition holds: each mission won (N), the briefing passed, the store left, the credits skipped.</summary>
	static void PlayOnUntil(Func<bool> condition)
	{
		Assert.True(Fresh.RunFramesUntil(() =>
		{
			if (condition()) return true;
			if (RRMission.IsMissionActuated && Time.timeScale == 1f) Fresh.Type("N");
			else if (GUIMenu.CurrentMenu == GUIManager.MissionDetailsMenu) Fresh.Type("Space", "wait 30");
			else if (GUIMenu.CurrentMenu == GUIManager.StoreMenu) Fresh.Type("Return", "wait 30");
			else if (GUIMenu.CurrentMenu == GUIManager.CreditsMenu) Fresh.Type("Escape", "wait 60");
			return condition();
		}, 30000));
	}

	/// <summary>From the main menu's selected mode: the garage, the first bike and rider, to the first mission started.</summary>
	static void StartSelectedMode()
	{
		Fresh.Type("Space", "wait 300", "Space", "Space", "Space");
		PlayOnUntil(() => RRMission.IsMissionActuated);
	}

	[Fact]
	public void TheStoreSellsAnEnhancementForItsPriceAndRefusesOneThePlayerCannotAfford()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			PlayOnUntil(() => GUIMenu.CurrentMenu == GUIManager.StoreMenu && RRGameMode.Current.CurrentLevelIndex == 3); // with three missions' cash
			RRPlayer player = RRGameMode.Current.Players.Single();
			int cash = player.stats.currentMoney;
			Fresh.Type("wait 30");

			Fresh.Type("Space");
			EnhancementBase bought = player.actor.currentPlayerEnhancementList.Single();
			Assert.Equal(cash - bought.GetPriceForPlayer(player), player.stats.currentMoney);
			Assert.True(player.stats.currentMoney < bought.GetPriceForPlayer(player));
			Fresh.Type("DownArrow", "Space");
			Assert.Single(player.actor.currentPlayerEnhancementList);
			Assert.Equal(cash - bought.GetPriceForPlayer(player), player.stats.currentMoney);

			Fresh.Type("Return", "wait 60");
			Assert.Same(GUIManager.MissionDetailsMenu, GUIMenu.CurrentMenu);
		});
	}

	[Fact]
	public void AnUpgradeRankBoughtWithXPIsRaisedAndSaved()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			Fresh.Type("K"); // the debug key for XP
			Fresh.Type("Escape", "wait 60", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 30", "UpArrow", "Space", "wait 300");
			Assert.Same(GUIManager.UnlockReportMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Space", "wait 60", "Space", "wait 60");
			Assert.Same(GUIManager.UpgradesMenu, GUIMenu.CurrentMenu);
			int xp = RRGameMode.Current.Players[0].stats.currentXP;

			Fresh.Type("Space", "wait 60"); // the first skill: additional store items
			Assert.Equal(1, SavedDataManager.CurrentProfileSave.hasAdditionalStoreItems);
			Assert.Equal(xp - 5, RRGameMode.Current.Players[0].stats.currentXP);
			Assert.Contains("<hasAdditionalStoreItems>1</hasAdditionalStoreItems>", Save());
		});
	}

	[Fact]
	public void ACampaignPlayedToItsEndReportsItsResultsIsSavedBeatenAndUnlocksCampaignPlus()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			Assert.Contains("<NumberOfWins>0</NumberOfWins>", Save());
			PlayOnUntil(() => GUIMenu.CurrentMenu == GUIManager.UnlockReportMenu);
			Assert.Contains("<NumberOfWins>1</NumberOfWins>", Save());
			Fresh.Type("Space", "wait 60");
			Assert.Same(GUIManager.PlaythroughResultsMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Space", "wait 60", "Return", "wait 60");
			Assert.Same(GUIManager.ToBeContinuedMenu, GUIMenu.CurrentMenu);
			Fresh.Type("Space");

			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.MainMenu, 1200));
			Assert.Contains("<hasBeatenCampaign>true</hasBeatenCampaign>", Save());
			Assert.True(Button("campaignPlusButton").IsPressable);
		});
	}

	[Fact]
	public void ACampaignLeftInTheMiddleIsContinuedFromTheSavedLevel()
	{
		string home = Fresh.NewHome();
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission();
			Fresh.Type("Alpha7", "N"); // the debug keys: a hit of 51, then the mission won
			Assert.True(Fresh.RunFramesUntil(() => Save().Contains("<levelIndex>1</levelIndex>"), 1200));
		}, home);
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Fresh.Type("Space", "wait 60");
			Assert.Equal("menu: none, selected: continueButton", Start.Program.Status());
			StartSelectedMode();
			Assert.Equal(1, RRGameMode.Current.CurrentLevelIndex);
			Assert.True(RRScene.DevilsCave.IsCurrent());
			RRPlayer player = RRGameMode.Current.Players.Single();
			Assert.True(player.stats.currentMoney > 0 && player.health.CurrentHealth < player.stats.currentMaxHealth);
			Assert.Contains("<playerCash>" + player.stats.currentMoney + "</playerCash>", Save());
			Assert.Contains("<playerHealth>" + player.health.CurrentHealth + "</playerHealth>", Save());
		}, home);
		Directory.Delete(home, true);
	}

	[Fact]
	public void InCampaignPlusPlusAFailedMissionStillAdvances()
	{
		Fresh.Run(() =>
		{
			Player.IsDevelopmentBuild = true;
			Fresh.BootToMainMenu();
			SavedDataManager.CurrentProfileSave.hasBeatenCampaignPlus = true; // a profile that has beaten Campaign+
			GUIManager.MainMenu.Show();
			Fresh.Type("DownArrow", "DownArrow");
			StartSelectedMode();
			Fresh.Type("wait 30", "N");
			PlayOnUntil(() => RRMission.IsMissionActuated); // the first level won, the second starts

			Fresh.Type("wait 30", "Comma"); // the second failed: the third starts
			PlayOnUntil(() => RRMission.IsMissionActuated);
			Assert.Equal(2, RRGameMode.Current.CurrentLevelIndex);
		});
	}

	[Fact]
	public void AnEndlessRunWithTheExpansionOwnedSavesItsScoreAsTheRidersHighscore()
	{
		Fresh.Run(() =>
		{
			SteamAPI.signedInInTests = true;
			SteamApps.ownedInTests.Add(1180010); // the expansion DLC
			Player.IsDevelopmentBuild = true;
			Fresh.BootToMainMenu();
			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
			StartSelectedMode();
			Fresh.Type("wait 30", "N");
			PlayOnUntil(() => RRMission.IsMissionActuated);

			Fresh.Type("B", "Alpha7"); // the debug keys: health down to 1, then a hit
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.UnlockReportMenu, 1200));
			Fresh.Type("Space", "wait 60", "Space", "wait 60", "Escape", "wait 60", "Return");
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.BikeSelectionMenu, 1200)); // a new run
			Assert.Equal(new[] { "Rider 1", "10" }, SavedDataManager.CurrentProfileSave.riderHighscoreInEndlessMode.Single());
			Assert.Contains("<string>Rider 1</string>", Save());
		});
	}

	[Fact]
	public void AnEndlessRunEndsAtTheUnlockReportWhenAMissionIsFailed()
	{
		Fresh.Run(() =>
		{
			SteamAPI.signedInInTests = true;
			SteamApps.ownedInTests.Add(1180010); // the expansion DLC
			Player.IsDevelopmentBuild = true;
			Fresh.BootToMainMenu();
			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "Space", "wait 60");
			StartSelectedMode();

			Fresh.Type("wait 30", "Comma"); // the debug key: the first mission failed
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.UnlockReportMenu || GUIMenu.CurrentMenu == GUIManager.StoreMenu, 1200));
			Assert.Same(GUIManager.UnlockReportMenu, GUIMenu.CurrentMenu);
			Assert.Equal(0, RRGameMode.Current.CurrentLevelIndex);
			Assert.Empty(SavedDataManager.CurrentProfileSave.riderHighscoreInEndlessMode); // no level passed: no score saved
		});
	}

	[Fact]
	public void AQuickRaceWonSavesItsResultShowsItsTrophyAndGoesBackToTheMenuUnpaused()
	{
		string home = Fresh.NewHome();
		Fresh.Run(() =>
		{
			Player.IsDevelopmentBuild = true;
			Fresh.BootToMainMenu();
			Fresh.Type("DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 300", "Space", "Space", "Space", "wait 120");
			Assert.Same(GUIManager.QuickRaceLevelSelectMenu, GUIMenu.CurrentMenu);
			Fresh.Type("DownArrow", "DownArrow", "Space"); // the third race
			PlayOnUntil(() => RRMission.IsMissionActuated);
			RRMission race = RRGameMode.Current.CurrentMission;
			Assert.IsType<RaceMission>(race);
			Assert.Equal(RROverseer.Instance.GeneralData.QuickRaceMissions[2].MissionID, race.ID);

			Fresh.Type("wait 30", "N");
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.QuickRaceResultsMenu, 1200));
			Assert.Equal(0, SavedDataManager.CurrentProfileSave.quickRaceResults[race.ID].finishPosition);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<UILabel>(), label => label.name == "resultLabel" && label.text.Contains(I2.Loc.ScriptLocalization.Misc.GoldTrophyName));
			Fresh.Type("Space", "wait 120");
			Assert.Same(GUIManager.QuickRaceLevelSelectMenu, GUIMenu.CurrentMenu);

			Fresh.Type("Escape");
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.MainMenu, 1200));
			Fresh.Type("wait 30");
			Assert.False(RROverseer.IsGamePaused);
			Assert.Equal(1f, Time.timeScale);
		}, home);
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			int third = RROverseer.Instance.GeneralData.QuickRaceMissions[2].MissionID;
			Assert.Equal(0, SavedDataManager.CurrentProfileSave.quickRaceResults.Single(result => result.Key == third).Value.finishPosition);
		}, home);
		Directory.Delete(home, true);
	}

	[Fact]
	public void TheOpeningCutsceneSkippedEndsAndTheCampaignGoesOn()
	{
		Fresh.Run(() =>
		{
			Fresh.BootToMainMenu();
			Fresh.Type("Space", "wait 60", "Space", "wait 300", "Space", "Space", "Space");
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.OpeningCutscene, 600));

			Fresh.Type("wait 90", "Return"); // once the video plays
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu != GUIManager.OpeningCutscene, 60));
			PlayOnUntil(() => RRMission.IsMissionActuated);
		});
	}
}
