/*
 * Keeps a fixed pool of vehicle instances and, while gameplay is actuated, recycles them as road
 * traffic around the players. Gameplay initialization instantiates each prefab in vehiclesPool as
 * many times as its vehiclesPoolCount entry, parks the copies kinematic far below the road and
 * shuffles the list. Actuation starts a coroutine that recomputes a window of road nodes around
 * the players, returns cars outside it to the pool, and places a free car in a lane picked from
 * the direction settings. An optional second coroutine drops cars from a cloud ahead of the lead
 * player. The shared spawn and despawn node indices and laneIndexOfLastSpawn tie these steps
 * together.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine.UI;
using System.Linq;
using Object = UnityEngine.Object;

public class RRTrafficManager : RRSceneManagerBase<RRTrafficManager>
{

	#region types
	
	/// <summary>
	/// How many cars per second should be spawned in total
	/// </summary>
	public enum TrafficDensity
	{
		/// <summary>
		/// None makes SpawnTrafficCars end at once; each later member maps to a base spawn interval
		/// there of 4, 3, 2, 1, 0.5, 0.25 and 0.125 seconds in turn.
		/// </summary>
		None,
		VeryLow,
		Low,
		Medium,
		High,
		VeryHigh,
		VeryVeryHigh,
		Highest,
	}

	/// <summary>
	/// is traffic supposed to happen?
	/// </summary>
	public enum TrafficDirection
	{
		/// <summary>
		/// None on one side removes that side's lanes in ChooseSpawnLane; None on both sides makes
		/// ChangeTrafficSettings force the density to None.
		/// </summary>
		None,
		Forward,
		/// <summary>
		/// Reverse cars are always spawned ahead of the players, drive the course backwards at
		/// reverseTrafficMaxSpeed and get their close pass zone enabled.
		/// </summary>
		Reverse,
	}

	#endregion


	#region fields, properties, ...

		/// <summary>
		/// When set, the spawn window spans every actuated actor instead of only the players.
		/// </summary>
		[SerializeField, PDHeader("Debug")]
		private bool DEBUG_TrafficFollowsAI = false;

		[SerializeField, PDHeader("Vehicle Pool"), Tooltip("What vehicles will be spawnable in the scene.")]
		private GameObject[] vehiclesPool;
		/// <summary>
		/// Must have at least as many entries as vehiclesPool or initialization throws; extra
		/// entries are ignored.
		/// </summary>
		[SerializeField, Tooltip("each index of this connects to the corresponding index in the vehiclesPool, to tell how many vehicles of that type to put in the pool.")]
		private int[] vehiclesPoolCount;

		/// <summary>
		/// Holds every instantiated car, on the road or parked; a car counts as free for spawning
		/// while it is not IsCarRRActuated.
		/// </summary>
		[NonSerialized]
		public List<RRCar> pooledCars = new List<RRCar>();

		[NonSerialized]
		public List<GameObject> activeCarMeshList = new List<GameObject>();

		[PDHeader("References")]
		[Tooltip("Warning popup that happens if the current level has car rain switched on.")]
		public Sprite carRainWarningHUDImage;
		[Tooltip("Warning popup that happens if the current level has crazy mode traffic switched on.")]
		public Sprite crazyModeWarningHUDImage;

		/// <summary>
		/// Activated and steered ahead of the lead player only by the car rain coroutine.
		/// </summary>
		[SerializeField]
		private GameObject carRainCloud;

		[PDHeader("Misc")]
		public LayerMask DamageLayer;
		public LayerMask NoMotionBlurLayer;

		/// <summary>
		/// Layers tested with Physics.CheckBox to decide whether a spawn spot is already occupied.
		/// </summary>
		[SerializeField]
		private LayerMask VehicleLayers;

		/// <summary>
		/// Starts as the first player's actor and becomes whichever actor has the highest
		/// NextNodeIndex when several are compared; its bike speed sets the spawn delays.
		/// </summary>
		private RRActor furthestPlayer;

	private RoadData roadData;

	/// <summary>
	/// Written by SpawnCar so that the next ChooseSpawnLane call can avoid the same lane.
	/// </summary>
	private int laneIndexOfLastSpawn;
	/// <summary>
	/// The spawn indices are set by CalculateRoadNodesToSpawnVehicleInFrontAndBehindPlayer and
	/// nudged toward the players by PositionAndSpawnTrafficCar after a blocked attempt; the nudge
	/// lasts until the next recalculation.
	/// </summary>
	private int spawnInFrontNodeIndex;
	private int spawnInRearNodeIndex;
	public static int despawnInFrontNodeIndex;
	/// <summary>
	/// Its starting value of 6 equals the lower clamp bound used when the window is recalculated.
	/// </summary>
	public static int despawnInRearNodeIndex = 6;

	private Transform vehicleContainer;
		
	private int numberOfCarsOnTrack = 0;

		/// <summary>
		/// Created lazily on first use: under RRSceneManager's dynamic object container when that
		/// manager exists, otherwise under this object with a warning.
		/// </summary>
		private Transform VehicleContainer
		{
			get
			{
				if (vehicleContainer == null)
				{
					if (Manager<RRSceneManager>.Instance != null)
					{
						vehicleContainer = Manager<RRSceneManager>.Instance.DynamicObjectContainer.AddNewChild("Vehicles").transform;
					}
					else
					{
						PDLogger.LogWarningFormat(this, "Unable to find '{0}'", typeof(RRSceneManager));
						vehicleContainer = transform.AddNewChild("Vehicles");
					}
				}
				return vehicleContainer;
			}
		}

		/// <summary>
		/// These settings are written through ChangeTrafficSettings; NonSerialized keeps them out
		/// of the inspector and scene data.
		/// </summary>
		[NonSerialized]
		public TrafficDensity trafficDensity = TrafficDensity.None;
		[NonSerialized]
		public TrafficDirection rightLanesTrafficDirection = TrafficDirection.None;
		[NonSerialized]
		public TrafficDirection leftLanesTrafficDirection = TrafficDirection.None;
		/// <summary>
		/// Besides capping forward car speed, a value above 65 moves the forward spawn node 10
		/// nodes lower.
		/// </summary>
		[NonSerialized]
		public float forwardTrafficMaxSpeed;
		/// <summary>
		/// Besides capping reverse car speed, a value below 50 moves the reverse spawn node 20
		/// nodes higher.
		/// </summary>
		[NonSerialized]
		public float reverseTrafficMaxSpeed;
		[NonSerialized]
		public bool isTrafficCrazy;
		[NonSerialized]
		public bool enableCarRain;
	#endregion

	#region unity event functions

		/// <summary>
		/// Returns false when the base Awake fails; otherwise the component stays enabled only if
		/// it was enabled and is actuated for gameplay.
		/// </summary>
		protected override bool Awake()
		{
			if (!base.Awake())
				return false;

			// keep this component enabled only while it is actuated for gameplay.
			this.enabled &= IsRRActuatedForGameplay;

			return true;
		}

	#endregion

	#region public interface


	/// <summary>
	/// Needs an initialized current mission, then builds the pool. The deposit point multiplies
	/// (car + 2) by random integers in 100..599, so for the first prefab x and z fall between 200
	/// and 1198 at y -8000. car advances once per non-null prefab, not per copy, so copies of one
	/// type share the multiplier and differ only by the random factors.
	/// </summary>
	protected override bool AttemptRRInitializeForGameplay()
	{
		if (RRGameMode.Current == null) throw new ActivationException("RRTrafficManager.InitializeGameplay relies on the existence of an RRGameMode");
		if (RRGameMode.Current.CurrentMission == null) throw new ActivationException("RRTrafficManager.InitializeGameplay relies on the existence of an RRGameMode.CurrentMission");
		if (!RRGameMode.Current.CurrentMission.IsMissionRRInitialized) throw new ActivationException("RRTrafficManager.InitializeGameplay relies on RRGameMode.CurrentMission.IsInitialized");

		roadData = Manager<RRSceneManager>.Instance.mainRoad;

		if (vehiclesPoolCount.Length < vehiclesPool.Length) throw new ActivationException("RRTrafficManager.InitializeVehiclePool - Vehicle Pool length is not as long as the vehiclesPool car array.");
		int car = 0;
		for (int k = 0; k < vehiclesPool.Length; k++)
		{
			GameObject vehicle = vehiclesPool[k];
			if (vehicle == null) continue;
			for (int i = 0; i < vehiclesPoolCount[k]; i++)
			{
				Vector3 depositVector = new Vector3((car + 2) * UnityEngine.Random.Range(100, 600), -8000, (car + 2) * UnityEngine.Random.Range(100, 600));

				var vehicleInstance = Instantiate(vehicle, depositVector, transform.rotation);
				vehicleInstance.transform.SetParent(VehicleContainer);
				var car_ = vehicleInstance.GetComponent<RRCar>();
				// Each copy is initialized for the car and then for the scene before it joins the
				// pool.
				car_.RRInitializeCar(null);
				car_.RRInitializeCarForScene();
				pooledCars.Add(car_);
			}
			car++;
		}

		// Kinematic bodies keep the parked cars from falling until SpawnCar releases them.
		for (var i = 0; i < pooledCars.Count; i++)
			pooledCars[i].Rigidbody.isKinematic = true;

		// Mixes vehicle types so the first-free scan in ChooseCarToSpawn does not hand them out
		// grouped by prefab.
		pooledCars.Shuffle();

		return true;
	}

	/// <summary>
	/// Deactuates every pooled car but keeps them in the list, so the pool objects stay alive.
	/// </summary>
	protected override bool AttemptRRTeardownForGameplay()
	{
		for (var i = 0; i < pooledCars.Count; i++)
		{
			pooledCars[i].RRDeactuateCar();
		}
		RRTrafficManager.Debug.Log("successfully Tore Down traffic manager for gameplay.");
		return true;
	}

	/// <summary>
	/// Car rain starts only if enableCarRain is already set when this runs; both coroutines read
	/// their settings at start.
	/// </summary>
	protected override bool AttemptRRActuateForGameplay()
	{
		enabled = true;
		StartCoroutine(SpawnTrafficCars());
		if (enableCarRain)
		{
			StartCoroutine(SpawnCarRainCars());
		}
		return true;
	}

	/// <summary>
	/// Stops both spawning coroutines; cars already on the road are left where they are.
	/// </summary>
	protected override bool AttemptRRDeactuateForGameplay()
	{
		enabled = false;
		StopAllCoroutines();
		return true;
	}

	/// <summary>
	/// Note that the reverse speed comes before the forward speed in the parameter list. With no
	/// traffic direction on either side, the density is forced to None so that SpawnTrafficCars
	/// ends at once.
	/// </summary>
	public void ChangeTrafficSettings(TrafficDensity trafficDensity, TrafficDirection rightLanesTrafficDirection, TrafficDirection leftLanesTrafficDirection, float reverseTrafficMaxSpeed, float forwardTrafficMaxSpeed, bool isTrafficCrazy, bool enableCarRain)
	{
		this.trafficDensity = trafficDensity;
		this.rightLanesTrafficDirection = rightLanesTrafficDirection;
		this.leftLanesTrafficDirection = leftLanesTrafficDirection;
		this.reverseTrafficMaxSpeed = reverseTrafficMaxSpeed;
		this.forwardTrafficMaxSpeed = forwardTrafficMaxSpeed;
		this.isTrafficCrazy = isTrafficCrazy;
		this.enableCarRain = enableCarRain;
		if (rightLanesTrafficDirection == TrafficDirection.None && leftLanesTrafficDirection == TrafficDirection.None)
		{
			this.trafficDensity = TrafficDensity.None;
		}

	}

	/// <summary>
	/// Returns a car to the pool: deactuation makes ChooseCarToSpawn see it as free again, and it
	/// is repaired, made kinematic and parked at y -8000 with random x and z in 0..5999, headlights
	/// off.
	/// </summary>
	public void RemoveVehicleFromTrack(RRCar car)
	{
		car.RRDeactuateCar();
		car.RepairVehicle();
		car.Rigidbody.isKinematic = true;
		car.Rigidbody.position = new Vector3(UnityEngine.Random.Range(0, 6000), -8000, (UnityEngine.Random.Range(0, 6000)));
		car.ToggleHeadLights(false);
	}


	/// <summary>
	/// Finds the highest NextNodeIndex (kept in prevIndex) and the lowest PrevNodeIndex (kept in
	/// nextIndex) among the chosen actors, then derives the window. For one player between nodes
	/// 200 and 201: despawn front 306, spawn front 281, despawn rear 150, spawn rear 140, each
	/// clamped to 6 through nodes.Length - 2. Requires at least one player.
	/// </summary>
	private void CalculateRoadNodesToSpawnVehicleInFrontAndBehindPlayer()
	{
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		if (furthestPlayer == null)
		{
			furthestPlayer = players[0].actor;
		}

		// Temporarily use "prevIndex" as the biggestIndex, and then use "nextIndex" as the smallestIndex.
		int prevIndex = 0;
		int nextIndex = int.MaxValue;

		if (DEBUG_TrafficFollowsAI)
		{
			for (int i = 0; i < RRActor.AllActuated.Count; i++)
			{

				RRActor actor = RRActor.AllActuated[i];
				if (actor.RoadPosition.NextNodeIndex > prevIndex)
				{
					prevIndex = actor.RoadPosition.NextNodeIndex;
					furthestPlayer = actor;
				}
				if (actor.RoadPosition.PrevNodeIndex < nextIndex)
				{
					nextIndex = actor.RoadPosition.PrevNodeIndex;
				}
			}
		}
		else
		{
			// With a single player furthestPlayer stays that player's actor, set above.
			if (players.Count == 1)
			{
				nextIndex = players[0].actor.RoadPosition.PrevNodeIndex;
				prevIndex = players[0].actor.RoadPosition.NextNodeIndex;
			}
			else
			{
				// Find the biggest and smallest road node out of all the players.
				for (int i = 0; i < players.Count; i++)
				{
					RRActor actor = players[i].actor;
					if (actor.RoadPosition.NextNodeIndex > prevIndex)
					{
						prevIndex = actor.RoadPosition.NextNodeIndex;
						furthestPlayer = actor;
					}
					if (actor.RoadPosition.PrevNodeIndex < nextIndex)
					{
						nextIndex = actor.RoadPosition.PrevNodeIndex;
					}
				}
			}
		}


		despawnInFrontNodeIndex = Mathf.Clamp(prevIndex + 105, 6, roadData.nodes.Length - 2);
		spawnInFrontNodeIndex = Mathf.Clamp(prevIndex + 80, 6, roadData.nodes.Length - 2);

		despawnInRearNodeIndex = Mathf.Clamp(nextIndex - 50, 6, roadData.nodes.Length - 2);
		spawnInRearNodeIndex = Mathf.Clamp(nextIndex - 60, 6, roadData.nodes.Length - 2);
	}

	/// <summary>
	/// Lanes are numbered from 1; lanes up to leftLaneOffsets.Length are left lanes and the rest
	/// are right lanes. Random.Range with ints excludes laneMax. Example: two left and two right
	/// lanes, no override, both sides active: the range is 1..4; a repeat of the last lane 4 wraps
	/// to 1, and a repeat of 3 becomes 4. Always returns true.
	/// </summary>
	private bool ChooseSpawnLane(out int laneIndex, out TrafficDirection trafficDirection)
	{
		laneIndex = -1;
		trafficDirection = TrafficDirection.None;

		// considered the left bound when laneIndex <= roadData.leftLaneOffsets.Length
		int laneMin = roadData.trafficLaneRangeOverride.min > 0 ? roadData.trafficLaneRangeOverride.min : 1;
		// use lesser than when laneIndex < roadData.leftLaneOffsets.Length + 1
		int laneMax = roadData.trafficLaneRangeOverride.max > 0 ? roadData.trafficLaneRangeOverride.max : roadData.NumberOfLanes + 1;

		// Only one side is narrowed; when both are None, ChangeTrafficSettings has already set the
		// density to None.
		if (leftLanesTrafficDirection == TrafficDirection.None)
		{
			laneMin = roadData.leftLaneOffsets.Length + 1;
		}
		else if (rightLanesTrafficDirection == TrafficDirection.None)
		{
			laneMax = roadData.leftLaneOffsets.Length + 1; 
		}

		laneIndex = UnityEngine.Random.Range(laneMin, laneMax); 
		// With only one lane in range the wrap lands on the same lane again.
		if (laneIndex == laneIndexOfLastSpawn) 
		{
			// Increment the lane index to spawn in another lane
			if (++laneIndex == laneMax)
			{
				laneIndex = laneMin;
			}
		}
		trafficDirection = laneIndex <= roadData.leftLaneOffsets.Length ? leftLanesTrafficDirection : rightLanesTrafficDirection;
		return true;
	}

	/// <summary>
	/// Lane offset sign picks the road side (positive means right). The body is placed and released
	/// before the road nodes are set. Reverse cars get nodes (i, i+1) and forward cars (i, i-1).
	/// Rain cars are lifted 75 units and reset with true; other cars are reset with the crazy flag
	/// and have their AI update coroutine restarted.
	/// </summary>
	private RRCar SpawnCar(RRCar car, RoadPlacement spawnPlacement)
	{
		RRCarAIController aiController = car.AIController;
		Rigidbody cRigid = car.Rigidbody;

		// Spawn the car
		laneIndexOfLastSpawn = spawnPlacement.laneIndex;
		float laneOffset = roadData.GetLaneOffsetSigned(spawnPlacement.laneIndex, this);
		aiController.laneDistanceFromRoadCenter = laneOffset;
		aiController.actualDistanceFromRoadCenter = laneOffset;
		aiController.shouldDriveOnRightSideOfRoad = laneOffset > 0;
		aiController.whichLaneAmISupposedToBeIn = spawnPlacement.laneIndex;
		cRigid.position = spawnPlacement.worldPlacement.position;
		cRigid.rotation = spawnPlacement.worldPlacement.rotation;
		cRigid.isKinematic = false;
		cRigid.velocity = Vector3.zero;
		cRigid.angularVelocity = Vector3.zero;
		// Keeps both i and the neighbour node index inside the array; it does not move the car,
		// whose position was applied above.
		spawnPlacement.nodeIndex = Mathf.Clamp(spawnPlacement.nodeIndex, 1, roadData.nodes.Length - 2);
		if (spawnPlacement.flipDirection)
		{
			aiController.driveCourseBackwards = true;
			aiController.maxPossibleSpeed = reverseTrafficMaxSpeed;
			car.roadPosition.SetNodes(spawnPlacement.nodeIndex, spawnPlacement.nodeIndex + 1);
			car.enableClosePassZone();
		}
		else
		{
			aiController.driveCourseBackwards = false;
			aiController.maxPossibleSpeed = forwardTrafficMaxSpeed;
			car.roadPosition.SetNodes(spawnPlacement.nodeIndex, spawnPlacement.nodeIndex - 1);
			car.disableClosePassZone();
		}

		if (aiController.isThisACarRainVehicle)
		{
			car.disableClosePassZone();
			cRigid.position = cRigid.position + new Vector3(0f, 75f, 0f);
			car.RRActuateCar();
			car.ResetVehicleToStartingConditions(true);
		}
		else
		{
			car.RRActuateCar();
			car.ResetVehicleToStartingConditions(isTrafficCrazy);
			aiController.StopAllCoroutines();
			aiController.StartCoroutine(aiController.VehicleUpdate());
		}


		return car;
	}

	/// <summary>
	/// Removes a car when its NextNodeIndex is outside the despawn window, or when it is dead, off
	/// the ground and more than 350 units above or below the first player's bike (or there are no
	/// players). The return value is ignored by both callers.
	/// </summary>
	private bool CheckIfVehicleNeedsToBeRemoved(RRCar car)
	{
		if (car.roadPosition.NextNodeIndex < despawnInRearNodeIndex || car.roadPosition.NextNodeIndex > despawnInFrontNodeIndex)
		{
			RemoveVehicleFromTrack(car);
			return true;
		}
		else if (!car.carHealthScript.isAlive)
		{
			if (car.amITouchingTheGround == false)
			{
				ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
				if (players.Count == 0 || Mathf.Abs(car.Transform.position.y - players[0].actor.Bike.bikePosition.y) > 350) // 350 is an arbitrary number that works
				{
					RemoveVehicleFromTrack(car);
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Reads the density once, waits for the mission's traffic delay, then loops once per frame. A
	/// despawn sweep runs every base interval. Spawns follow the base interval plus a delay from
	/// the lead bike's speed. Example: Medium (2 s) at speed 30 adds 1, so the next spawn comes in
	/// 3 s; a knocked-off rider makes it 5 s.
	/// </summary>
	private IEnumerator SpawnTrafficCars()
	{
		RRTrafficManager.Debug.Log("Starting traffic manager car spawning coroutine");

		if (trafficDensity == TrafficDensity.None)
			yield break;
		
		// determine the time between car spawns based on the given traffic density.
		float secondsBetweenSpawns;
		switch (trafficDensity)
		{
			case TrafficDensity.VeryLow:
				secondsBetweenSpawns = 4;
				break;
			case TrafficDensity.Low:
				secondsBetweenSpawns = 3;
				break;
			case TrafficDensity.Medium:
				secondsBetweenSpawns = 2;
				break;
			case TrafficDensity.High:
				secondsBetweenSpawns = 1;
				break;
			case TrafficDensity.VeryHigh:
				secondsBetweenSpawns = 0.5f;
				break;
			case TrafficDensity.VeryVeryHigh:
				secondsBetweenSpawns = 0.25f;
				break;
			case TrafficDensity.Highest:
				secondsBetweenSpawns = 0.125f;
				break;
			default:
				PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", trafficDensity.GetType(), trafficDensity);
				yield break;
		}
		
		var currentMission = RRGameMode.Current.CurrentMission;
		while (currentMission.MissionTime < currentMission.DelayBeforeStartingTraffic)
		{
			yield return null;
		}
		

		// Both timers are absolute times, so the first spawn and usually the first sweep happen on
		// the first loop pass.
		float timeOfNextSpawn = 0f, timeOfNextDespawn = secondsBetweenSpawns;
		while (true)
		{
			if (Time.time >= timeOfNextDespawn)
			{
				timeOfNextDespawn = Time.time + secondsBetweenSpawns;

				CalculateRoadNodesToSpawnVehicleInFrontAndBehindPlayer();
				for (var i = 0; i < pooledCars.Count; i++)
				{
					if (pooledCars[i].IsCarRRActuated)
					{
						CheckIfVehicleNeedsToBeRemoved(pooledCars[i]);
					}
				}
			}

			// Spawn a new car
			if (Time.time >= timeOfNextSpawn)
			{
				float timeModifierToSpawn = 0;
				if (furthestPlayer != null)
				{
					float playerForwardSpeed = furthestPlayer.Bike.ForwardSpeed;
					if (playerForwardSpeed < 20)
					{
						timeModifierToSpawn = 2;
					}
					else if (playerForwardSpeed < 40)
					{
						timeModifierToSpawn = 1;
					}
					else if (playerForwardSpeed < 60)
					{
						timeModifierToSpawn = 0.5f;
					}
					else
					{
						timeModifierToSpawn = 0;

					}

					if (furthestPlayer.Bike.IsKnockedOffBike)
					{
						timeModifierToSpawn = 3;
					}
				}
				timeOfNextSpawn = Time.time + secondsBetweenSpawns + timeModifierToSpawn;

				CalculateRoadNodesToSpawnVehicleInFrontAndBehindPlayer();
				PositionAndSpawnTrafficCar();
			}
			yield return null;
		}
	}


	/// <summary>
	/// Takes the first free car, picks a lane and direction, then searches for an empty spot,
	/// making up to five attempts. A car with a preset lane keeps its side but gets a random lane
	/// on that side, ignoring the lane override and the None checks. Forward cars appear ahead or
	/// behind with equal chance.
	/// </summary>
	private void PositionAndSpawnTrafficCar()
	{
		RRCar carToSpawn = ChooseCarToSpawn();
		if (carToSpawn == null)
		{
			return;
		}

		if (carToSpawn.shouldWeSetAColorToThisCar)
		{
			carToSpawn.SetCarToRandomColor();
		}


		bool spawnInFront = false;

		RoadPlacement spawnPlacement;
		int laneToSpawnCar;
		TrafficDirection trafficDirection;

		// if the vehicle has determined to spawn in a specific lane already, skip the choosing spawn lane steps.
		if (carToSpawn.AIController.whichLaneAmISupposedToBeIn != 0)
		{
			trafficDirection = carToSpawn.AIController.whichLaneAmISupposedToBeIn <= roadData.leftLaneOffsets.Length ? leftLanesTrafficDirection : rightLanesTrafficDirection;
			if (carToSpawn.AIController.whichLaneAmISupposedToBeIn <= roadData.leftLaneOffsets.Length)
			{
				laneToSpawnCar = UnityEngine.Random.Range(1, roadData.leftLaneOffsets.Length + 1);
			}
			else
			{
				laneToSpawnCar = UnityEngine.Random.Range(roadData.leftLaneOffsets.Length + 1, roadData.rightLaneOffsets.Length + roadData.leftLaneOffsets.Length + 1);
			}

		}
		else
		{
			if (!ChooseSpawnLane(out laneToSpawnCar, out trafficDirection)) return;
		}

		bool shouldFlipDirection = trafficDirection == TrafficDirection.Reverse;

		if (trafficDirection == TrafficDirection.Reverse)
		{
			spawnInFront = true;
		}
		else
		{
			spawnInFront = UnityEngine.Random.value > 0.5f;
		}


		spawnPlacement = new RoadPlacement();
		spawnPlacement.targetRoad = roadData;
		spawnPlacement.flipDirection = shouldFlipDirection;
		spawnPlacement.ignoreReversedRoad = true;

		if (spawnPlacement.flipDirection)
		{
			carToSpawn.enableClosePassZone();
		}
		else
		{
			carToSpawn.disableClosePassZone();
		}

		// calculate the bounds of the car
		Bounds bounds = carToSpawn.carOnWorldColliders[0].bounds;
		for (int i = 1; i < carToSpawn.carOnWorldColliders.Length; i++)
		{
			bounds.Encapsulate(carToSpawn.carOnWorldColliders[i].bounds);
		}

		Vector3 halfExtents = bounds.extents;
		halfExtents += new Vector3(0.5f, 0.5f, 1f); // give it some padding

		int iteration = 0;
		bool spawned = false;
		while (iteration++ < 5)
		{
			// choose where to spawn the car
			int spawnNodeIndex = spawnInFront ? spawnInFrontNodeIndex : spawnInRearNodeIndex;
			if (shouldFlipDirection && reverseTrafficMaxSpeed < 50) spawnNodeIndex += 20;
			if (!shouldFlipDirection && forwardTrafficMaxSpeed > 65) spawnNodeIndex -= 10;
			spawnNodeIndex = Mathf.Clamp(spawnNodeIndex, 0, roadData.nodes.Length - 1);

			spawnPlacement.Set(spawnNodeIndex, laneToSpawnCar, this);

			// if no obstacles exist at the spawn point, turn on the vehicle.
			if (!Physics.CheckBox(spawnPlacement.worldPlacement.position, halfExtents, spawnPlacement.worldPlacement.rotation, VehicleLayers))
			{
				spawned = true;
				break;
			}
			else
			{
				// try again next time closer to the couple
				var inc = Mathf.CeilToInt(2f * halfExtents.z);
				if (spawnInFront)
					spawnInFrontNodeIndex -= inc;
				else
					spawnInRearNodeIndex += inc;
			}
		}

		if (!spawned)
		{
			// iteration ends one past the attempt count, so this logs 5.
			PDLogger.LogWarningFormat(this, "Failed to spawn a vehicle after {0} attempts.", iteration - 1);
			return;
		}

		RRCarAIController aiController = carToSpawn.AIController;
		Rigidbody cRigid = carToSpawn.Rigidbody;

		// Cleared before SpawnCar so that it takes the normal traffic branch for a pooled car that
		// last fell as rain.
		aiController.isThisACarRainVehicle = false;

		SpawnCar(carToSpawn, spawnPlacement);

		// If crazy traffic is on, then give the vehicle a random torque, maybe move it in someway?
		if (isTrafficCrazy && UnityEngine.Random.value < 0.25f)
		{
			cRigid.AddRelativeTorque(UnityEngine.Random.onUnitSphere, ForceMode.VelocityChange);
			RoadNode clearNode = roadData.nodes[Mathf.Clamp(spawnInFrontNodeIndex - 58, 0, roadData.nodes.Length - 1)];
			Vector3 directionToLane = clearNode.position - spawnPlacement.worldPlacement.position;
			directionToLane.y = 0;
			directionToLane = directionToLane.normalized;
			cRigid.AddForce(directionToLane * 250, ForceMode.Acceleration);

		}
	}


	#region Car Rain

		/// <summary>
		/// Places the cloud 64 nodes ahead of the first player and 70 units up, tinted when the
		/// camera setting has alpha. Each frame the cloud eases toward a node 64 nodes ahead of the
		/// lead player plus a speed lead. Above speed 80 the lead is round((speed - 80) * 0.2) but
		/// at least 24, so 100 gives 24 and 300 gives 44. Cars drop every 1 to 1.5 s plus the speed
		/// delay.
		/// </summary>
		private IEnumerator SpawnCarRainCars()
		{
			// Set the height of the rain, and let it pick where to go.
			Vector3 spawnHeightDiff = new Vector3(0f, 70f, 0f);
			int distanceInFront = 64;

			carRainCloud.SetActive(true);
			if (RRGameMode.Current.Players[0].rrCamera.Settings.CarRainColor.a > 0)
			{
				carRainCloud.GetComponent<Renderer>().material.SetColor("_TintColor", RRGameMode.Current.Players[0].rrCamera.Settings.CarRainColor);
			}
			int prevIndex = RRGameMode.Current.Players[0].actor.RoadPosition.NextNodeIndex;

			int positionInFrontOfPlayer = Mathf.Clamp(prevIndex + distanceInFront, 1, roadData.nodes.Length - 2);

			carRainCloud.transform.position = roadData.nodes[positionInFrontOfPlayer].position + spawnHeightDiff;

			float timeOfNextAction = 0;
			float timeOfNextDespawn = 3f;
			while (true)
			{
				// figure out where this is supposed to go.
				int indexOfLastPlayer = 0;

				CalculateRoadNodesToSpawnVehicleInFrontAndBehindPlayer();
				int distanceAhead = 0;
				float playerSpeed = furthestPlayer.Bike.Rigidbody.velocity.magnitude;

				if (playerSpeed > 80)
				{
					distanceAhead = Mathf.RoundToInt((playerSpeed - 80) * 0.2f);
					distanceAhead = Mathf.Max(distanceAhead, 24);
				}

				indexOfLastPlayer = furthestPlayer.RoadPosition.NextNodeIndex + distanceInFront + distanceAhead;

				indexOfLastPlayer = Mathf.Clamp(indexOfLastPlayer, 1, roadData.nodes.Length - 2);


				RoadNode nodeData = roadData.nodes[indexOfLastPlayer];
				carRainCloud.transform.position = Vector3.Lerp(carRainCloud.transform.position, nodeData.position + spawnHeightDiff, Time.deltaTime * 0.5f);

				// Turns the cloud to face the camera horizontally while keeping its previous x and
				// z Euler angles.
				Vector3 keepTheX = carRainCloud.transform.localRotation.eulerAngles;
				carRainCloud.transform.LookAt(furthestPlayer.AssociatedPlayer.rrCamera.transform.position);
				carRainCloud.transform.localRotation = Quaternion.Euler(keepTheX.x, carRainCloud.transform.localRotation.eulerAngles.y, keepTheX.z);

				if (Time.time >= timeOfNextDespawn)
				{
					timeOfNextDespawn = Time.time + 3f;
					for (var i = 0; i < pooledCars.Count; i++)
					{
						if (pooledCars[i].IsCarRRActuated)
						{
							CheckIfVehicleNeedsToBeRemoved(pooledCars[i]);
						}
					}
				}

				// spawn cars
				if (Time.time >= timeOfNextAction)
				{
					float timeModifierToSpawn = 0;
					float playerForwardSpeed = furthestPlayer.Bike.ForwardSpeed;
					if (playerForwardSpeed < 20)
					{
						timeModifierToSpawn = 2;
					}
					else if (playerForwardSpeed < 40)
					{
						timeModifierToSpawn = 1;
					}
					else if (playerForwardSpeed < 60)
					{
						timeModifierToSpawn = 0.5f;
					}
					else
					{
						timeModifierToSpawn = 0;

					}

					if (furthestPlayer.Bike.IsKnockedOffBike)
					{
						timeModifierToSpawn = 4f; // how long till the next car pops out.
					}

					timeOfNextAction = Time.time + UnityEngine.Random.Range(1f, 1.5f) + timeModifierToSpawn; // in seconds how long till the next car pops out.

					RRCar carToSpawn = ChooseCarToSpawn();
					if (carToSpawn == null)
					{
						yield return null;
						continue;
					}
					// spawn an individual car
					int laneToSpawnCar;
					TrafficDirection trafficDirection;
					if (!ChooseSpawnLane(out laneToSpawnCar, out trafficDirection))
					{
						yield return null;
						continue;
					}
					bool shouldFlipDirection = trafficDirection == TrafficDirection.Reverse;

					RoadPlacement spawnPlacement = new RoadPlacement();
					spawnPlacement.flipDirection = shouldFlipDirection;
					spawnPlacement.ignoreReversedRoad = true;

					// Cars appear at the target node itself, not at the cloud's eased position;
					// SpawnCar then lifts them 75 units.
					spawnPlacement.Set(roadData, indexOfLastPlayer, laneToSpawnCar, this);
					carToSpawn.AIController.isThisACarRainVehicle = true;

					SpawnCar(carToSpawn, spawnPlacement);

					// Pushes each rain car back along the node direction, toward the approaching
					// players, and gives it a random tumble.
					carToSpawn.Rigidbody.AddForce(-1150f * nodeData.direction, ForceMode.Acceleration);

					carToSpawn.Rigidbody.AddRelativeTorque(8f * UnityEngine.Random.onUnitSphere, ForceMode.VelocityChange);

				}

				yield return null;
			}
		}


	#endregion



	#region helper methods

		/// <summary>
		/// Returns the first car in pool order that is not actuated, or null when every car is on
		/// the road; the counter increases even when null is returned.
		/// </summary>
		private RRCar ChooseCarToSpawn()
		{
			RRCar carToSpawn = null;

			for (int i = 0; i < pooledCars.Count; i++)
			{
				if (!pooledCars[i].IsCarRRActuated)
				{
					carToSpawn = pooledCars[i];
					break;
				}
			}

			numberOfCarsOnTrack++;
			return carToSpawn;
		}

	#endregion


		/// <summary>
		/// Wraps UnityEngine.Debug and prefixes log text with the UTC time as hours, minutes,
		/// seconds and milliseconds. Inside RRTrafficManager the bare name Debug resolves to this
		/// nested class, which is why Unity's class is always written out in full.
		/// </summary>
		public class Debug
		{
			private static string getTimestamp()
			{
				return System.DateTime.UtcNow.ToString("HH:mm:ss.fff: ");
			}
			public static void Log(object obj, Object context = null)
			{
				if (context == null)
					UnityEngine.Debug.Log(getTimestamp() + obj);
				else
					UnityEngine.Debug.Log(getTimestamp() + obj, context);
			}

			public static void LogError(object obj, Object context = null)
			{
				if (context == null)
					UnityEngine.Debug.LogError(getTimestamp() + obj);
				else
					UnityEngine.Debug.LogError(getTimestamp() + obj, context);
			}

			public static void LogWarning(object obj, Object context = null)
			{
				if (context == null)
					UnityEngine.Debug.LogWarning(getTimestamp() + obj);
				else
					UnityEngine.Debug.LogWarning(getTimestamp() + obj, context);
			}
			/// <summary>
			/// Exceptions are passed through without a timestamp.
			/// </summary>
			public static void LogException(System.Exception exception, Object context = null)
			{
				UnityEngine.Debug.LogException(exception, context);
			}

			public static bool developerConsoleVisible
			{
				get
				{
					return UnityEngine.Debug.developerConsoleVisible;
				}
				set
				{
					UnityEngine.Debug.developerConsoleVisible = value;
				}
			}

			public static bool isDebugBuild
			{
				get
				{
					return UnityEngine.Debug.isDebugBuild;
				}
			}

			public static void DrawLine(Vector3 start, Vector3 end, Color? color = null, float duration = 0, bool depthTest = true)
			{
				// A missing color defaults to white.
				Color _color = color == null ? Color.white : color.Value;
				UnityEngine.Debug.DrawLine(start, end, _color, duration, depthTest);
			}
			public static void DrawRay(Vector3 start, Vector3 dir, Color? color = null, float duration = 0, bool depthTest = true)
			{
				Color _color = color == null ? Color.white : color.Value;
				UnityEngine.Debug.DrawRay(start, dir, _color, duration, depthTest);
			}

			public static void Break()
			{
				UnityEngine.Debug.Break();
			}

			public static void DebugBreak()
			{
				UnityEngine.Debug.DebugBreak();
			}

			public static void ClearDeveloperConsole()
			{
				UnityEngine.Debug.ClearDeveloperConsole();
			}
		}
	}
