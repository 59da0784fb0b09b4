using System.Linq;
using ID = RRAchievement.AchievementIDs;
using Stat = RRStats.Stats;

namespace Start
{
	/// <summary>
	/// The achievement store's data in its plainest working form: each achievement with the stat it watches and the
	/// threshold that completes it, as the achievement's name and the stat's name give them (the achievements are listed
	/// in the order of the stats they watch). Achievements whose stat or threshold the game names nowhere are left out:
	/// ACH_ROAD_NINJA ("reach level 50", a level no stat counts) and the wins as a named rider (Dutch, Moto, Algren,
	/// Spartan, Traven, Shelby, Felicia, Dunn, Price, Gordon), whose rider profile no code names.
	/// </summary>
	static class Achievements
	{
		static readonly (ID id, Stat stat, int threshold)[] Data =
		{
			(ID.ACH_FINISH_GAME_1, Stat.TotalGamesPlayed, 1),
			(ID.ACH_FINISH_GAME_5, Stat.TotalGamesPlayed, 5),
			(ID.ACH_FINISH_GAME_10, Stat.TotalGamesPlayed, 10),
			(ID.ACH_FINISH_GAME_20, Stat.TotalGamesPlayed, 20),
			(ID.ACH_KILL_1000_ENEMIES, Stat.TotalKillCount, 1000),
			(ID.ACH_OBTAIN_1000000, Stat.CashAmount, 1000000),
			(ID.ACH_DIE_30_TIMES, Stat.DeathCount, 30),
			(ID.ACH_20_WARHAMMER_KILLS, Stat.SledgeKillCount, 20),
			(ID.ACH_BLOWUP_20_ENEMIES, Stat.C4KillCount, 20),
			(ID.ACH_DEFLECT_40_ENEMIES, Stat.DeflectEnemyCount, 40),
			(ID.ACH_100_SHOOTING_KILLS, Stat.ShootingKillCount, 100),
			(ID.ACH_50_BAT_KILLS, Stat.BatKillCount, 50),
			(ID.ACH_RAINBOW_ROAD, Stat.RainbowRoadCount, 1),
			(ID.ACH_RIDGE_RAMPAGE, Stat.RidgeRampage, 1),
			(ID.ACH_THUNDER_SNOW, Stat.ThunderSnow, 1),
			(ID.ACH_ROOFTOP, Stat.RoofTops, 1),
			(ID.ACH_DEVILS_BRIDGE, Stat.DevilBridge, 1),
			(ID.ACH_RAGING_PLATEAUS, Stat.RagingPlateaus, 1),
			(ID.ACH_DEVILS_CAVE, Stat.DevilsCave, 1),
			(ID.ACH_AMERICAS_RUINS, Stat.AmericasRuins, 1),
			(ID.ACH_GOLD_RAGING_PLATEAUS, Stat.RagingPlateausQuickRaceGold, 1),
			(ID.ACH_GOLD_DESERT_DASH, Stat.DesertDashQuickRaceGold, 1),
			(ID.ACH_GOLD_BOOM_TRUCKS, Stat.BoomTrucksQuickRaceGold, 1),
			(ID.ACH_GOLD_WINTER_SUPPORT, Stat.WinterSupportQuickRaceGold, 1),
			(ID.ACH_GOLD_ROOFTOPS_RUN, Stat.RooftopsRunQuickRaceGold, 1),
			(ID.ACH_GOLD_RIDGE_RAMPAGE, Stat.RidgeRampageQuickRaceGold, 1),
			(ID.ACH_GOLD_DEVILSB_DERBY, Stat.DevilsBridgeDerbyQuickRaceGold, 1),
			(ID.ACH_GOLD_ICE_COPS, Stat.IceCopsQuickRaceGold, 1),
			(ID.ACH_GOLD_DANGER_ZONE, Stat.DangerZoneQuickRaceGold, 1),
			(ID.ACH_GOLD_AMERICAS_RUIN, Stat.AmericasRuinsQuickRaceGold, 1),
			(ID.ACH_GOLD_PHANTOM_WHEELS, Stat.PhantomWheelsQuickRaceGold, 1),
			(ID.ACH_GOLD_IMMINENT_DEATH, Stat.ImminentDeathQuickRaceGold, 1),
			(ID.ACH_GOLD_APOCALYPSE_NOW, Stat.ApocalypseNowQuickRaceGold, 1),
			(ID.ACH_GOLD_DESERT_ALLIANCE, Stat.DesertAllianceQuickRaceGold, 1),
			(ID.ACH_GOLD_EXPLOSIVE_HEAT, Stat.ExplosiveHeatQuickRaceGold, 1),
			(ID.ACH_CAMPAIGN_PLUS_1, Stat.TotalCampaignPlusNumWins, 1),
			(ID.ACH_CAMPAIGN_PLUS_5, Stat.TotalCampaignPlusNumWins, 5),
			(ID.ACH_CAMPAIGN_PLUS_10, Stat.TotalCampaignPlusNumWins, 10),
			(ID.ACH_WIN_SHOVELKNIGHT, Stat.BeatCampaignWithShovelKnight, 1),
			(ID.ACH_WIN_NITRO, Stat.BeatCampaignWithInfiniteJumpAndNitro, 1),
			(ID.ACH_WIN_SANTA, Stat.BeatCampaignWithSanta, 1),
			(ID.ACH_WIN_HALLOWEEN, Stat.BeatCampaignWithHalloween, 1),
			(ID.ACH_WIN_CRY_BABY_ONE_ARM, Stat.BeatCampaignWithOneArm, 1),
			(ID.ACH_WIN_NO_DROPS, Stat.BeatCampaignWithNoDrops, 1),
		};

		internal static void SetData(RROverseer overseer)
		{
			var store = (RRAchievementStore)FirstScene.Get(overseer.GetComponentInChildren<RRAchievementManager>(true), "storage");
			FirstScene.Set(store, "achievements", Data.Select(a =>
			{
				var achievement = new RRAchievement();
				FirstScene.Set(achievement, "achievementID", a.id);
				FirstScene.Set(achievement, "statToWatch", a.stat);
				FirstScene.Set(achievement, "statThreshold", a.threshold);
				FirstScene.Set(achievement, "displayName", a.id.ToString()); // Steam gives the display name and description
				FirstScene.Set(achievement, "description", "");
				return achievement;
			}).ToArray());
		}
	}
}
