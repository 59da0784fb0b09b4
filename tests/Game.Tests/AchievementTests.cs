using BradaNo.Tools;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Achievements: completed from the stats the game counts, handed to Steam.</summary>
public class AchievementTests
{
	[Fact]
	public void TheFiftiethBatKillCompletesItsAchievementAndSetsItInSteam()
	{
		Fresh.Run(() =>
		{
			SteamAPI.signedInInTests = true;
			Fresh.BootToMainMenu();
			RRAchievement batKills = Manager<RRAchievementManager>.Instance.GetAchievementById(RRAchievement.AchievementIDs.ACH_50_BAT_KILLS);
			for (int kill = 1; kill <= 50; kill++)
			{
				Assert.False(batKills.IsAchieved);
				Manager<RRStats>.Instance.AddMeleeWeaponKill(WeaponBase.WeaponType.Bat); // as a kill with a bat counts it
				Player.RunFrames(1);
			}
			Assert.True(batKills.IsAchieved);
			Assert.Equal(new[] { "ACH_50_BAT_KILLS" }, SteamUserStats.achievementsSet);
			Assert.Equal(50, SteamUserStats.statsStored["NumBatKills"]);
		});
	}
}
