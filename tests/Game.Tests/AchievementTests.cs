using BradaNo.Tools;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Achievements: completed from the stats the game counts, handed to Steam; the expansion's popup, by the campaign's progress.</summary>
public class AchievementTests
{
	[Fact]
	public void TheFiftiethBatKillCompletesItsAchievementAndSetsItInSteam()
	{
		Fresh.Run(() =>
		{
			SteamAPI.signedInInTests = true;
			SteamUserStats.statsStored["NumBatKills"] = 49; // the player's bat kills so far, kept in Steam
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			RRAchievement batKills = Manager<RRAchievementManager>.Instance.GetAchievementById(RRAchievement.AchievementIDs.ACH_50_BAT_KILLS);
			Assert.False(batKills.IsAchieved);

			MissionTests.Hit(MissionTests.Riders(RRGameMode.Current.CurrentMission, RRParticipant.Allegiance.EnemyTeam)[0], MissionTests.ThePlayer, 1000f); // with his first weapon, a bat
			Player.RunFrames(1);

			Assert.True(batKills.IsAchieved);
			Assert.Contains("ACH_50_BAT_KILLS", SteamUserStats.achievementsSet);
			Assert.Equal(50, SteamUserStats.statsStored["NumBatKills"]);
		});
	}

	[Fact]
	public void BackInTheMainMenuFromACampaignPastLevelFiveTheExpansionPopupShows()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayCampaignMission(typeof(SurvivalMission), 6);
			Assert.False(DLCandEmailGUI.Instance.dlcExpansionGameobject.activeSelf); // the main menu at the start didn't show it

			Fresh.Type("Escape", "wait 60", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Space", "wait 30", "UpArrow", "Space", "wait 300"); // quit, confirmed
			for (int i = 0; i < 5 && GUIMenu.CurrentMenu != GUIManager.MainMenu; i++) Fresh.Type("Space", "Return", "wait 300");
			Assert.Same(GUIManager.MainMenu, GUIMenu.CurrentMenu);
			Assert.True(DLCandEmailGUI.Instance.dlcExpansionGameobject.activeSelf);
		});
	}
}
