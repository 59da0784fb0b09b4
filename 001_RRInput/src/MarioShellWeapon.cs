/*
 * Drives one thrown shell after SetUpShellWeapon configures it. Update steers the rigidbody each
 * frame by overwriting its velocity: red shells fly straight at the target, while blue shells
 * first follow the main road's nodes and switch to direct flight once within two nodes of the
 * target. When a shell gets within 2 units, it is parented to the target's body collider, kills
 * the target, knocks it off the bike and destroys itself in the same frame. Red shells also
 * explode on collision or trigger contact, damaging health colliders through the owner's combat
 * script or blasting cars. They ignore road, terrain, the first player's own colliders and rider
 * head areas.
 */
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// This handles the flight path and explosion area of an individual mario shell (missile)
/// </summary>
public partial class MarioShellWeapon : MonoBehaviour
{

	public ShellType shellType;
	/// <summary>
	/// Selects which movement branch Update runs.
	/// </summary>
	ShellState shellState;
	
	public MarioShellCombatController associatedCombatController;
	public RRActor associatedActor;
	RRActor actorToHeatSeakTo;
	public Rigidbody myRigidbody;
	float shellSpeed;

	/// <summary>
	/// Update does nothing until SetUpShellWeapon sets this, so a shell that is added but never set
	/// up stays inert.
	/// </summary>
	bool shellIsSetUp;

	public AudioSource hitSomethingAudio;

	/// <summary>
	/// Created only for blue shells, in SetUpShellWeapon.
	/// </summary>
	RoadPosition blueShellRoadPosition;
	
	protected float turnAmountDriveOnPath;

	protected int currentLookAheadIndex; //Index on road, not on array of look-ahead
	
	protected RoadData roadData;
	protected float roadRadius;
	
	public enum ShellType
	{
		RED_SHELL,
		BLUE_SHELL
	}

	/// <summary>
	/// Optional; without a target, Update returns before steering, so the shell keeps whatever
	/// motion it was released with.
	/// </summary>
	public void SetActorToHit(RRActor actorToHit)
	{
		actorToHeatSeakTo = actorToHit;
	}
	
	public void SetUpShellWeapon(ShellType newShellType, Rigidbody shellRigidbody, RRActor weaponAssociatedActor, MarioShellCombatController weaponCombatController)
	{
		shellType = newShellType;
		myRigidbody = shellRigidbody;

		if (shellType == ShellType.BLUE_SHELL)
		{
			// Blue shells travel at 130 units per second against 100 for red, because Update sets
			// velocity to direction times this speed.
			shellSpeed = 130f;
			shellState = ShellState.MOVING_ALONG_ROAD_TOWARDS_ENEMY;
			blueShellRoadPosition = new RoadPosition(RRSceneManager.Instance.mainRoad.nodes);
			roadData = RRSceneManager.Instance.mainRoad;
			roadRadius = roadData.baseRoadWidth;
			// A full-road search seeds the tracker from the release point; later frames search
			// only a window around it.
			DetermineRoadNodesInFrontAndBehindShell(true);
		}
		else
		{
			shellSpeed = 100f;
			shellState = ShellState.FLYING_DIRECTLY_AT_ENEMY;
		}

		associatedActor = weaponAssociatedActor;
		associatedCombatController = weaponCombatController;

		shellIsSetUp = true;
	}


	private void Update()
	{
		if (!shellIsSetUp)
		{
			return;
		}

		if (actorToHeatSeakTo == null)
		{
			return;
		}

		if (shellState == ShellState.FLYING_DIRECTLY_AT_ENEMY)
		{
			//Flight Path
			Vector3 distanceVector = actorToHeatSeakTo.Bike.bikeTransform.position - myRigidbody.position;
			Vector3 unityEnginePositionVector = (distanceVector).normalized * shellSpeed;
			// Velocity is replaced every frame rather than accelerated, so the shell turns at once
			// toward the bike's current position.
			myRigidbody.velocity = unityEnginePositionVector;

			//State switching
			if (distanceVector.sqrMagnitude < 4)
			{
				// A squared distance under 4 means within 2 units; the shell then rides on the
				// target's main body collider.
				transform.parent = actorToHeatSeakTo.RiderAttributes.mainBodyCollider.transform;
				shellState = ShellState.ON_ENEMY_TRANSFORM;
				// Stored for the MoveTowards step below, which runs in this same frame because
				// that check is a separate if.
				previousLocalPosition = transform.localPosition;
			}
		}
		else if (shellState == ShellState.MOVING_ALONG_ROAD_TOWARDS_ENEMY)
		{
			//First, get forward and prev for shell, using limited accuracy search relative to other roads
			DetermineRoadNodesInFrontAndBehindShell(false);

			//Flight Path
			Vector3 targetPosition = roadData.nodes[blueShellRoadPosition.NextNodeIndex].position + Vector3.up * 3f;
			Vector3 distanceVector = targetPosition - myRigidbody.position;
			Vector3 unityEnginePositionVector = (distanceVector).normalized * shellSpeed;
			myRigidbody.velocity = unityEnginePositionVector;

			//State switching
			int distanceFromEnemyOnTrack = actorToHeatSeakTo.RoadPosition.NextNodeIndex - blueShellRoadPosition.NextNodeIndex; 
			// Example: target next node 40 and shell next node 38 give 2, which is below 3, so
			// direct flight starts on the next frame.
			if (Mathf.Abs(distanceFromEnemyOnTrack) < 3) //This number may be subject to change
			{
				shellState = ShellState.FLYING_DIRECTLY_AT_ENEMY;
			}
		}

		if (shellState == ShellState.ON_ENEMY_TRANSFORM)
		{
			// Moves at most 0.02 units toward the parent's origin; the shell is destroyed at the
			// end of this same frame, so this step happens once.
			Vector3 newPositionOnHead = Vector3.MoveTowards(previousLocalPosition, Vector3.zero, 0.02f);
			transform.localPosition = newPositionOnHead;
			previousLocalPosition = newPositionOnHead;
			actorToHeatSeakTo.HealthTracker.SetCurrentHealth(0f);
			// The fall-off routine runs on the bike, which outlives the destroyed shell.
			actorToHeatSeakTo.Bike.StartCoroutine(actorToHeatSeakTo.Bike.FallOffBikeFromBeatDown());
			Destroy(gameObject);
		}
	}


	void OnCollisionEnter(Collision collision)
	{
		// Blue shells ignore collisions and finish only through the ON_ENEMY_TRANSFORM path in
		// Update.
		if (shellType == ShellType.RED_SHELL)
		{
			//Check to not hurt the road; this will stop the bomb from exploding when it hits the ground
			if (collision.gameObject.GetComponent<TAGSubstanceTerrain>() ||
			    collision.gameObject.GetComponent<TAGSubstanceRoad>())
			{
				return;
			}
				
			// All contacts are checked for the first player's own colliders before any damage, so
			// touching the thrower anywhere cancels the whole hit.
			foreach (ContactPoint contactPoint in collision.contacts)
			{
				//Check to make sure bomb doesn't hurt us
				for (int eachSelfRTL = 0; eachSelfRTL < RRGameMode.Current.Players[0].actor.UnchangingElements.myDontHurtSelfScript.selfColliders.Length; eachSelfRTL++)
				{
					if (RRGameMode.Current.Players[0].actor.UnchangingElements.myDontHurtSelfScript.selfColliders[eachSelfRTL] == contactPoint.otherCollider)
					{
						return;
					}
				}
			}

			foreach (ContactPoint contactPoint in collision.contacts)
			{
				Collider otherCollider = contactPoint.otherCollider;

				if (otherCollider.GetComponent<TAGRiderHeadArea>())
				{
					// Head-area contacts are skipped so that another contact on the same body can
					// be used.
					continue;
				}

				//Check to determine whether you hit something with health
				HPColliderScript hitCollider = otherCollider.GetComponent<HPColliderScript>();
				if (hitCollider != null && hitCollider.HealthTracker != null)
				{
					ActorHealthTracker hitActorHealthTracker =
						hitCollider.HealthTracker.GetComponent<ActorHealthTracker>();
					if (hitActorHealthTracker != null)
					{
						// The knock-off starts only when the health tracker has an
						// ActorHealthTracker; damage below is applied either way.
						hitActorHealthTracker.AssociatedActor.Bike.StartCoroutine(hitActorHealthTracker.AssociatedActor.Bike
							.FallOffBikeFromExplosion(transform.position));
					}

					ApplyExplosionDamage(otherCollider);
					Destroy(gameObject);
					// Stops at the first health contact, so one collision damages only once.
					return;
				}

				//Check to see if you hit a car
				RRCarReferences bombDriveCarReferences = otherCollider.GetComponent<RRCarReferences>();
				if (bombDriveCarReferences != null)
				{
					Rigidbody driveCarBomb = bombDriveCarReferences.Rigidbody;
					if (driveCarBomb != null)
					{
						ExplosionActOnCar(driveCarBomb.GetComponent<CarMainColliderScript>());
						// There is no return here; Destroy takes effect at frame end, so later
						// contacts in this loop are still examined.
						Destroy(gameObject);
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider thingThatEnteredTrigger)
	{
		// Same checks as the collision path, applied to a single trigger collider.
		if (shellType == ShellType.RED_SHELL)
		{
			//Check to not hurt the road/terrain
			if (thingThatEnteredTrigger.gameObject.GetComponent<TAGSubstanceTerrain>() ||
			    thingThatEnteredTrigger.gameObject.GetComponent<TAGSubstanceRoad>())
			{
				return;
			}

			//Check to make sure bomb doesn't hurt us
			for (int eachSelfRTL = 0;
				eachSelfRTL < RRGameMode.Current.Players[0].actor.UnchangingElements.myDontHurtSelfScript.selfColliders.Length;
				eachSelfRTL++)
			{
				if (RRGameMode.Current.Players[0].actor.UnchangingElements.myDontHurtSelfScript.selfColliders[eachSelfRTL] ==
				    thingThatEnteredTrigger)
				{
					return;
				}
			}

			if (thingThatEnteredTrigger.GetComponent<TAGRiderHeadArea>())
			{
				return;
			}

			//Check to determine whether you hit something with health
			HPColliderScript hitCollider = thingThatEnteredTrigger.GetComponent<HPColliderScript>();
			// This branch does not return, so a collider carrying both health and car references
			// is handled by both branches.
			if (hitCollider != null && hitCollider.HealthTracker != null)
			{
				ActorHealthTracker hitActorHealthTracker =
					hitCollider.HealthTracker.GetComponent<ActorHealthTracker>();
				if (hitActorHealthTracker != null)
				{
					hitActorHealthTracker.AssociatedActor.Bike.StartCoroutine(hitActorHealthTracker.AssociatedActor.Bike
						.FallOffBikeFromExplosion(transform.position));
				}

				ApplyExplosionDamage(thingThatEnteredTrigger);
				Destroy(gameObject);
			}

			//Check to see if you hit a car
			RRCarReferences bombDriveCarReferences = thingThatEnteredTrigger.GetComponent<RRCarReferences>();
			if (bombDriveCarReferences != null)
			{
				Rigidbody driveCarBomb = bombDriveCarReferences.Rigidbody;
				if (driveCarBomb != null)
				{
					ExplosionActOnCar(driveCarBomb.GetComponent<CarMainColliderScript>());
					Destroy(gameObject);
				}
			}
		}
	}
	
	void ExplosionActOnCar(CarMainColliderScript carMainColliderScript)
	{
		if (carMainColliderScript != null)
		{
			carMainColliderScript.AllCarPartsShouldPopOffFromExplosion();
			hitSomethingAudio.RRPlay(true);

			Rigidbody carRigidBody = carMainColliderScript.GetComponent<Rigidbody>();
			RRAdvancedCar carTrunkScript = carMainColliderScript.GetComponent<RRAdvancedCar>();
			// A destroyed car gets angular drag 0.7 and no linear drag before the blast below.
			if (carTrunkScript != null && carTrunkScript.HealthTracker.isAlive == false)
			{
				carRigidBody.angularDrag = 0.7f;
				carRigidBody.drag = 0;
			}

			// Force scales with mass, giving every car the same velocity change; a 1200 kg car
			// gets 24000, applied within radius 5 with upwards modifier 5.
			float massBasedExplosionForce = 20f * carRigidBody.mass;
			carRigidBody.AddExplosionForce(massBasedExplosionForce, transform.position, 5f, 5f);
		}
	}

	void ApplyExplosionDamage(Collider colliderThatExplosionHit)
	{
		// Damage goes through the owner's combat script, with the droppable weapon as its source,
		// so nothing is applied when the shell has no owner.
		if (associatedActor != null)
		{
			associatedActor.UnchangingElements.myGeneralCombatScript.AttemptToDamageTarget(colliderThatExplosionHit,
				associatedCombatController.marioShellDroppableWeapon);
		}
	}

	public virtual void DetermineRoadNodesInFrontAndBehindShell(bool searchAllNodes)
	{
		currentPosition = myRigidbody.position;
		forwardDirection = transform.forward;
		//Check whether or not we should do a full-tiling search or limiting the road search to say prev - 8 to next + 8 range, for efficiency
		int startIndex = 0; int finishIndex = roadData.nodes.Length - 1;
		if (!searchAllNodes)
		{
			startIndex = Mathf.Clamp(blueShellRoadPosition.PrevNodeIndex - 8, 0, roadData.nodes.Length - 1);
			finishIndex = Mathf.Clamp(blueShellRoadPosition.NextNodeIndex + 8, 0, roadData.nodes.Length - 1);
		}
		
		// A one-node window leaves the tracker unchanged.
		if(startIndex == finishIndex)
		{
			return;
		}
		
		// The bounds are ordered before the search in case the clamped start lies past the clamped
		// end.
		if(startIndex > finishIndex)
		{
			int temp = startIndex;
			startIndex = finishIndex;
			finishIndex = temp;
		}
		
		int closestIndex = RRUtility.FindClosestRoadNode(currentPosition, roadData.nodes, startIndex, finishIndex);
		// The closest node in the window and the shell's heading go to the tracker whose
		// NextNodeIndex Update steers toward.
		blueShellRoadPosition.UpdatePosition(currentPosition, forwardDirection, closestIndex, false, null);
	}

	private enum ShellState
	{
		FLYING_DIRECTLY_AT_ENEMY,
		ON_ENEMY_TRANSFORM,
		MOVING_ALONG_ROAD_TOWARDS_ENEMY
	}
}
