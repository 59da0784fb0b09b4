using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// What each kind of mission holds in a level, in its plainest working form: the riders it is raced or fought with
	/// (AI actors on the garage's first bike and rider, placed on the road ahead of the mission's start), the friendlies
	/// it escorts, the textures it counts with, and the assassin's bike. Its finish line and end zone come from the fill.
	/// </summary>
	static class Missions
	{
		/// <summary>The number pictures a mission counts friendlies with.</summary>
		const int NumberTextures = 10;

		internal static void Give(RRMission mission)
		{
			if (mission is RaceMission)
			{
				FirstScene.Set(mission, "ParticipantsInTheRace", Riders(mission, RRParticipant.Allegiance.EnemyTeam, 2));
			}
			if (mission is KillEnemiesBeforeTimeMission || mission is KillEnemiesBeforeTheyEscapeMission)
			{
				FirstScene.Set(mission, "RRParticipantsToKill", Riders(mission, RRParticipant.Allegiance.EnemyTeam, 2));
			}
			if (mission is KillEnemiesBeforeTimeWithFriendliesMission || mission is EscortToEscapeZoneMission || mission is EscortWithTimerMission)
			{
				List<RRParticipant> friendlies = Riders(mission, RRParticipant.Allegiance.Ally, 1);
				if (!(mission is KillEnemiesBeforeTimeWithFriendliesMission)) FirstScene.Set(mission, "friendliesToProtect", friendlies);
			}
			if (mission is EscortToEscapeZoneMission || mission is EscortWithTimerMission)
			{
				FirstScene.Set(mission, "numberTextures", Enumerable.Range(0, NumberTextures).Select(i => (Texture2D)Prefabs.BlankArt(typeof(Texture2D), "number " + i)).ToArray());
			}
			var assassinSurvival = mission as SurvivalMission_escapeWithAssassin;
			if (assassinSurvival != null) assassinSurvival.bikeToReplacePlayersBike = Garage.FirstBike;
			var assassinTimeTrial = mission as TimeTrialMission_escapeWithAssassin;
			if (assassinTimeTrial != null) assassinTimeTrial.bikeToReplacePlayersBike = Garage.FirstBike;
			Summoners.Give(mission);
		}

		/// <summary>AI riders of the allegiance, placed in the mission on the road ahead of its start, one lane apart.</summary>
		internal static List<RRParticipant> Riders(RRMission mission, RRParticipant.Allegiance allegiance, int count)
		{
			RRActor prefab = Prefabs.Of<RRActor>(allegiance == RRParticipant.Allegiance.Ally ? "allyActorPrefab" : "enemyActorPrefab");
			prefab.allegiance = allegiance;
			prefab.riderVariantsPrefabs = new[] { Garage.FirstRider };
			prefab.actorAISettings.StayNearThisTarget = null; // the fill links the actor itself: a rider stays near no one unless a level says so
			prefab.motorcycleVariantsPrefabs = new[] { Garage.FirstBike };
			for (int i = 0; i < prefab.startingWeapons.Length; i++) prefab.startingWeapons[i] = BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.DefaultPlayerWeapon; // an AI rider draws one at random
			var riders = new List<RRParticipant>();
			for (int i = 0; i < count; i++)
			{
				RRActor rider = Object.Instantiate(prefab, mission.transform);
				rider.name = allegiance + " " + (i + 1);
				rider.transform.position = new Vector3(Level.LaneSpacing * (i - 1), 0f, Level.MarkerSpacing * (0.5f + mission.GetComponentsInChildren<RRParticipant>(true).Length));
				riders.Add(rider);
			}
			return riders;
		}
	}
}
