/*
 * Drives a car to ram one rider picked at random when the scene initializes. Each physics step it
 * first checks whether to warp the car ahead of the leading rider. It then idles the steering if
 * the target is knocked off and cuts throttle when the car lies behind the target. Otherwise it
 * drives at the throttle read from RRRunOverPlayerCar and steers toward the target. The warp
 * cooldown is static, so a warp by any car using this controller delays warps by every other one.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using BradaNo.Tools;

public class RRAdvancedCarRunOverTargetAIController : RRCarAIController
{
	// RR SCALE CONSTANTS
	private static float momentOfMostRecentWarpBack = float.MinValue;
	const float DistanceBehindPlayersToWarpBackInFront = 300f;
	const float MinTimeBetweenWarpBacks = 6f;

	Transform targetToRunOverTransform;
	RRBike targetToRunOverBike;

	float throttle;

	[Tooltip("This variable is set in the ActorAISetupScript on this actor.")]
	public RRParticipant.Allegiance myAllegiance = RRParticipant.Allegiance.AITeamOne;

	const int RoadNodesAheadOfFarthestPlayerToWarpCar = 62;
	const float SteeringAbilityMultiplier = 0.65f; // cap on steering amount - to avoid robotic AI movements

	public Transform TargetToRunOverTransform
	{
		get { return targetToRunOverTransform; }
	}

	void FixedUpdate()
	{
		if (AssociatedCar.suspendUpdates)
		{
			return;
		}

		RunOverPlayerCarBehavior();
	}

	protected override void AttemptRRInitializeCarAI(RRCar car)
	{
		base.AttemptRRInitializeCarAI(car);

		// turn on LOD for RRAdvancedCar
		car.isAnAdvancedCar = true;

	}

	// this is where we want to place the initialization tasks that need the road node array to be ready
	protected override void AttemptRRInitializeAICarForScene()
	{
		roadData = RRSceneManager.Instance.mainRoad;

		// turn on LOD for RRAdvancedCar
		AssociatedCar.isAnAdvancedCar = true;

		// handle setting throttle
		RRRunOverPlayerCar roc = AssociatedCar.GetComponent<RRRunOverPlayerCar>();
		if (roc)
		{
			// If the component is missing, throttle stays 0 and the car never accelerates.
			throttle = AssociatedCar.GetComponent<RRRunOverPlayerCar>().maxSpeedPercentage;
		}
		else
		{
			Debug.LogError("!!!!RRAdvancedRunOverTarget AI controller given to a car that doesn't have the RRRunOverPlayerCar component!", AssociatedCar.gameObject);
		}

		// handle targeting player
		targetToRunOverBike = RRGameMode.Current.Players[Random.Range(0, RRGameMode.Current.Players.Count)].actor.Bike;
		targetToRunOverTransform = targetToRunOverBike.AssociatedActor.VehicleTransform;
	}

	public override void DetermineRoadNodesInFrontAndBehindCar(bool whatever = false)
	{
		// must be overwritten, but can remain empty
	}


	void RunOverPlayerCarBehavior()
	{
		// This is the car's position in the target's local frame. Its z is the offset along the
		// target's forward axis, and its squared magnitude is the squared distance between them.
		Vector3 relativePositionOfTarget = targetToRunOverTransform.InverseTransformPoint(AssociatedCar.Transform.position);

		// warp back in front of player if they've fallen too far behind
		if (Time.time > momentOfMostRecentWarpBack + MinTimeBetweenWarpBacks && relativePositionOfTarget.sqrMagnitude > DistanceBehindPlayersToWarpBackInFront * DistanceBehindPlayersToWarpBackInFront && RRUtility.IsPointNotOnCamera_Simple(AssociatedCar.Transform.position))
		{
			// The distance test compares squares (300 squared is 90000) and ignores direction. The
			// timestamp is stored before warping.
			momentOfMostRecentWarpBack = Time.time;
			WarpCarInFrontOfAllPlayers();
		}

		// check if the target has been knocked off their bike
		if (targetToRunOverBike.IsKnockedOffBike)
		{
			AssociatedCar.steer = 0f;
			return;
		}

		// determine if the car is ahead of the target, if so stop throttle
		if (relativePositionOfTarget.z < 0f)
		{
			// This branch runs when the car lies behind the target along the target's forward
			// axis.
			AssociatedCar.steer = 0f;
			AssociatedCar.throttle = 0f;
			return;
		}

		// go full throttle hot diggity daaann
		AssociatedCar.throttle = throttle;

		// This is the target's position in the car's own frame: x is the sideways offset and z is
		// the offset ahead.
		Vector3 relativePositionOfYourself = AssociatedCar.Transform.InverseTransformPoint(targetToRunOverTransform.position);
		// if player is to the side, don't go crazy crazy
		if (relativePositionOfYourself.z < 1)
		{
			// When the target is level with or behind the car (z below 1), the steer is 0.65
			// toward the side the target is on.
			AssociatedCar.steer = Mathf.Sign(relativePositionOfYourself.x) * SteeringAbilityMultiplier;
		}
		// if player is further ahead, focus on steering
		else
		{
			// The sideways offset is clamped to [-1, 1] and then scaled. For example, x=3 gives
			// 0.65 and x=-0.4 gives -0.26.
			AssociatedCar.steer = Mathf.Min(Mathf.Max(relativePositionOfYourself.x, -1f), 1f) * SteeringAbilityMultiplier;
		}
	}

	// warp the car onto the road ahead of the farthest player, facing the target
	private void WarpCarInFrontOfAllPlayers()
	{
		int myRoadPos = 5;
		int farthestPlayerRoadPosNodeIndex = 0;
		float moveFowardAmtScalar = 0f;
		ReadOnlyCollection<RRPlayer> players = RRGameMode.Current.Players;
		for (int i = 0; i < players.Count; i++)
		{
			// A player must beat the current best strictly, so on ties the first player wins. A
			// player at node 0 never sets the speed scalar.
			int roadPos = players[i].actor.RoadPosition.NextNodeIndex;

			if (roadPos > farthestPlayerRoadPosNodeIndex)
			{
				farthestPlayerRoadPosNodeIndex = roadPos;
				moveFowardAmtScalar = Mathf.Clamp(players[i].actor.Bike.ForwardSpeed, 1, 100);
			}
		}
		RoadNode[] nodesToGetPositionAndRotation = RRSceneManager.Instance.mainRoadWithAltPaths.nodes;
		// For example, with the farthest rider at node 100 moving at speed 50:
		// ceil(20*50*0.01)=10, so 100+62+10=172. The result is then clamped to [6, Length-2].
		myRoadPos = Mathf.Clamp(farthestPlayerRoadPosNodeIndex + RoadNodesAheadOfFarthestPlayerToWarpCar + Mathf.CeilToInt(20f * moveFowardAmtScalar * .01f), 6, nodesToGetPositionAndRotation.Length - 2);
		Vector3 nodePosition = nodesToGetPositionAndRotation[myRoadPos].position;
		
		Vector3 lookDirection = TargetToRunOverTransform.position - nodePosition;

		AssociatedCar.Transform.position = nodePosition;
		// The car faces the target and uses the node's normal as its up vector.
		AssociatedCar.Transform.rotation = Quaternion.LookRotation(lookDirection, nodesToGetPositionAndRotation[myRoadPos].normal);
	}
}
