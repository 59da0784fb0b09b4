using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static MissionTests;

/// <summary>Health, death and what a kill drops, and the pickups on the road, in the start's level.</summary>
public class HealthTests
{
	[Fact]
	public void DeathsAreAnnouncedToTheMissionAndTheGameModeAndARiderKilledByThePlayersMacheteDropsHealthNitroCashAndAWeapon()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRMission race = RRGameMode.Current.CurrentMission;
			RRActor player = ThePlayer;
			PlayerStats stats = player.AssociatedPlayer.stats;
			var deaths = new List<string>();
			ActorHealthTracker.ActorDied_Event += (dead, killer) => deaths.Add(dead.name + " by " + (killer == null ? "a crash" : killer.name));
			Assert.True(Fresh.RunFramesUntil(() => !StoryMissionDialogueManager.ActiveStoryDialogueManager.IsDialgouePlaying, 600)); // the opening words
			Hurt(player, 50f);
			stats.RemoveAllNitro();
			WeaponSelector weapons = player.UnchangingElements.myWeaponSelectScript;
			weapons.DropAllWeapons();
			weapons.AttemptToAcquireNewWeapon(RROverseer.Instance.GeneralData.AllWeapons.First(w => w.WeaponName == "Machete"));
			Fresh.Type("Alpha1", "wait 60"); // drawn
			Assert.False(weapons.IsWeaponInInventory(RROverseer.Instance.GeneralData.DefaultPlayerWeapon));

			RRParticipant[] rivals = Riders(race, RRParticipant.Allegiance.EnemyTeam);
			Hit(rivals[0], player, 100f);
			Hit(rivals[0], player, 100f);
			Player.RunFrames(60);
			Assert.Equal(new[] { "EnemyTeam 1 by RRActor_P0" }, deaths);
			Assert.Same(player, rivals[0].HealthTracker.ActorWhoKilledUs);
			var killWords = new[] { StorySegment.DialogueSetType.KillActor, StorySegment.DialogueSetType.KillParticipant };
			Assert.Equal(1, RROverseer.Instance.StoryData.GetDialogueSet("Mission dialogue").Segments // the start's one set
				.Where(s => killWords.Contains(s.Type)).Sum(s => s.NumberOfTimesPlayed)); // the mission's words for a kill
			Assert.Equal(stats.currentMaxHealth - 50f + 1f, player.HealthTracker.CurrentHealth);
			Assert.Equal(1f, stats.CurrentNitro);
			Assert.Equal(1, stats.currentMoney);
			Assert.True(weapons.IsWeaponInInventory(RROverseer.Instance.GeneralData.DefaultPlayerWeapon));

			Hurt(player, 1000f);
			Assert.Equal("RRActor_P0 by a crash", deaths.Last());
			Assert.Equal(RRGameMode.Status.FailedDied, RRGameMode.Current.PlaythroughStatus);
			Assert.Equal(RRMission.Status.Failed, race.CurrentMissionStatus);
		});
	}

	[Fact]
	public void APowerShieldTakesTheBlowsBeforeHealthAndTheBlowThatBreaksItGoesNoFurther()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRParticipant shielded = Riders(RRGameMode.Current.CurrentMission, RRParticipant.Allegiance.EnemyTeam).Single(r => ((RRActor)r).actorStats.hasPowerShield);
			var health = (ActorHealthTracker)shielded.HealthTracker;
			Assert.Equal(150f * 0.4f, health.CurrentPowershieldHP);

			Hit(shielded, ThePlayer, 40f);
			Assert.Equal(new[] { 20f, 150f }, new[] { health.CurrentPowershieldHP, health.CurrentHealth });
			Hit(shielded, ThePlayer, 40f);
			Assert.Equal(new[] { 0f, 150f }, new[] { health.CurrentPowershieldHP, health.CurrentHealth });
			Hit(shielded, ThePlayer, 40f);
			Assert.Equal(new[] { 0f, 110f }, new[] { health.CurrentPowershieldHP, health.CurrentHealth });
		});
	}

	[Fact]
	public void TheOneUpThenEachExtraLifeBringTheDeadPlayerBackAtFullHealth()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRActor player = ThePlayer;
			PlayerStats stats = player.AssociatedPlayer.stats;
			stats.hasExtraLifeAbility = true; // as bought in the store
			stats.extraLifeCount = 1;

			Hurt(player, 1000f);
			Assert.True(player.HealthTracker.isAlive);
			Assert.Equal(stats.currentMaxHealth, player.HealthTracker.CurrentHealth);
			Assert.Equal(new object[] { false, 1 }, new object[] { stats.hasExtraLifeAbility, stats.extraLifeCount });

			Hurt(player, 1000f);
			Assert.True(player.HealthTracker.isAlive);
			Assert.Equal(0, stats.extraLifeCount);

			Hurt(player, 1000f);
			Assert.False(player.HealthTracker.isAlive);
			Assert.Equal(RRMission.Status.Failed, RRGameMode.Current.CurrentMission.CurrentMissionStatus);
		});
	}

	[Fact]
	public void ThePlayersBikeTakesHealthNitroAndAWeaponFromPickupsThatHideAndComeBack()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRActor player = ThePlayer;
			PlayerStats stats = player.AssociatedPlayer.stats;
			WeaponSelector weapons = player.UnchangingElements.myWeaponSelectScript;
			Hurt(player, 50f);
			stats.RemoveAllNitro();
			weapons.DropAllWeapons();
			PickupBase[] pickups = Object.FindObjectsOfType<PickupBase>();

			foreach (PickupBase pickup in pickups) Enter(pickup, player);

			Assert.Equal(stats.currentMaxHealth - 50f + 25f, player.HealthTracker.CurrentHealth);
			Assert.Equal(25f, stats.CurrentNitro);
			Assert.True(weapons.IsWeaponInInventory(RROverseer.Instance.GeneralData.DefaultPlayerWeapon));
			Assert.All(pickups, p => Assert.False(p.GetComponent<Collider>().enabled || p.transform.Find("root").gameObject.activeSelf));
			Player.RunFrames(60 * 4 + 10);
			Assert.All(pickups, p => Assert.True(p.GetComponent<Collider>().enabled && p.transform.Find("root").gameObject.activeSelf));
		});
	}
}
