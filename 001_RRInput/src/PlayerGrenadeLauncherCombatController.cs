/*
 * Runs a player's grenade launcher. Each frame it reads fire input, spawns a physical grenade that
 * carries the bike's velocity and, for nearby targets, sets off the explosion at once at a
 * crosshair raycast hit and removes the grenade shortly after. Online, the shooter waits until the
 * grenade has pulled away from the bike, back-projects its launch point and sends that with the
 * velocity. Receiving clients rebuild the grenade in Online_MultiplayerFireGrenade, advanced along
 * a ballistic path by the latency. StartupWeapon must run before Update, which otherwise disables
 * the component, and mostRecentProjectileFired is overwritten by every shot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerGrenadeLauncherCombatController : PlayerProjectileWeaponCombatController
{
	/// <summary>
	/// Layers for the raycast along the path a networked grenade covered before this client learned
	/// of the shot.
	/// </summary>
	public LayerMask OnlineRayTraceCollidableLayers;
	
	[Tooltip("For the first few meters of our grenade launcher shot, we'll just draw a raytrace straight down the line of the crosshair to determine where we hit. This helps account for the fact that physics often don't update fast enough to catch grenade collisions.")]
	[SerializeField] float ShortRangeRayTraceDistance = 20;

	[Tooltip ("When we do our short range raytrace on our grenade launcher, these are the layers that we'll collide with.")]
	[SerializeField] LayerMask RayTraceCollidableLayers;
	

	/// <summary>
	/// Firing is blocked until Time.time passes this value. It starts far in the past, and
	/// StartupWeapon resets it to enforce the delay after the weapon is drawn.
	/// </summary>
	float currentGunNextShotAllowedTimer = -10000;

	protected PhysicalProjectileWeapon myPhysicalProjectileWeapon;
	protected Grenade mostRecentProjectileFired;
	/// <summary>
	/// Set by FirePhysicalGrenade in online mode and cleared by Update once the launch has been
	/// sent.
	/// </summary>
	bool justShotGrenadeAndNeedToSendInfoToOnlineClients = false;
	float timeGrenadeWasFired;

	const float TimeAfterRaytraceHitToMakeGrenadeGoAway = 0.05f;
	const float TimeAfterStartEjectAnimationToCreateEmptyCartridge = 0.16f;

	/// <summary>
	/// Lets an older crosshair coroutine see that a newer hit superseded it.
	/// </summary>
	float momentOfMostRecentCursorChange;
	const float DurationToChangeCrosshairAfterAHit = 0.5f;

	public PlayerGrenadeLauncherCombatController():base()
	{
		// Given in the grenade's local axes: x right, y up, z forward.
		grenadePhysProjectileInitForce = new Vector3(0f,7,10000f);
	}

	protected override void Update () {
		// Everything below depends on fields that StartupWeapon assigns.
		if(IsWeaponStartedUp == false)
		{
			PDLogger.LogWarning(this, "Setup-A weapon script is doing its Update() but somehow hasn't been started up. It's probably free-standing in the scene. Disabling this script now.");
			this.enabled = false;
			return;
		}

		base.Update();

		// The send waits until the grenade moves more than 50 units per second relative to the
		// bike (sqrMagnitude above 2500). Until then its velocity is little more than the bike's,
		// because the launch force has not yet taken effect.
		if(justShotGrenadeAndNeedToSendInfoToOnlineClients && mostRecentProjectileFired != null)
		{
			Vector3 currentGrenadeVelocity = mostRecentProjectileFired.GetComponent<Rigidbody>().velocity;
			bool justShotVelocityIsLargerThanBikeVelocity = (currentGrenadeVelocity - associatedPlayer.actor.Bike.Rigidbody.velocity).sqrMagnitude > 2500f;
			if(justShotVelocityIsLargerThanBikeVelocity)
			{
				float timeElapsedSinceGrenadeShot = Time.time - timeGrenadeWasFired;
				// Linear back-projection, ignoring gravity. For example, a grenade at z=100 moving
				// at 80 units per second, 0.25 s after firing, is sent with position z=80.
				Vector3 positionUsedBackWhenPlayerFiredGrenade = mostRecentProjectileFired.transform.position - timeElapsedSinceGrenadeShot  *  currentGrenadeVelocity;
				associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdFireGrenadeLauncher(positionUsedBackWhenPlayerFiredGrenade,currentGrenadeVelocity);	
				justShotGrenadeAndNeedToSendInfoToOnlineClients = false;
			}
		}

		CheckForGrenadeLauncherFire();
	}

	public bool ExplosionAlreadyHappenedDueToRayTraceHit {get; private set;}
	
	public override void StartupWeapon ()
	{
		base.StartupWeapon();
		myPhysicalProjectileWeapon = GetComponent<PhysicalProjectileWeapon>();
		bikeRigidbody = associatedPlayer.actor.Bike.Rigidbody;
		currentGunNextShotAllowedTimer = Time.time + timePlayerHasToWaitBeforeHeCanFireRightAfterHePullsOutWeapon;
	}

	void FirePhysicalGrenade(bool rayTraceHitCausedExplosion)
	{
		PhysicalProjectileWeapon myPhysicalProjectileWeapon = (weapon as PhysicalProjectileWeapon);
		// Aims from the muzzle at the line-of-fire end point and spawns 2 units ahead of the tip
		// along that direction.
		Vector3 directionGrenadeShouldGo = (lineOfFireEndPoint.position - projectileWeapon.WeaponTip.position).normalized;
		mostRecentProjectileFired = Instantiate(myPhysicalProjectileWeapon.PhysicalProjectile, projectileWeapon.WeaponTip.position + directionGrenadeShouldGo * 2f, Quaternion.identity);
		mostRecentProjectileFired.WeaponThatGrenadeCameFrom = weapon;
		Transform grenadeTransform = mostRecentProjectileFired.transform;
		grenadeTransform.forward = directionGrenadeShouldGo;

		//Apply the grenade's initial force.
		Vector3 grenadeFinalPhysProjectileInitForce = grenadeTransform.right 	* grenadePhysProjectileInitForce.x
														+ grenadeTransform.up	* grenadePhysProjectileInitForce.y
														+ grenadeTransform.forward 	* grenadePhysProjectileInitForce.z;
		//ONLY add bike's velocity to the front-back direction (forward dir.) as well as left-right (right dir.) if we are not in the air. First, we find the vertical component of the bike's velocity.
		if(associatedPlayer.actor.Bike.FrontWheelState != RRBike.WheelStates.IN_AIR && associatedPlayer.actor.Bike.RearWheelState != RRBike.WheelStates.IN_AIR)
		{
			// Only while both wheels are down. For example, a bike velocity of (0,3,20) with the
			// grenade's up axis equal to world up starts the grenade at (0,0,20).
			Vector3 verticalComponentOfBikeVelocity = grenadeTransform.up * Vector3.Dot(bikeRigidbody.velocity, grenadeTransform.up);
			mostRecentProjectileFired.GetComponent<Rigidbody>().velocity = bikeRigidbody.velocity - verticalComponentOfBikeVelocity;
		}
		else
			mostRecentProjectileFired.GetComponent<Rigidbody>().velocity = bikeRigidbody.velocity;	
		// With ForceMode.Acceleration the force ignores mass and acts for one physics step. With
		// the default 0.02 s step, a z of 10000 adds about 200 units per second forward.
		mostRecentProjectileFired.GetComponent<Rigidbody>().AddForce(grenadeFinalPhysProjectileInitForce,ForceMode.Acceleration);

		// A shot already settled by the raycast is never sent, so remote clients don't spawn it.
		if(OnlineMultiplayerController.onlineModeOn && !rayTraceHitCausedExplosion)
		{
			justShotGrenadeAndNeedToSendInfoToOnlineClients = true;
			timeGrenadeWasFired = Time.time;
		}
	}
		
	protected void CheckForGrenadeLauncherFire()
	{
		// Actors driven over the network take no local input. Their shots arrive through
		// Online_MultiplayerFireGrenade.
		if (associatedPlayer.actor.Bike.IsKnockedOffBike) 
		{
			return;
		}	
			
		
		if (OnlineMultiplayerController.onlineModeOn && associatedPlayer.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{
			return;
		}


		// The cooldown is a timestamp, so holding a button fires again as soon as
		// minTimeBetweenShots has passed.
		if (Time.time > currentGunNextShotAllowedTimer) 
		{
			if(actorController.Fire.Pressed || actorController.AttackLeft.Pressed || actorController.AttackRight.Pressed)
			{
				DecrementRoundsRemaining();

				currentGunNextShotAllowedTimer = Time.time + projectileWeapon.minTimeBetweenShots;
				riderAnimScript.GunRecoil(projectileWeapon.RecoilAnimationPercent);

				//Trigger audio (outside of animation) if there is any.
				projectileWeapon.SingleShotFireAudioSources.ChooseRandomAudioSource().RRPlay();	

				//Camera shake
				CameraShakeScriptNoCoroutines currentCameraShakeScript = associatedPlayer.rrCamera.CameraShake;
				if(currentCameraShakeScript != null)
				{
					currentCameraShakeScript.DoShakeSimple(NumberOfCameraShakesPerShot, new Vector3(0.2f,0.5f,1.1f), CameraShakeTranslateMultiplier, CameraShakeSpeed);
				}
				actorController.SetRumble(0.1f,0.45f);
				
				//Fire
				projectileWeapon.MuzzleFlashPrefab.Play ();
				// The raycast runs before the spawn because its result decides the network send.
				// It also matters for cleanup: the destroy coroutine reads
				// mostRecentProjectileFired 0.05 s later, and by then it points to the grenade
				// spawned on the next line.
				bool rayTraceCausedTheExplosion = CheckForCloseRangeGrenadeHitViaRaytrace ();
				FirePhysicalGrenade(rayTraceCausedTheExplosion);
						
				
				StartCoroutine(WaitThenPlayCockGun());
			}
		}
	}

	//While the grenade launcher is fast enough to register collisions with things at long distances, at short distances (less than 20 meters away) it's often slow enough to not register direct hits with enemies and the world. Therefore, within a certain distance it's often helpful to check using a raytrace where the crosshair shoulder be, and just automatically make the grenade land there.
	bool CheckForCloseRangeGrenadeHitViaRaytrace()
	{
		Transform cameraTransform = associatedPlayer.rrCamera.transform;
		// The ray starts along the camera's forward axis, offset by the distance that method
		// returns. It reaches at most ShortRangeRayTraceDistance past that point.
		Vector3 rayOrigin = cameraTransform.position + cameraTransform.forward * DetermineDistanceFromCameraToLineOfFireOriginPoint();
		Vector3 rayDir = cameraTransform.forward;
		RaycastHit hitInfo = new RaycastHit();
		// A hit on one of the shooter's own colliders counts as a miss, and the grenade flies on
		// physically.
		if (Physics.Raycast(rayOrigin, rayDir, out hitInfo, ShortRangeRayTraceDistance, RayTraceCollidableLayers) && !dontHurtSelfScript.selfColliders.Contains(hitInfo.collider))
		{
			ExplosionAlreadyHappenedDueToRayTraceHit = true;
			DetonateGrenadeAtRayTraceCollisionPoint (hitInfo.point);	
		}
		else
		{
			ExplosionAlreadyHappenedDueToRayTraceHit = false;
			// collider is set here only when the ray struck one of the shooter's own colliders.
			if (hitInfo.collider)
			{
				PDLogger.Log ("SELF COLLIDER HIT. = " + hitInfo.collider.name);
			}
		}
		return ExplosionAlreadyHappenedDueToRayTraceHit;
	}

	public void DetonateGrenadeAtRayTraceCollisionPoint(Vector3 collisionPoint)
	{
		ExplosionScript explosionPrefab = myPhysicalProjectileWeapon.PhysicalProjectile.Explosion;
		// The explosion comes from the spawn pool. Weapon and damage cap must be set before
		// Explode reads them.
		var pdPoolObjectAsExplosionScript = RRSpawnPool.Instance.Spawn(explosionPrefab, collisionPoint,new Quaternion(0f,0f,0f,0f), true) as ExplosionScript;
		pdPoolObjectAsExplosionScript.associatedWeapon = weapon;
		pdPoolObjectAsExplosionScript.maxExplosionDamage = myPhysicalProjectileWeapon.MaxExplosionBaseDamagePts;
		pdPoolObjectAsExplosionScript.Explode();
		StartCoroutine(WaitAndThenDestroyGrenadeProjectile());
	}

	public void OnlineMakeExplosion(Vector3 explosionPoint)
	{
		ExplosionScript explosionPrefab = myPhysicalProjectileWeapon.PhysicalProjectile.Explosion;
		var pdPoolObjectAsExplosionScript = RRSpawnPool.Instance.Spawn(explosionPrefab, explosionPoint,new Quaternion(0f,0f,0f,0f), true) as ExplosionScript;
		// Flagged as coming from the network. Unlike the raycast path, this removes no grenade.
		pdPoolObjectAsExplosionScript.online_explosionSentFromNetwork = true;
		pdPoolObjectAsExplosionScript.associatedWeapon = weapon;
		pdPoolObjectAsExplosionScript.maxExplosionDamage = myPhysicalProjectileWeapon.MaxExplosionBaseDamagePts;
		pdPoolObjectAsExplosionScript.Explode();
	}

	IEnumerator WaitAndThenDestroyGrenadeProjectile()
	{
		yield return new WaitForSeconds(TimeAfterRaytraceHitToMakeGrenadeGoAway);
		// Unity's null check also covers a grenade that was already destroyed.
		if(mostRecentProjectileFired)
		{
			mostRecentProjectileFired.DestroyGrenadeAndDetachSmokeTrail();
		}
	}
		
	IEnumerator WaitThenPlayCockGun()
	{
		// For a 1 s shot interval, the cock animation starts at 0.6 s and the shell ejects at 0.76
		// s, before the next shot is allowed.
		yield return new WaitForSeconds(projectileWeapon.minTimeBetweenShots * 0.6f);
		riderAnimScript.CockGrenadeLauncher();

		yield return new WaitForSeconds(TimeAfterStartEjectAnimationToCreateEmptyCartridge);

		if (projectileWeapon.GunCockAudioSource) projectileWeapon.GunCockAudioSource.RRPlay();
		projectileWeapon.EjectExpendedShell();
	}

	public void Online_MultiplayerFireGrenade(Vector3 newPosition, Vector3 grenadeVelocity, float latencyFromShootersComputer)
	{
		// Latency can't be measured until the local player exists, so the shot is dropped.
		if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) return;

		//First we find out when this movement started on the shooter's computer.
		float timeSinceShootingStarted_acrossNetwork = latencyFromShootersComputer + OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myPlayer_SyncPositionScript.syncLatencyOnThisComputer;

		Vector3 grenadeVelocityWithoutVerticalComponent = grenadeVelocity;
		grenadeVelocityWithoutVerticalComponent.y = 0;
		float horizontalSpeed = grenadeVelocityWithoutVerticalComponent.magnitude;
		float horizontalDist = horizontalSpeed * timeSinceShootingStarted_acrossNetwork;
		// Horizontal motion is linear and vertical motion follows v*t + ½gt². With v.y=10, t=0.2 s
		// and g=-9.81, the grenade is placed 1.804 units higher and its vertical speed becomes
		// 8.038.
		double verticalDist = grenadeVelocity.y * timeSinceShootingStarted_acrossNetwork + 0.5 * Physics.gravity.y * timeSinceShootingStarted_acrossNetwork * timeSinceShootingStarted_acrossNetwork;
		
		float grenadeUpdatedVerticalVelocity = grenadeVelocity.y + Physics.gravity.y * timeSinceShootingStarted_acrossNetwork;
		//Let's find out where the grenade should be.
		Vector3 grenadePositionUpdatedForLatency = newPosition + horizontalDist * grenadeVelocityWithoutVerticalComponent.normalized + (float) verticalDist * Vector3.up;

		// The straight segment from launch to the extrapolated point stands in for the arc. It
		// catches hits that would have happened before the command arrived.
		Online_CheckIfGrenadeHitSomethingBtwnLaunchingAndThisClientRecievingLaunchCommand(newPosition,grenadePositionUpdatedForLatency);

		grenadeVelocity.y = grenadeUpdatedVerticalVelocity;
		PhysicalProjectileWeapon myPhysicalProjectileWeapon = (weapon as PhysicalProjectileWeapon);
		// The grenade is spawned even if the check just detonated. In that case the pending
		// destroy coroutine removes it, since it reads mostRecentProjectileFired after this
		// assignment.
		mostRecentProjectileFired = Instantiate(myPhysicalProjectileWeapon.PhysicalProjectile,grenadePositionUpdatedForLatency, Quaternion.identity);
		mostRecentProjectileFired.GetComponent<Rigidbody>().velocity = grenadeVelocity;
		mostRecentProjectileFired.WeaponThatGrenadeCameFrom = weapon;
	}

	void Online_CheckIfGrenadeHitSomethingBtwnLaunchingAndThisClientRecievingLaunchCommand(Vector3 beginningPosition, Vector3 endPosition)
	{
		RaycastHit hitInformation = new RaycastHit();
		Vector3 rayTraceDir_fromStartToEnd = endPosition - beginningPosition;
		Physics.Raycast(beginningPosition, rayTraceDir_fromStartToEnd, out hitInformation, rayTraceDir_fromStartToEnd.magnitude, OnlineRayTraceCollidableLayers);
		if (Physics.Raycast(beginningPosition, rayTraceDir_fromStartToEnd, out hitInformation, rayTraceDir_fromStartToEnd.magnitude, OnlineRayTraceCollidableLayers))
		{
			// Hits on the shooter's own colliders don't detonate.
			if (!dontHurtSelfScript.selfColliders.Contains(hitInformation.collider))
			{
				ExplosionAlreadyHappenedDueToRayTraceHit = true;
				DetonateGrenadeAtRayTraceCollisionPoint (hitInformation.point);	
			}
		}
	}

	public void StartChangeCrosshairCoroutine()
	{
		// Each hit stamps the time. Only the coroutine started by the latest hit restores the
		// standard crosshair, so repeated hits keep the hit crosshair for 0.5 s after the last
		// one.
		momentOfMostRecentCursorChange = Time.time;
		StartCoroutine(ChangeCrosshairToShowAHitForAwhile());
	}

	IEnumerator ChangeCrosshairToShowAHitForAwhile()
	{
		float momentWhenCoroutineStarted = Time.time;
		SetCurrentGUICrosshair (GUICrosshairHitTarget);
		yield return new WaitForSeconds (DurationToChangeCrosshairAfterAHit);
		if (momentWhenCoroutineStarted == momentOfMostRecentCursorChange) 
		{
			SetCurrentGUICrosshair (GUICrosshairStandard);
		}
	}
}
