using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The summoners a level's missions hold, in their plainest working form: the police mission's police, summoned
	/// ahead of the players (a rider at the first police level, a police car at the second); the assassin's time trial's
	/// summoner master, whose gunmen come when time runs out; and in the survival mission a rider summoned where the
	/// player rides through a trigger zone and a run-over car summoned a while after the start.
	/// </summary>
	static class Summoners
	{
		/// <summary>How far along the road the survival mission's trigger zone is.</summary>
		internal const float TriggerZoneDistance = 600f;
		/// <summary>Seconds after the survival mission starts that its run-over car comes.</summary>
		internal const float RunOverCarDelay = 5f;

		internal static void Give(RRMission mission)
		{
			var police = mission as AttractPoliceMission;
			if (police != null)
			{
				police.policeLvl2Summoners = new[] { Dynamic(mission, "Police riders") };
				Hold(police.policeLvl2Summoners[0], Missions.Riders(mission, RRParticipant.Allegiance.EnemyTeam, 1)[0]);
				police.policeLvl4Summoners = new[] { Dynamic(mission, "Police cars") };
				Object.Instantiate(Cars.Police, police.policeLvl4Summoners[0].transform);
			}
			var assassinTimeTrial = mission as TimeTrialMission_escapeWithAssassin;
			if (assassinTimeTrial != null)
			{
				RRSummonerMaster master = assassinTimeTrial.sceneSummonerMaster;
				master.totalMaxSummonableAliveAllowed = 0; // until time runs out
				FirstScene.Set(master, "LayersToLandOn", (LayerMask)(1 << BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.RoadLayer));
				RRParticipant gunman = Hold(master, Missions.Riders(mission, RRParticipant.Allegiance.EnemyTeam, 1)[0]);
				var summoned = (List<RRSummonerMaster.RRSummonedObjectGroup>)FirstScene.Get(master, "SummonedObjects");
				summoned.Add(new RRSummonerMaster.RRSummonedObjectGroup { vehicleToSpawn = gunman, howManyToSummon = 2, MaxSummonableActorsAliveAllowed = 2,
					RelativeSummonPosition = RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers });
			}
			if (mission.GetType() == typeof(SurvivalMission))
			{
				RRStaticSummoner riders = Summoner<RRStaticSummoner>(mission, "Riders ahead");
				Hold(riders, Missions.Riders(mission, RRParticipant.Allegiance.EnemyTeam, 1)[0]).transform.position = new Vector3(-Level.LaneSpacing / 2f, 0f, TriggerZoneDistance + 50f);
				GameObject zone = FirstScene.Child(riders.gameObject, "Trigger zone");
				zone.transform.position = new Vector3(0f, 0f, TriggerZoneDistance);
				BoxCollider zoneCollider = zone.AddComponent<BoxCollider>();
				zoneCollider.isTrigger = true;
				zoneCollider.size = new Vector3(4f * Level.LaneSpacing, 10f, 5f);
				FirstScene.Set(zone.AddComponent<RRSummonerTriggerZone>(), "summoner", riders);

				RRLateActivationSummoner late = Summoner<RRLateActivationSummoner>(mission, "Run-over car");
				Transform car = Object.Instantiate(Cars.RunOver, late.transform).transform;
				car.position = new Vector3(Level.LaneSpacing / 2f, 0f, 2f * Level.MarkerSpacing);
				car.rotation = Quaternion.LookRotation(Vector3.back); // facing the players
				FirstScene.Set(late, "AutoStartSummoningAfterASetTime", true);
				FirstScene.Set(late, "timeToWaitBeforeAutoSummon", RunOverCarDelay);
			}
		}

		/// <summary>A dynamic summoner that summons its participants ahead of the players, one at a time alive.</summary>
		static RRDynamicSummoner Dynamic(RRMission mission, string name)
		{
			RRDynamicSummoner summoner = Summoner<RRDynamicSummoner>(mission, name);
			FirstScene.Set(summoner, "MaxSummonableActorsAliveAllowed", 1);
			FirstScene.Set(summoner, "RelativeSummonPosition", RRSummonerMaster.RelativeSummonPosEnum.InFrontOfAllPlayers);
			return summoner;
		}

		/// <summary>A summoner of the mission.</summary>
		static T Summoner<T>(RRMission mission, string name) where T : RRSummonerBase
		{
			return FirstScene.Child(mission.gameObject, name).AddComponent<T>();
		}

		/// <summary>Puts a participant of the mission under the summoner that summons it.</summary>
		static RRParticipant Hold(Component summoner, RRParticipant participant)
		{
			participant.transform.SetParent(summoner.transform, true);
			return participant;
		}
	}
}
