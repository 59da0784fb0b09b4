using UnityEngine;
using System.Collections;
using BradaNo.Tools;

public class PlayerRaytraceGunWeaponCombatController : PlayerRayTraceProjectileWeaponCombatController
{
	protected RayTraceProjectileWeapon myRayTraceProjectileWeapon;
	private float currentGunNextShotAllowedTimer = -10000f;

	bool rapidFireGunCurrentlyShooting = false;

	// We're using this variable for shotguns right now - if a guy fires a bullet at the instant another one
	// predicts a hit, which results in a miss, we dont want to set the crosshair to hit when there clearly wasn't one, so we
	// are going to track when we last changed the cursors to make sure the guy in the past doesn't hold his hit icon any longer 
	// then the shortest shot icon duration.
	float momentOfMostRecentCursorChange = 0;
	const float DurationToChangeCrosshairAfterAHit = .5f;

	public bool makeClientBulletsHappen;
	private float momentOfMostRecentProjectileFire;

	float BulletTracerLength = 300f;

	public override void StartupWeapon ()
	{
		base.StartupWeapon ();

		// Check for audio sources...
		if (projectileWeapon.SingleShotFireAudioSources.Length < 1 || projectileWeapon.SingleShotFireAudioSources[0] == null) {
			PDLogger.LogWarning (this, "Asset-Your weapon " + gameObject.name + " is missing audio source(s) for gunshots.");
			RRUtility.ErrorPause ();
		}

		myRayTraceProjectileWeapon = GetComponent<RayTraceProjectileWeapon>();

		currentGunNextShotAllowedTimer = Time.time + timePlayerHasToWaitBeforeHeCanFireRightAfterHePullsOutWeapon;

		if (associatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER) {
			infiniteAmmo = true;
			RemainingRounds = 999;
			StartingRounds = 999;
		}
	}


	
	// Update is called once per frame
	protected override void Update ()
	{
		if (!IsWeaponStartedUp) {
			PDLogger.LogWarning(this, "A weapon script is doing its Update() but somehow hasn't been started up. Disabling this script now.");
			enabled = false;
			return;
		}


        if (OnlineMultiplayerController.onlineModeOn && associatedPlayer.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK) {
            if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE && makeClientBulletsHappen) {
                MakeMultiplayerGunShotStopHappeningOnOtherClients();
            }

            if (makeClientBulletsHappen) {
                MakeMultiplayerAutomaticShotHappenOnOtherClients();
            }

            return;
        }


        base.Update ();

        // Check for full auto vs not 
        if (!projectileWeapon.fullAuto) {
            StartCoroutine (CheckForSingleShotGunFire ());
		} else {
			StartCoroutine(CheckForRapidFireGunFire ());
		}
	}

	void OnDisable ()
	{
		if (rapidFireGunCurrentlyShooting)
			projectileWeapon.AutomaticLoopingFireSource.Stop ();

		rapidFireGunCurrentlyShooting = false;
	}


	IEnumerator CheckForSingleShotGunFire ()
	{
		if ((Time.time > currentGunNextShotAllowedTimer) &&
		    (actorController.Fire.Pressed || actorController.AttackLeft.Pressed || actorController.AttackRight.Pressed) &&		// For bikes..
		    !IsWeaponEmpty && !associatedPlayer.actor.Bike.IsKnockedOffBike) {
            if (OnlineMultiplayerController.onlineModeOn) {
                associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdCallSingleShotOnOtherClients();
                associatedPlayer.actor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddGunShot();
            }
            currentGunNextShotAllowedTimer = Time.time + projectileWeapon.minTimeBetweenShots;
			projectileWeapon.MuzzleFlashPrefab.Play ();

			riderAnimScript.GunRecoil (projectileWeapon.RecoilAnimationPercent);

			if (associatedPlayer.rrCamera != null)
            {
                actorController.SetRumble (.12f, .8f);
				DecrementRoundsRemaining ();

                RRExtensionMethods.RRPlay(RRUtility.ChooseRandomAudioSource(projectileWeapon.SingleShotFireAudioSources), true);
            }

			yield return new WaitForFixedUpdate();

			if (associatedPlayer.rrCamera != null) {
				AutoAimAndRayTraceFireBullet ();

				CameraShakeScriptNoCoroutines shaker = associatedPlayer.rrCamera.CameraShake;
				if (shaker != null) {
					shaker.DoShakeSimple (NumberOfCameraShakesPerShot, new Vector3(.2f, .5f, 1.1f), CameraShakeTranslateMultiplier, CameraShakeSpeed, 0.8f);
				}
			}

			if (!IsWeaponEmpty) 
				StartCoroutine(WaitThenEjectSpentShell());
		}
	}

    protected virtual IEnumerator WaitThenEjectSpentShell() {
        yield return null;
    }
	
	IEnumerator CheckForRapidFireGunFire ()
	{
		bool isUsingFullAutoGun = actorController.Fire.IsDown || actorController.AttackLeft.IsDown || actorController.AttackRight.IsDown;

		if (isUsingFullAutoGun && !IsWeaponEmpty && !associatedPlayer.actor.Bike.IsKnockedOffBike) {
			if (!rapidFireGunCurrentlyShooting) {
				rapidFireGunCurrentlyShooting = true;	// Cached because we need ./clips to not be currently playing from this gun to start, so the loud beginning doesn't interrupt and go full volume. //		
				projectileWeapon.AutomaticLoopingFireSource.RRPlay(true);
			}
			
			if (Time.time > currentGunNextShotAllowedTimer) {
                if (OnlineMultiplayerController.onlineModeOn) {
                    associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdCallRapidFireShotOnOtherClients();
                    associatedPlayer.actor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddGunShot();
                }

				currentGunNextShotAllowedTimer = Time.time + projectileWeapon.minTimeBetweenShots;

				projectileWeapon.EjectExpendedShell();
				projectileWeapon.MuzzleFlashPrefab.Play();

				riderAnimScript.GunRecoil (projectileWeapon.RecoilAnimationPercent);

				if (associatedPlayer.rrCamera != null) {
					DecrementRoundsRemaining();
					actorController.SetRumble(.1f, .6f);
				}

				yield return new WaitForFixedUpdate();

				if (associatedPlayer.rrCamera != null) {
					AutoAimAndRayTraceFireBullet();

					CameraShakeScriptNoCoroutines shaker = associatedPlayer.rrCamera.CameraShake;
					if (shaker != null) {
						shaker.DoShakeSimple(NumberOfCameraShakesPerShot, new Vector3(.2f, .5f, 1.1f), CameraShakeTranslateMultiplier, CameraShakeSpeed, 0.8f);
					}
				}
				
                

				if (IsWeaponEmpty) {
					rapidFireGunCurrentlyShooting = false;
					projectileWeapon.AutomaticLoopingFireSource.Stop();
					projectileWeapon.SingleShotFireAudioSources[0].RRPlay(true);		// Play a single sound to simulate the outer shells giving out.
                    if (OnlineMultiplayerController.onlineModeOn)
                        associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdStopShootingOnOtherClients();
				}
			} 
		} else if (rapidFireGunCurrentlyShooting) {
			// This should mean you let go of Fire and need to stop shooting
			rapidFireGunCurrentlyShooting = false;
			projectileWeapon.AutomaticLoopingFireSource.Stop();
			projectileWeapon.SingleShotFireAudioSources[0].RRPlay(true);		// Play a single sound to simulate the outer shells giving out.
            if (OnlineMultiplayerController.onlineModeOn)
                associatedPlayer.actor.myMultiplayerActorControllerScript.CallCmdStopShootingOnOtherClients();

        }
	}


    /*** Multiplayer calls ***/

    public void MakeMultiplayerRapidFireGunShotHappenOnOtherClients() {
        if (projectileWeapon.fullAuto) {
            projectileWeapon.AutomaticLoopingFireSource.RRPlay(true);
        } else {
            projectileWeapon.SingleShotFireAudioSources[0].RRPlay(true);
        }
        
        projectileWeapon.EjectExpendedShell();
        projectileWeapon.MuzzleFlashPrefab.Play();
        makeClientBulletsHappen = true;
    }

    public void MakeMultiplayerGunShotStopHappeningOnOtherClients() {
        if (projectileWeapon.fullAuto) {
            projectileWeapon.AutomaticLoopingFireSource.Stop();
        }
        makeClientBulletsHappen = false;
    }

    public void MakeMultiplayerSingleShotHappenOnOtherClients() {
        // Audio/visuals that don't need a timer
        projectileWeapon.SingleShotFireAudioSources[0].RRPlay(true);

        projectileWeapon.EjectExpendedShell();
        projectileWeapon.MuzzleFlashPrefab.Play();

        CreateBulletTracer();
        RaytraceShootAtEnvironmentButDontDoDamage();
    }

    void MakeMultiplayerAutomaticShotHappenOnOtherClients() {
        if (Time.time - momentOfMostRecentProjectileFire < .1f) {
            return;
        }
        momentOfMostRecentProjectileFire = Time.time;

        CreateBulletTracer();
        RaytraceShootAtEnvironmentButDontDoDamage();
    }

    void CreateBulletTracer() {
        LineRenderer bulletTrace = OnlineMultiplayerController.Instance.multiplayerBulletTracerPrefab;

        // Visual bullet/tracer
        if (bulletTrace != null) {
            bulletTrace = Manager<RRSpawnPool>.Instance.Spawn(bulletTrace) as LineRenderer;
            bulletTrace.SetPosition(0, bulletTrace.transform.InverseTransformPoint(projectileWeapon.WeaponTip.position));
            Vector3 rayCastDirection = projectileWeapon.WeaponTip.position + projectileWeapon.WeaponTip.forward * BulletTracerLength;
            bulletTrace.SetPosition(1, bulletTrace.transform.InverseTransformPoint(rayCastDirection));
            bulletTrace.transform.parent = associatedPlayer.actor.VehicleTransform;
        } else {
            PDLogger.LogWarning(this, "Bullet tracer prefab not found for weapon " + name);
        }
    }

    void RaytraceShootAtEnvironmentButDontDoDamage() {
        Vector3 rayCastDirection = projectileWeapon.WeaponTip.forward;
        RaycastHit rayCastHit;

        if (Physics.Raycast(projectileWeapon.WeaponTip.position, rayCastDirection, out rayCastHit, 50f, (int)OnlineMultiplayerController.Instance.shootableLayers)) {
            Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(myRayTraceProjectileWeapon.bulletRayTraceSubstanceTag, rayCastHit.collider.GetComponent<TAGSubstance>(), 
                rayCastHit.transform, rayCastHit.point, Quaternion.LookRotation(rayCastHit.normal));
        }
    }


    /// <summary>
    /// Uber method for one type of gun that jumps into the world and using the auto aim raytrace helpers (circleCast & the helper method itself)
    /// to decide the direction the raytrace will go, uses regular raytrace to decide if a collider was hit, and then calls the raytrace back with the found object 
    /// </summary>
    protected void AutoAimAndRayTraceFireBullet ()
	{
		Camera aimingCamera = associatedPlayer.rrCamera.Camera;
		RayTraceProjectileWeapon rrWeapon = (RayTraceProjectileWeapon)projectileWeapon;
		float autoAimPixelRadius = rrWeapon.autoAimCloseRangePxRadiusStandard * aimingCamera.pixelWidth / 1280f;

		aimingCamera.ResetWorldToCameraMatrix(); // Good idea anytime we scale something based on the camera

		Vector3 rayCastDirection;

		// Pass it to my uber helpers
		Transform autoAimHelperTargetHit = associatedPlayer.cameraPivot.GetBestEligibleAutoAimTarget(((RayTraceProjectileWeapon)projectileWeapon).autoAimMode,
			autoAimPixelRadius, PlayerCameraPivot.AutoAimTargetType.GUN_TARGET);

		if (autoAimHelperTargetHit) {
			
			rayCastDirection = (autoAimHelperTargetHit.position - aimingCamera.transform.position).normalized;

			if (RayTraceFromPlayerApproxPosition(rayCastDirection, autoAimHelperTargetHit)) {
				TargetHitViaRayCastBullet(rayCastDirection);
			} else {
				TargetHitViaAutoAimBullet(autoAimHelperTargetHit, rayCastDirection);
			}
		} else {
			// Default to camera forward if no targets
			rayCastDirection = aimingCamera.transform.forward;
		
			if (RayTraceFromPlayerApproxPosition(rayCastDirection)) 
				TargetHitViaRayCastBullet(rayCastDirection);
		}
	}

	void TargetHitViaAutoAimBullet (Transform targetHit, Vector3 directionToTarget)
	{
		AutoAimHelperScript autoAimHelper = targetHit.GetComponent<AutoAimHelperScript>();

		// If the auto aim helper was on the target instead of its collider (raytrace hit would never effectively do anything) use real collider
		if (autoAimHelper != null) {
			targetHit = autoAimHelper.AssociatedCollider.transform;
		}

		ApplyProjectileHitForce (directionToTarget, targetHit.position, targetHit.GetComponent<Rigidbody> ());
		DamageObjectThatProjectileHit (targetHit.GetComponent<Collider>());

		Manager<ImpactEffectsManager>.Instance.CreateImpactEffect(raytraceProjectileWeapon.bulletRayTraceSubstanceTag, targetHit.GetComponent<TAGSubstance>(), 
			targetHit, targetHit.position, Quaternion.LookRotation(directionToTarget));
		
		CheckForCrosshairChange(targetHit);
	}

	void TargetHitViaRayCastBullet (Vector3 rayCastDirection)
	{
		// Apply force if shot was on rigidbody
		ApplyProjectileHitForce (rayCastDirection, rayTraceHitData.point, rayTraceHitData.transform.GetComponent<Rigidbody> ());

		// Process Damage
		DamageObjectThatProjectileHit (rayTraceHitData.collider);

		// Create impact effect via Manager
		Manager<ImpactEffectsManager>.Instance.CreateImpactEffect (raytraceProjectileWeapon.bulletRayTraceSubstanceTag, rayTraceHitData.collider.GetComponent<TAGSubstance>(), 
			rayTraceHitData.collider.transform, rayTraceHitData.point, Quaternion.LookRotation(rayTraceHitData.normal));

		CheckForCrosshairChange(rayTraceHitData.collider.transform);
	}

	void CheckForCrosshairChange (Transform thingThatWeShot)
	{
		if (thingThatWeShot.GetComponent<TAGRiderPart> () || (thingThatWeShot.GetComponent<RRCarReferences>() && thingThatWeShot.GetComponent<RRCarReferences>().myCarObject.GetComponent<RRAdvancedCar> ())) {
			momentOfMostRecentCursorChange = Time.time;
			StartCoroutine (ChangeCrosshairToShowAHitForAwhile ());
		}
	}
	
	IEnumerator ChangeCrosshairToShowAHitForAwhile() {
		float momentWhenCoroutineStarted = Time.time;
		SetCurrentGUICrosshair (GUICrosshairHitTarget);
        yield return new WaitForSeconds(DurationToChangeCrosshairAfterAHit);
		if (momentWhenCoroutineStarted == momentOfMostRecentCursorChange)
			SetCurrentGUICrosshair (GUICrosshairStandard);
	}
}
