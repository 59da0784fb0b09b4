using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// What each kind of mission holds in a level, in its plainest working form: the riders it is raced or fought with
	/// (AI actors on the garage's first bike and rider, placed on the road ahead of the mission's start; the last rival of
	/// a race wears a power shield), the friendlies it escorts or must spare, the textures it counts with, the gang members
	/// and police summoner of the police mission, the death zone an environment takedown kills with, and the assassin's
	/// bike. Its finish line comes from the fill; the end zone is a trigger of its own.
	/// </summary>
	static class Missions
	{
		/// <summary>The number pictures a mission counts friendlies with.</summary>
		const int NumberTextures = 10;

		/// <summary>The race place pictures shown over the riders: one for each place a race can have.</summary>
		internal static void SetData(GeneralDataContainer data)
		{
			FirstScene.Set(data, "racePositionTextures", Enumerable.Range(1, 20).Select(i => (Texture2D)Prefabs.BlankArt(typeof(Texture2D), "race position " + i)).ToArray());
		}

		internal static void Give(RRMission mission)
		{
			MissionEndZone endZone = mission.GetComponentInChildren<MissionFinishLine>(true).endZone;
			Object.DestroyImmediate(endZone.Collider.gameObject); // the zone is its own trigger, across the road at the finish
			var trigger = endZone.gameObject.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(1f, 5f, 5f);
			FirstScene.Set(endZone, "cachedCollider", trigger);
			if (mission is RaceMission)
			{
				List<RRParticipant> rivals = Riders(mission, RRParticipant.Allegiance.EnemyTeam, 3);
				((RRActor)rivals[2]).actorStats.hasPowerShield = true;
				FirstScene.Set(mission, "ParticipantsInTheRace", rivals);
			}
			if (mission is KillEnemiesBeforeTimeMission || mission is KillEnemiesBeforeTheyEscapeMission)
			{
				FirstScene.Set(mission, "RRParticipantsToKill", Riders(mission, RRParticipant.Allegiance.EnemyTeam, 2));
			}
			if (mission is KillEnemiesBeforeTimeWithFriendliesMission)
			{
				Riders(mission, RRParticipant.Allegiance.PlayerTeamSecondary, 1); // the mission finds the player's team among the riders
			}
			if (mission is EscortToEscapeZoneMission || mission is EscortWithTimerMission)
			{
				FirstScene.Set(mission, "friendliesToProtect", Riders(mission, RRParticipant.Allegiance.Ally, 1));
				FirstScene.Set(mission, "numberTextures", Enumerable.Range(0, NumberTextures).Select(i => (Texture2D)Prefabs.BlankArt(typeof(Texture2D), "number " + i)).ToArray());
			}
			if (mission is KillEnemiesWithEnvironmentBeforeTimeMission)
			{
				// A drop beside the road along its length, past the road surface's edge 20 m from its middle.
				var deathZone = FirstScene.Child(mission.gameObject, "DeathZone").AddComponent<DeathZone>();
				var fall = deathZone.gameObject.AddComponent<BoxCollider>();
				fall.isTrigger = true;
				fall.center = new Vector3(25f, -5f, Level.MarkerSpacing * 10f);
				fall.size = new Vector3(10f, 10f, Level.MarkerSpacing * 20f);
			}
			var police = mission as AttractPoliceMission;
			if (police != null)
			{
				Riders(mission, RRParticipant.Allegiance.EnemyTeam, 2); // the gang whose killing draws the police
				police.PoliceLevelToWin = 2;
				var summoner = FirstScene.Child(mission.gameObject, "Police summoner").AddComponent<RRDynamicSummoner>();
				FirstScene.Set(summoner, "MaxSummonableActorsAliveAllowed", 1);
				Riders(mission, RRParticipant.Allegiance.EnemyTeam, 1, summoner.transform)[0].name = "Police 1";
				police.policeLvl2Summoners = new[] { summoner };
			}
			var assassinSurvival = mission as SurvivalMission_escapeWithAssassin;
			if (assassinSurvival != null) assassinSurvival.bikeToReplacePlayersBike = Garage.FirstBike;
			var assassinTimeTrial = mission as TimeTrialMission_escapeWithAssassin;
			if (assassinTimeTrial != null) assassinTimeTrial.bikeToReplacePlayersBike = Garage.FirstBike;
		}

		/// <summary>AI riders of the allegiance, placed in the mission (or a part of it) on the road ahead of its start, one lane apart.</summary>
		static List<RRParticipant> Riders(RRMission mission, RRParticipant.Allegiance allegiance, int count, Transform parent = null)
		{
			RRActor prefab = Prefabs.Of<RRActor>(allegiance == RRParticipant.Allegiance.EnemyTeam ? "enemyActorPrefab" : "allyActorPrefab");
			prefab.allegiance = allegiance;
			prefab.riderVariantsPrefabs = new[] { Garage.FirstRider };
			prefab.motorcycleVariantsPrefabs = new[] { Garage.FirstBike };
			prefab.startingWeapons = new[] { BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon };
			var riders = new List<RRParticipant>();
			for (int i = 0; i < count; i++)
			{
				RRActor rider = Object.Instantiate(prefab, parent ?? mission.transform);
				rider.name = allegiance + " " + (i + 1);
				rider.transform.position = new Vector3(Level.LaneSpacing * (i - 1), 0f, Level.MarkerSpacing * (0.5f + mission.GetComponentsInChildren<RRParticipant>(true).Length));
				riders.Add(rider);
			}
			return riders;
		}
	}
}
