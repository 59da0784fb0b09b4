using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each kind of mission won and lost in the start's level: the engine's part is sent as the engine would send it (a bike
/// entering a trigger), a blow as the combat code hands it to the health it lands on.
/// </summary>
public class MissionTests
{
	/// <summary>The rider's bike enters the trigger: the engine tells every component of the trigger's object.</summary>
	internal static void Enter(Component trigger, RRParticipant rider)
	{
		Collider bike = ((RRActor)rider).UnchangingElements.GetComponent<Collider>();
		foreach (Component part in trigger.GetComponents<Component>()) Player.SendMessageTo(part, "OnTriggerEnter", bike);
	}

	/// <summary>A blow of the attacker's weapon on the target's body, handed to the target's health as the combat code hands it.</summary>
	internal static void Hit(RRParticipant target, RRActor attacker, float damage)
	{
		target.HealthTracker.ClaimCreditForKill(attacker, .4f, MeleeCombatScript.KillType.Weapon);
		target.HealthTracker.DamageDealtAttempt(damage, attacker.gameObject, ((RRActor)target).RiderAttributes.mainBodyCollider,
			attacker.UnchangingElements.myWeaponSelectScript.currentWeaponSelected);
	}

	/// <summary>A blow with no rider behind it (a crash, a fall) on the target's body.</summary>
	internal static void Hurt(RRParticipant target, float damage)
	{
		target.HealthTracker.DamageDealtAttempt(damage, null, ((RRActor)target).RiderAttributes.mainBodyCollider);
	}

	internal static MissionEndZone EndZone(RRMission mission)
	{
		return mission.GetComponentInChildren<MissionEndZone>();
	}

	internal static RRActor ThePlayer { get { return RRGameMode.Current.Players.Single().actor; } }

	internal static RRParticipant[] Riders(RRMission mission, RRParticipant.Allegiance allegiance)
	{
		return mission.AllParticipants.Where(p => p.allegiance == allegiance).ToArray();
	}

	/// <summary>Runs frames while the mission is in progress; its status then.</summary>
	static RRMission.Status Outcome(RRMission mission, float seconds = 5f)
	{
		Fresh.RunFramesUntil(() => mission.CurrentMissionStatus != RRMission.Status.InProgress, Mathf.CeilToInt(seconds * 60));
		return mission.CurrentMissionStatus;
	}

	/// <summary>Waits for the next mission (the same one played again, or the next level's) to start; that mission.</summary>
	static RRMission Next(RRMission ended, Type kind = null)
	{
		if (kind != null) UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			RRSceneManager.Instance.DEBUG_forcedMission = RRSceneManager.Instance.GetAllAvailableMissions(RRMission.Group.A).First(m => m.GetType() == kind);
		Assert.True(Fresh.PlayOnUntil(() => RRMission.IsMissionActuated && RRGameMode.Current.CurrentMission != ended, 3600));
		Player.RunFrames(30);
		return RRGameMode.Current.CurrentMission;
	}

	[Fact]
	public void ARaceIsWonWhenThePlayersBikeEntersTheEndZoneFirst()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			var race = (RaceMission)RRGameMode.Current.CurrentMission;
			Assert.True(ThePlayer.AssociatedPlayer.rrHUD.UI_MissionProgressBar.enabled);
			Assert.Equal(race.endPoint.worldPlacement.position.z, EndZone(race).transform.position.z, 1); // across the road at its end

			Enter(EndZone(race), ThePlayer);

			Assert.Equal(RRMission.Status.Won, race.CurrentMissionStatus);
			Assert.Equal(0, race.Results.Single(r => r.participant.IsPlayer).finishPosition);
			Assert.Equal(race.MoneyReward, ThePlayer.AssociatedPlayer.stats.currentMoney);
		});
	}

	[Fact]
	public void ARaceFinishedFourthFailsThirdAndSecondWinAThirdAndTwoThirdsOfTheRewardAndATieSharesItsPlace()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			PlayerStats stats = ThePlayer.AssociatedPlayer.stats;

			RRMission race = RRGameMode.Current.CurrentMission;
			foreach (RRParticipant rival in Riders(race, RRParticipant.Allegiance.EnemyTeam))
			{
				Enter(EndZone(race), rival);
				Player.RunFrames(5);
			}
			Enter(EndZone(race), ThePlayer);
			Assert.Equal(RRMission.Status.Failed, race.CurrentMissionStatus);
			Assert.Equal(0, stats.currentMoney);

			race = Next(race); // played again
			RRParticipant[] rivals = Riders(race, RRParticipant.Allegiance.EnemyTeam);
			Enter(EndZone(race), rivals[0]);
			Enter(EndZone(race), rivals[1]); // in the same moment: both first
			Player.RunFrames(5);
			Enter(EndZone(race), ThePlayer);
			Assert.Equal(RRMission.Status.Won, race.CurrentMissionStatus);
			Assert.Equal(new[] { 0, 0, 2 }, ((RaceMission)race).Results.Take(3).Select(r => r.finishPosition));
			Assert.Equal(4, stats.currentMoney); // a third of 10, rounded up

			race = Next(race); // the next level
			Enter(EndZone(race), Riders(race, RRParticipant.Allegiance.EnemyTeam)[0]);
			Player.RunFrames(5);
			Enter(EndZone(race), ThePlayer);
			Assert.Equal(RRMission.Status.Won, race.CurrentMissionStatus);
			Assert.Equal(4 + 7, stats.currentMoney); // two thirds of 10, rounded up
		});
	}

	[Fact]
	public void ARaceThePlayerLeadsPastTheEndZoneEndsNearTheEndOfTheRoadWithEachRacerPlacedOnce()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			var race = (RaceMission)RRGameMode.Current.CurrentMission;

			ThePlayer.Bike.transform.position = EndZone(race).transform.position + new Vector3(10f, 0f, 300f); // the bike rides on beside the end zone, near the end of the road

			Assert.Equal(RRMission.Status.Won, Outcome(race));
			Assert.Equal(Riders(race, RRParticipant.Allegiance.EnemyTeam).Length + 1, race.Results.Count); // the player and each rival, once
			Assert.Equal(race.Results.Count, race.Results.Select(r => r.participant).Distinct().Count());
			Assert.Equal(0, race.Results.Single(r => r.participant.IsPlayer).finishPosition);
		});
	}

	[Fact]
	public void ATimeTrialFailsWhenItsTimeRunsOutAndIsWonByReachingTheEndZoneInTime()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(TimeTrialMission));
			var trial = (TimeTrialMission)RRGameMode.Current.CurrentMission;

			Assert.Equal(RRMission.Status.InProgress, Outcome(trial, trial.MissionDuration - 1f));
			Assert.Equal(RRMission.Status.Failed, Outcome(trial, 2f));

			RRMission again = Next(trial);
			Player.RunFrames(60 * 10);
			Enter(EndZone(again), ThePlayer);
			Assert.Equal(RRMission.Status.Won, again.CurrentMissionStatus);
		});
	}

	[Fact]
	public void ASurvivalMissionIsWonByReachingTheEndZoneAliveAndFailedByThePlayersDeath()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRMission survival = RRGameMode.Current.CurrentMission;

			Enter(EndZone(survival), ThePlayer);
			Assert.Equal(RRMission.Status.Won, survival.CurrentMissionStatus);

			survival = Next(survival);
			Hurt(ThePlayer, ThePlayer.HealthTracker.CurrentHealth);
			Assert.False(ThePlayer.HealthTracker.isAlive);
			Assert.Equal(RRMission.Status.Failed, survival.CurrentMissionStatus);
			Assert.Equal(RRGameMode.Status.FailedDied, RRGameMode.Current.PlaythroughStatus);
		});
	}

	[Fact]
	public void AnEscortFailsWhenTheFriendlyDiesAndIsWonWhenTheFriendlyReachesTheEscapeZone()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(EscortToEscapeZoneMission));
			RRMission escort = RRGameMode.Current.CurrentMission;

			Enter(EndZone(escort), ThePlayer); // the player's arrival doesn't count
			Hurt(Riders(escort, RRParticipant.Allegiance.Ally).Single(), 1000f);
			Assert.Equal(RRMission.Status.Failed, Outcome(escort));

			escort = Next(escort);
			Enter(EndZone(escort), Riders(escort, RRParticipant.Allegiance.Ally).Single());
			Assert.Equal(RRMission.Status.Won, escort.CurrentMissionStatus);
		});
	}

	[Fact]
	public void TheFriendlyOfAnEscortStartsWithTheHealthThePlayersAlliesHealthSkillAdds()
	{
		Fresh.Run(() =>
		{
			// The player bought a rank of the allies' health skill in the skill tree.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => { if (RRScene.Garage.IsCurrent()) SavedDataManager.CurrentProfileSave.alliesHaveIncreasedHealth = 1; };
			Fresh.PlayFirstCampaignMission(typeof(EscortToEscapeZoneMission));
			var friendly = (RRActor)Riders(RRGameMode.Current.CurrentMission, RRParticipant.Allegiance.Ally).Single();
			float bonus = ThePlayer.actorStats.alliesHaveIncreasedHealth;
			Assert.True(bonus > 0f);

			float health = friendly.actorStats.startOfRunMaxHealth * (1f + bonus);
			Assert.Equal(health, friendly.actorStats.currentMaxHealth, 3);
			Assert.Equal(health, friendly.HealthTracker.CurrentHealth, 3);
		});
	}

	[Fact]
	public void AnEscortWithATimerIsWonWhenTheFriendlyIsAliveAtTheEnd()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(EscortWithTimerMission));
			var escort = (TimedMission)RRGameMode.Current.CurrentMission;

			Assert.Equal(RRMission.Status.InProgress, Outcome(escort, escort.MissionDuration - 1f));
			Assert.Equal(RRMission.Status.Won, Outcome(escort, 2f));
		});
	}

	[Fact]
	public void ATakedownFailsWhenTheTimeRunsOutAndIsWonByAKillInTime()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTimeMission));
			var takedown = (TimedMission)RRGameMode.Current.CurrentMission;

			Assert.Equal(RRMission.Status.Failed, Outcome(takedown, takedown.MissionDuration + 1f));

			RRMission again = Next(takedown);
			RRParticipant target = Riders(again, RRParticipant.Allegiance.EnemyTeam)[0];
			Hit(target, ThePlayer, 100f);
			Hit(target, ThePlayer, 100f);
			Assert.Equal(RRMission.Status.Won, Outcome(again));
		});
	}

	[Fact]
	public void ATakedownFailsOnAnEscapeOrAFriendlyKilledAndIsWonByKillingItsTargets()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesBeforeTheyEscapeMission));
			RRMission takedown = RRGameMode.Current.CurrentMission;
			Enter(EndZone(takedown), Riders(takedown, RRParticipant.Allegiance.EnemyTeam)[0]);
			Assert.Equal(RRMission.Status.Failed, takedown.CurrentMissionStatus);

			takedown = Next(takedown);
			foreach (RRParticipant enemy in Riders(takedown, RRParticipant.Allegiance.EnemyTeam)) Hit(enemy, ThePlayer, 1000f);
			Assert.Equal(RRMission.Status.Won, Outcome(takedown));

			takedown = Next(takedown, typeof(KillEnemiesBeforeTimeWithFriendliesMission));
			Hit(Riders(takedown, RRParticipant.Allegiance.PlayerTeamSecondary).Single(), ThePlayer, 1000f);
			Assert.Equal(RRMission.Status.Failed, Outcome(takedown));
		});
	}

	[Fact]
	public void TheEnvironmentTakedownIsWonByAKillWithTheEnvironmentAndNotByAPlainBlow()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(KillEnemiesWithEnvironmentBeforeTimeMission));
			RRMission takedown = RRGameMode.Current.CurrentMission;
			RRParticipant[] targets = Riders(takedown, RRParticipant.Allegiance.EnemyTeam);

			Hit(targets[0], ThePlayer, 1000f);
			Assert.False(targets[0].HealthTracker.isAlive);
			Assert.Equal(RRMission.Status.InProgress, Outcome(takedown, 2f));

			Hit(targets[1], ThePlayer, 10f); // knocked towards the drop
			Enter(takedown.GetComponentInChildren<DeathZone>(), targets[1]);
			Assert.True(((ActorHealthTracker)targets[1].HealthTracker).WereWeKilledByEnvironment);
			Assert.Equal(RRMission.Status.Won, Outcome(takedown));
		});
	}

	[Fact]
	public void KillsRaiseThePoliceLevelToTheLevelThatWinsAndTheMissionFailsWhenTheTimeRunsOut()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(AttractPoliceMission));
			var police = (AttractPoliceMission)RRGameMode.Current.CurrentMission;
			Assert.Equal(RRMission.Status.Failed, Outcome(police, police.MissionDuration + 1f));

			police = (AttractPoliceMission)Next(police);
			RRParticipant[] gang = Riders(police, RRParticipant.Allegiance.EnemyTeam).Where(r => r.gameObject.activeSelf).ToArray();
			Hit(gang[0], ThePlayer, 1000f);
			Player.RunFrames(60 * 3);
			Assert.Equal(1, police.CurrentPoliceLevel);
			Assert.Equal(RRMission.Status.InProgress, police.CurrentMissionStatus);
			Hit(gang[1], ThePlayer, 1000f);
			Assert.Equal(RRMission.Status.Won, Outcome(police));
			Assert.Equal(2, police.CurrentPoliceLevel);
		});
	}

	[Fact]
	public void TheAssassinsEscapesAreWonAtTheEndZoneOnHisShieldedBikeAndTheTimeTrialGoesOnWhenItsTimeRunsOut()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission_escapeWithAssassin));
			RRMission escape = RRGameMode.Current.CurrentMission;
			Assert.True(ThePlayer.actorStats.powerShieldOnBike);
			Enter(EndZone(escape), ThePlayer);
			Assert.Equal(RRMission.Status.Won, escape.CurrentMissionStatus);

			var trial = (TimeTrialMission_escapeWithAssassin)Next(escape, typeof(TimeTrialMission_escapeWithAssassin));
			Assert.True(ThePlayer.actorStats.powerShieldOnBike);
			Assert.Equal(RRMission.Status.InProgress, Outcome(trial, trial.MissionDuration + 1f));
			Enter(EndZone(trial), ThePlayer);
			Assert.Equal(RRMission.Status.Won, trial.CurrentMissionStatus);
		});
	}

	[Fact]
	public void TheEndingCutsceneIsWonWhenItsTimeIsOverAndTheCreditsRoll()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayCampaignMission(typeof(EndingCutsceneMission), RRSceneExtensions.GameplayScenes.Count - 2);
			RRMission ending = RRGameMode.Current.CurrentMission;

			Assert.Equal(RRMission.Status.InProgress, Outcome(ending, 20f));
			Assert.Equal(RRMission.Status.Won, Outcome(ending, 10f));
			Assert.True(Fresh.RunFramesUntil(() => GUIMenu.CurrentMenu == GUIManager.CreditsMenu, 1200));
		});
	}
}
