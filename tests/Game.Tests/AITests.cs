using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's AI: enemy riders driving and fighting, cars and police, traffic and spawning.</summary>
public class AITests
{
	static RRActor[] Riders()
	{
		return RRGameMode.Current.CurrentMission.GetComponentsInChildren<RRActor>().Where(actor => !actor.IsPlayer).ToArray();
	}

	static RRActor PlayerActor { get { return RRGameMode.Current.Players.Single().actor; } }

	/// <summary>Puts a bike at a place, as the engine's simulation would have carried it there, and lets physics step.</summary>
	static void Move(RRActor actor, Vector3 position)
	{
		actor.Bike.bikeTransform.position = position;
		Player.RunFrames(2);
	}

	/// <summary>The player rides up the road to a place, a hundred metres a step.</summary>
	static void RideTo(Vector3 position)
	{
		for (float z = PlayerActor.Bike.bikePosition.z + 100f; z < position.z; z += 100f) Move(PlayerActor, new Vector3(0f, 0f, z));
		Move(PlayerActor, position);
	}

	/// <summary>The player's rider crashes into a car's part, as the engine tells every script of the car.</summary>
	static void Crash(RRParticipant car, Collider part, float speed)
	{
		Collider rider = PlayerActor.RiderAttributes.mainBodyCollider;
		var collision = new Collision(rider, speed * Vector3.forward, new[] { new ContactPoint(part.transform.position, Vector3.back, part, rider) });
		foreach (Component script in car.GetComponents<Component>()) Player.SendMessageTo(script, "OnCollisionEnter", collision);
	}

	[Fact]
	public void AnEnemyRiderDrivesByItsAIAndSwingsAtThePlayerInReach()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor enemy = Riders().First();

			Assert.True(Fresh.RunFramesUntil(() => enemy.Bike.ForwardSpeed > 20f, 600));
			Assert.True(enemy.AIBikeController.InputWriter.Gas.Value > 0f);

			Move(PlayerActor, enemy.Bike.bikePosition - 2f * enemy.Bike.bikeTransformRight);
			MeleeAndHeadturnRangeDetectionScript meleeRange = enemy.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript;
			Player.SendMessageTo(meleeRange, "OnTriggerEnter", PlayerActor.Bike.bikeOnWorldCollider);
			Player.RunFrames(2);

			Assert.Same(PlayerActor.Bike.bikeTransform, meleeRange.currentTargetToAttack_transform);
			Assert.Equal(MeleeCombatScript.AttackSide.LEFT, enemy.UnchangingElements.myMeleeCombatScript.lastAttackSide);
		});
	}

	[Fact]
	public void RacersAheadOfThePlayerEaseOffAndRacersBehindHimCatchUp()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor racer = Riders().First();
			Player.RunFrames(600);
			Assert.InRange(racer.Bike.ForwardSpeed, 15f, 25f); // the race's slowest rubber-banding speed

			for (float z = 100f; z <= 1500f; z += 100f) Move(PlayerActor, new Vector3(0f, 0f, z)); // the player rides far ahead
			Player.RunFrames(600);
			Assert.InRange(racer.Bike.ForwardSpeed, 35f, 45f); // the fastest
		});
	}

	[Fact]
	public void AnAIRiderStuckAfterDrivingReverses()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRActor racer = Riders().First();
			Assert.True(Fresh.RunFramesUntil(() => racer.Bike.ForwardSpeed > 20f, 600));
			Assert.Equal(0f, racer.AIBikeController.InputWriter.Reverse.Value);

			Assert.True(Fresh.RunFramesUntil(() =>
			{
				racer.Bike.Rigidbody.velocity = Vector3.zero; // against a wall
				return racer.AIBikeController.InputWriter.Reverse.Value > 0f;
			}, 60));
			Assert.Equal(0f, racer.AIBikeController.InputWriter.Gas.Value);
		});
	}

	[Fact]
	public void APoliceCarKeepsItsLaneRunsARiderBesideItOffTheRoadAndLosesADoorInACrash()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(AttractPoliceMission));
			RRAdvancedCar police = RRGameMode.Current.CurrentMission.GetComponentInChildren<RRAdvancedCar>();
			var ai = (RRAdvancedCarAIController)police.thisCar.AIController;
			Assert.True(police.thisCar.roadPosition.PrevNodeIndex > PlayerActor.RoadPosition.PrevNodeIndex + 50); // summoned ahead of the player
			Assert.Equal(RRSceneManager.Instance.mainRoad.GetWorldPosition(0, ai.TargetLaneIndex).x, ai.targetPositionForDriveOnPath.x, 1);
			float steerInLane = police.thisCar.steer;

			RideTo(police.transform.position + 3f * police.transform.right);
			Player.SendMessageTo(ai.rightSideDetectionScript, "OnTriggerEnter", PlayerActor.Bike.bikeOnWorldCollider);
			Assert.True(Fresh.RunFramesUntil(() => police.thisCar.steer > steerInLane + 0.4f, 180));

			CarPartHealthTracker door = police.GetComponentInChildren<CarPartHealthTracker>();
			Crash(police, door.GetComponent<Collider>(), 30f);
			Assert.Equal(CarPartHealthTracker.CarPartDamagedState.NO_MESHES_LEFT_TO_DEAL_WITH, door.DamageState);
			Assert.Equal("Damaged Meshes", door.damagedMesh.transform.parent.name);
			Assert.True(police.HealthTracker.isAlive);
		});
	}

	[Fact]
	public void ARunOverCarDrivesAtThePlayerUntilItHasPassedHim()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRRunOverPlayerCar car = RRGameMode.Current.CurrentMission.GetComponentInChildren<RRRunOverPlayerCar>(true);
			Assert.True(Fresh.RunFramesUntil(() => car.IsParticipantRRActuated, 600));

			Move(PlayerActor, car.transform.position + new Vector3(-5f, 0f, -100f)); // ahead of the car, on its right
			Assert.Equal(1f, car.thisCar.throttle);
			Assert.True(car.thisCar.steer > 0f);

			RideTo(car.transform.position + new Vector3(0f, 0f, 50f));
			Assert.Equal(0f, car.thisCar.throttle);
		});
	}

	[Fact]
	public void TrafficComesByLaneAtTheMissionsDensityAndChangedSettingsTurnItAround()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(RaceMission));
			RRTrafficManager traffic = RRTrafficManager.Instance;
			Player.RunFrames(600);
			RRCar[] cars = traffic.pooledCars.Where(car => car.IsCarRRActuated).ToArray();
			Assert.InRange(cars.Length, 2, 4); // medium density: a car every two seconds, and two more while the player is slow
			RoadData road = RRSceneManager.Instance.mainRoad;
			Assert.All(cars, car => Assert.Equal(road.GetWorldPosition(car.roadPosition.PrevNodeIndex, car.AIController.whichLaneAmISupposedToBeIn).x, car.transform.position.x, 1));
			Assert.All(cars, car => Assert.Equal(car.AIController.whichLaneAmISupposedToBeIn <= road.leftLaneOffsets.Length, car.AIController.driveCourseBackwards));

			traffic.ChangeTrafficSettings(RRTrafficManager.TrafficDensity.Medium, RRTrafficManager.TrafficDirection.Forward, RRTrafficManager.TrafficDirection.None, 0f, 40f, false, false);
			Player.RunFrames(600);
			RRCar[] newCars = traffic.pooledCars.Where(car => car.IsCarRRActuated && !cars.Contains(car)).ToArray();
			Assert.NotEmpty(newCars);
			Assert.All(newCars, car => Assert.False(car.AIController.driveCourseBackwards));
			Assert.All(newCars, car => Assert.Equal(40f, car.AIController.maxPossibleSpeed));
		});
	}

	[Fact]
	public void SummonersBringTheirParticipantsWhenTheirTimeOrTriggerComesAndPooledEffectsComeBack()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(SurvivalMission));
			RRMission mission = RRGameMode.Current.CurrentMission;
			RRRunOverPlayerCar car = mission.GetComponentInChildren<RRRunOverPlayerCar>(true);
			RRActor rider = mission.GetComponentInChildren<RRStaticSummoner>().GetComponentInChildren<RRActor>(true);
			Assert.False(car.IsParticipantRRActuated);
			Player.RunFrames(120);
			Assert.False(car.IsParticipantRRActuated);
			Assert.True(Fresh.RunFramesUntil(() => car.IsParticipantRRActuated, 180)); // five seconds after the mission set out

			RRSummonerTriggerZone zone = mission.GetComponentInChildren<RRSummonerTriggerZone>();
			Assert.False(rider.gameObject.activeSelf);
			RideTo(zone.transform.position);
			Player.SendMessageTo(zone, "OnTriggerEnter", PlayerActor.Bike.bikeOnWorldCollider);
			Assert.True(rider.IsParticipantRRActuated);

			Transform pool = RRSpawnPool.Instance.SpawnPoolContainer;
			int pooled = pool.childCount;
			Crash(car, car.GetComponent<Collider>(), 30f);
			Assert.Equal(pooled - 1, pool.childCount); // the crash's impact effect, from the pool
			Player.RunFrames(180);
			Assert.Equal(1, pool.Find("Despawned").childCount);
		});
	}

	[Fact]
	public void TheAssassinsGunmenAreSummonedAheadOfThePlayerWhenTheTimeTrialRunsOut()
	{
		Fresh.Run(() =>
		{
			Fresh.PlayFirstCampaignMission(typeof(TimeTrialMission_escapeWithAssassin));
			var mission = (TimeTrialMission_escapeWithAssassin)RRGameMode.Current.CurrentMission;
			RRActor[] gunmen = mission.sceneSummonerMaster.GetComponentsInChildren<RRActor>(true);
			Assert.Equal(2, gunmen.Length);

			Assert.True(Fresh.RunFramesUntil(() => mission.TimeRemaining == 0f, 1500));
			Assert.All(gunmen, gunman => Assert.False(gunman.IsParticipantRRActuated));
			Assert.True(Fresh.RunFramesUntil(() => gunmen.All(gunman => gunman.IsParticipantRRActuated), 60));
			Assert.All(gunmen, gunman => Assert.True(gunman.RoadPosition.PrevNodeIndex > PlayerActor.RoadPosition.PrevNodeIndex + 20));
		});
	}
}
