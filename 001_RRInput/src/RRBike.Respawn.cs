/*
 * Handles a rider being knocked off the bike and put back on it. A crash entry point runs
 * UnifiedCrashMethod, stores where the crash happened, hands the bike's motion to a separate
 * crashed physics body and ragdolls the rider. After TimeBeforeRespawn it calls
 * AttemptRespawnAfterKnockedOffBike, which restores the normal body and moves the bike to a road
 * node chosen by ChooseRespawnPosition. IsKnockedOffBike is the shared flag: crashes set it and
 * AttemptRespawnAfterKnockedOffBike, ClientRespawnAfterKnockedOffBike and
 * RespawnIfKnockedOffBikeBeforeSceneTransition clear it, so the crash guards block a second crash
 * until one of those runs. Online, a local respawn passes its chosen pose to the multiplayer
 * controller, and ClientRespawnAfterKnockedOffBike applies a given pose without any search.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class RRBike : MonoBehaviour
{
	#region Public Methods
	/// <summary>
	/// Damage crash entry. Unlike the two coroutine variants it passes no collider delay, also
	/// shakes the grabbing actor's camera, and starts the respawn timer without waiting for it, so
	/// it returns at once. A bike already knocked off, or a player whose offline mission is over,
	/// is left untouched.
	/// </summary>
	public void FallOffBikeFromReceivingTooMuchDamage()
	{

		if (IsKnockedOffBike == false && !IsPlayerControlledActorAndMissionOver())
		{
			ShakeCameraOfActorWhoIsGrabbingUsIfInAGrab();
			// UnifiedCrashMethod sets IsKnockedOffBike first; the position stored next is what
			// ChooseRespawnPosition searches from by default.
			UnifiedCrashMethod();
			locationWhenKnockedOffBike = bikeTransform.position;
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
			RagdollController ragdoll = AssociatedActor.GetRagdoll(true);
			ragdoll.ToggleRagdoll(true);
			ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Backward);
			StartCoroutine(WaitAndAttemptRespawn());
		}
	}


	/// <summary>
	/// Coroutine, so nothing happens until the caller starts or iterates it; because it yields on
	/// the respawn coroutine, a caller using yield return resumes only after the respawn attempt.
	/// The true argument keeps the crashed colliders off for 0.3 seconds.
	/// </summary>
	public IEnumerator FallOffBikeFromPerfectDeflect()
	{
		if (IsKnockedOffBike == false && !IsPlayerControlledActorAndMissionOver())
		{
			UnifiedCrashMethod(true);
			locationWhenKnockedOffBike = bikeTransform.position;
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
			RagdollController ragdoll = AssociatedActor.GetRagdoll(true);
			ragdoll.ToggleRagdoll(true);
			ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Backward);
			yield return StartCoroutine(WaitAndAttemptRespawn());
		}
	}

	/// <summary>
	/// Same steps as FallOffBikeFromPerfectDeflect, including the delayed crashed colliders and the
	/// wait for the respawn attempt.
	/// </summary>
	public IEnumerator FallOffBikeFromCriticalKick()
	{
		if (IsKnockedOffBike == false && !IsPlayerControlledActorAndMissionOver())
		{
			UnifiedCrashMethod(true);
			locationWhenKnockedOffBike = bikeTransform.position;
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
			RagdollController ragdoll = AssociatedActor.GetRagdoll(true);
			ragdoll.ToggleRagdoll(true);
			ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Backward);
			yield return StartCoroutine(WaitAndAttemptRespawn());
		}
	}
	#endregion

	#region Private functions
	/// <summary>
	/// True only offline, for the player actor, once RRMission.IsMissionActuated is false; online
	/// it is always false, so online crashes are never blocked by this check.
	/// </summary>
	private bool IsPlayerControlledActorAndMissionOver()
	{
		if (OnlineMultiplayerController.onlineModeOn)
			return false;
		return AssociatedActor.IsPlayer && !RRMission.IsMissionActuated;  // if the mission is over, don't let our bike fall over
	}

	/// <summary>
	/// WaitForSeconds uses scaled time. The attempt afterwards can still do nothing, for example
	/// when the actor is no longer alive.
	/// </summary>
	private IEnumerator WaitAndAttemptRespawn()
	{
		yield return new WaitForSeconds(TimeBeforeRespawn);
		AttemptRespawnAfterKnockedOffBike();
	}


	
	/// <summary>
	/// Insert bike-knocked-off logic here
	/// </summary>
	private void UnifiedCrashMethod( bool delayBeforeEnablingCrashedColliders = false)
	{
		// Raised before any state changes, so listeners still see the state from before this
		// crash.
		if(BikeCrashed != null)
		{
			BikeCrashed(this);
		}

		// A rider controlled over the network only gets the flag, combat cancel, hook release,
		// physics switch, nitro off and collider toggle; crash time, HUD changes, magnet links,
		// unfreezing of other bikes and grab release are all left out.
		if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{
			IsKnockedOffBike = true;
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
			DetachGrapplingHookOnCrash();
			StartCoroutine(TransitionToBikeCrashedPhysicsModel(delayBeforeEnablingCrashedColliders));
			SetNitro(false);
			bikeOnBikeCollider.ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(false);
			return;
		}

		// Local actors only: MomentWhenKnockedOffBike holds Time.time of this crash.
		IsKnockedOffBike = true;
		MomentWhenKnockedOffBike = Time.time;
		if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.IsOnlineAI)
		{
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
		}
		else if (AssociatedActor.IsPlayerControlled)
		{
			// Player-controlled bikes get the slow-moving brake and friction setup, the crash
			// height recorded, the crosshair hidden and, only if the actor has a rear view camera,
			// the mirror closed.
			SetHighBrakeTorqueAndLowSidewaysFrictionBecauseMovingSlowly();
			yCoordinateWhenKnockedOffBike = bikeTransform.position.y;
			AssociatedActor.AssociatedPlayer.rrHUD.DisableWeaponCrossHair();
			if (AssociatedActor.UnchangingElements.rearViewMirrorCamera != null)
			{
				AssociatedActor.AssociatedPlayer.rrHUD.ToggleRearviewMirror(false);
			}
			AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
			DetachGrapplingHookOnCrash();
		}
		else if (OffScreenAndCrashedByPlayer())
		{
			// Reached only for actors that are neither online AI nor player controlled, when a
			// player will get kill credit and the bike is out of camera view; the light is
			// switched on and reset to its starting intensity.
			AssociatedActor.UnchangingElements.offScreenCrashLightSource.gameObject.SetActive(true);
			AssociatedActor.UnchangingElements.offScreenCrashLightSource.GetComponent<LightFadeScript>().ResetLightToInitIntensity();
		}

		// Every local actor switches to the crashed physics body, whichever branch above ran.
		StartCoroutine(TransitionToBikeCrashedPhysicsModel(delayBeforeEnablingCrashedColliders));
		AIBikeController.BreakAllMagnetLinks();

		if (OnlineMultiplayerController.onlineModeOn)
		{
			// Online, links held by the online AI controller are broken as well as those of
			// AIBikeController.
			AssociatedActor.UnchangingElements.myOnlineAIBikeController.BreakAllMagnetLinks();
			
		}
		SetNitro(false);
		UnfreezeAnyBikesTouchingUs();

		// A rider held by another is released so the grab does not outlast the crash.
		if (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
		{
			AssociatedActor.TellActorToReleaseUsFromGrab();
		}
		bikeOnBikeCollider.ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(false);
	}

	/// <summary>
	/// True only when some player is credited for this kill and CheckIfInViewOfCamera leaves
	/// isInViewOfCamera false; with no credited player the camera check is skipped.
	/// </summary>
	private bool OffScreenAndCrashedByPlayer()
	{
		if (AssociatedActor.HealthTracker.playerWhoWillGetCreditForKill != null)
		{
			CheckIfInViewOfCamera();

			return isInViewOfCamera == false;
		}
		return false;
	}


	/// <summary>
	/// Control when the crashed bike physics model and the motorcycle mesh are enabled and disabled, to prevent the bike from 
	/// getting in weird angles.
	/// </summary>
	private IEnumerator TransitionToBikeCrashedPhysicsModel(bool delayBeforeEnablingCrashedColliders)
	{
		// Order matters: the crashed body takes the main Rigidbody's velocities before the main
		// body turns kinematic, so the wreck continues the bike's motion, and the mesh is
		// reparented onto the wreck at the instantiation point's local pose so it follows it.
		UnconstrainRigidbodyRotation();
		bikeOnWorldCollider.enabled = false;
		crashedBikePhysicsModel.isKinematic = false;
		crashedBikePhysicsModel.velocity = Rigidbody.velocity;
		crashedBikePhysicsModel.angularVelocity = Rigidbody.angularVelocity;
		crashedBikePhysicsModel.interpolation = RigidbodyInterpolation.Interpolate;
		motorcycleMeshTransform.SetParent(crashedBikePhysicsModel.transform);
		motorcycleMeshTransform.localPosition = AssociatedActor.UnchangingElements.motorcyclePrefabInstantiationPoint.localPosition;
		motorcycleMeshTransform.localRotation = AssociatedActor.UnchangingElements.motorcyclePrefabInstantiationPoint.localRotation;
		Rigidbody.isKinematic = true;
		AssociatedActor.RiderAttributes.SetBikeRigidbodyForBodyColliderImpactEffects(crashedBikePhysicsModel);


		// With the delay the crashed colliders stay off for 0.3 seconds; if crashedBikeColliders
		// is null by then the coroutine ends without enabling any.
		if (delayBeforeEnablingCrashedColliders)
		{
			yield return new WaitForSeconds(0.3f);

			if (crashedBikeColliders == null)
				yield break;
		}

		for (int i = 0; i < crashedBikeColliders.Length; i++)
		{
			crashedBikeColliders[i].enabled = true;
		}
	}

	/// <summary>
	/// Reverses TransitionToBikeCrashedPhysicsModel: the wreck goes kinematic with colliders off
	/// and returns under this transform at zero offset, the mesh goes back under bikeTransform, and
	/// the main Rigidbody becomes dynamic again. Center of mass and inertia are reset last, once
	/// the main body is dynamic.
	/// </summary>
	private void TransitionBackToNonCrashedBikePhysicsModel()
	{
		UnconstrainRigidbodyRotation();
		crashedBikePhysicsModel.interpolation = RigidbodyInterpolation.None;
		crashedBikePhysicsModel.isKinematic = true;
		for (int i = 0; i < crashedBikeColliders.Length; i++)
		{
			crashedBikeColliders[i].enabled = false;
		}
		crashedBikePhysicsModel.transform.parent = transform;
		crashedBikePhysicsModel.transform.localPosition = Vector3.zero;
		crashedBikePhysicsModel.transform.localRotation = Quaternion.identity;
		motorcycleMeshTransform.parent = bikeTransform;
		motorcycleMeshTransform.localPosition = AssociatedActor.UnchangingElements.motorcyclePrefabInstantiationPoint.localPosition;
		motorcycleMeshTransform.localRotation = AssociatedActor.UnchangingElements.motorcyclePrefabInstantiationPoint.localRotation;
		Rigidbody.isKinematic = false;
		bikeOnWorldCollider.enabled = true;
		AssociatedActor.RiderAttributes.SetBikeRigidbodyForBodyColliderImpactEffects(Rigidbody);
		SetCenterOfMassToCustomLocation();
	}



	private void DetachGrapplingHookOnCrash()
	{
		// Only acts when the selected weapon carries a PlayerGrapplingHookCombatController: a
		// loose rope is created, then the tether is released.
		WeaponBase currentWeaponSelected = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;
		if (currentWeaponSelected != null)
		{
			PlayerGrapplingHookCombatController grapplingHookController = currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>();
			if (grapplingHookController != null)
			{
				grapplingHookController.CreateLooseRope();
				grapplingHookController.ReleaseAttachedTether();
			}
		}
	}

	/// <summary>
	/// Each bike keeps a list of bike transforms it is touching. This bike's list is cleared and it
	/// is removed from every actuated actor's list; an actor whose list becomes empty because of
	/// that removal gets its rotation unconstrained, while actors still touching other bikes keep
	/// theirs. If this bike's own actor is in AllActuated, its list is already empty and is
	/// skipped.
	/// </summary>
	private void UnfreezeAnyBikesTouchingUs()
	{
		bikeTransformsWeAreCurrentlyCollidingWith.Clear();
		UnconstrainRigidbodyRotation();
		for (int i = 0; i < RRActor.AllActuated.Count; i++)
		{
			RRActor allActorsInScene = RRActor.AllActuated[i];

			List<Transform> otherBikesWeAreCheckingOurControlsAgainst = allActorsInScene.Bike.bikeTransformsWeAreCurrentlyCollidingWith;

			if (otherBikesWeAreCheckingOurControlsAgainst.Count > 0)
			{
				if (otherBikesWeAreCheckingOurControlsAgainst.Remove(transform))
				{
					if (otherBikesWeAreCheckingOurControlsAgainst.Count == 0)
					{
						allActorsInScene.Bike.UnconstrainRigidbodyRotation();
					}
				}
			}

		}

	}

	private IEnumerator ApplyBikeFallDownWhenActorShotForce()
	{
		float momentShot = Time.time;
		// Integer Random.Range excludes the max, giving -1, 0, 1 or 2; two of the four are above
		// zero, so right and left are equally likely.
		bool fallToTheRight = UnityEngine.Random.Range(-1, 3) > 0;
		Transform crashedBikeTransform = crashedBikePhysicsModel.transform;
		if (fallToTheRight)
		{
			crashedBikePhysicsModel.AddForceAtPosition(crashedBikeTransform.right * 0.8f, tipBikeOverForceApplyPoint.position, ForceMode.Impulse);
		}
		else
		{
			crashedBikePhysicsModel.AddForceAtPosition(-crashedBikeTransform.right * 0.8f, tipBikeOverForceApplyPoint.position, ForceMode.Impulse);
		}
		// Waits in fixed update steps, so the backward impulse lands in the first physics step
		// after TimeAfterShotToKnockBikeBackwards has passed since the sideways impulse.
		while (Time.time < momentShot + TimeAfterShotToKnockBikeBackwards)
		{
			yield return new WaitForFixedUpdate();
		}
		// The upward direction comes from this object's transform, not the wreck's.
		crashedBikePhysicsModel.AddForceAtPosition(transform.up * 4.2f, shotOffBikeForceApplyPoint.position, ForceMode.Impulse);
	}

	#endregion

	#region Call Backs

	// reset the motorcycle's center of mass and inertia when the bike is made active again. This happens when the bike "enables" after being knocked off, aka, respawned
	public void SetCenterOfMassToCustomLocation()
	{
		// ResetInertiaTensor lets Unity recompute the inertia for the new center of mass instead
		// of keeping the crashed values.
		Rigidbody.centerOfMass = CenterOfMassNotCrashed.localPosition;
		Rigidbody.ResetInertiaTensor();
	}
	#endregion

	#region Respawn Methods
	/// <summary>
	/// True only while PutThisBikerBackOnTheTrack applies its damage; the setter is private, so
	/// only this class changes it.
	/// </summary>
	public bool PuttingThisRiderBackOnThePath
	{
		get; private set;
	}

	public void AttemptRespawnAfterKnockedOffBike(bool sentFromServer = false)
	{
		if (OnlineMultiplayerController.onlineModeOn)
		{
			// A local online respawn is refused at race start or end, for riders controlled over
			// the network and for online AI; sentFromServer lets such a respawn go ahead.
			if (!sentFromServer && (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.END_OF_RACE ||
				OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE ||
				AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK ||
				AssociatedActor.IsOnlineAI)) return;


			// Nitro reward grows with race position: syncRacePosition 0 gives finalPlace 1 and 1 *
			// 5 + 10 = 15; syncRacePosition 4 gives 35; anything further back is capped at 35.
			ObscuredInt finalPlace = AssociatedActor.myMultiplayerActorControllerScript.syncRacePosition + 1;
			ObscuredInt nitroToAdd = (int)finalPlace * 5 + 10;
			if (nitroToAdd > 35)
				nitroToAdd = 35;
			AssociatedActor.AssociatedPlayer.stats.AddToNitro(nitroToAdd);

			// Online reward and invincibility are granted before the alive check below, so they
			// apply even if no respawn follows.
			AssociatedActor.myMultiplayerActorControllerScript.MakePlayerInvincibleAfterRespawn();

		}



		// Everything below needs a living actor; a dead one stays knocked off.
		if (AssociatedActor.HealthTracker.isAlive)
		{
			// Undoes the SnappedByThanos look: body and helmet renderers are enabled and every
			// collected material is set to Opaque with alpha 1.
			if (SnappedByThanos)
			{
				SnappedByThanos = false;
				List<Material> allMaterials = new List<Material>();

				SkinnedMeshRenderer riderBodySkinnedRenderer = AssociatedActor.RiderAttributes.bodyMeshRenderer;
				riderBodySkinnedRenderer.enabled = true;
				for (int i = 0; i < riderBodySkinnedRenderer.materials.Length; i++)
				{
					var mat = riderBodySkinnedRenderer.materials[i];
					// For the THANOS profile, body materials whose shared material name contains
					// the name of theranosHideHandMaterial are left out, so they keep their
					// current render mode and alpha.
					if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
					{
						var hideHandMaterialName = AssociatedActor.RiderAttributes.theranosHideHandMaterial.name;
						var currentMatName = riderBodySkinnedRenderer.sharedMaterials[i].name;
						if (currentMatName.Contains(hideHandMaterialName))
							continue;
					}
					allMaterials.Add(mat);


				}

				if (AssociatedActor.helmet != null)
				{
					// These two profiles reach the helmet's SkinnedMeshRenderer through
					// HairAnimatorReference; any other profile uses a MeshRenderer on the helmet
					// itself.
					if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS ||
						AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE)
					{
						SkinnedMeshRenderer riderHelmetRenderer = AssociatedActor.helmet.gameObject.GetComponent<HairAnimatorReference>().hairMeshRenderer;
						riderHelmetRenderer.enabled = true;
						for (int i = 0; i < riderHelmetRenderer.materials.Length; i++)
						{
							allMaterials.Add(riderHelmetRenderer.materials[i]);
						}
					}
					else
					{
						MeshRenderer riderHelmetRenderer = AssociatedActor.helmet.GetComponent<MeshRenderer>();
						riderHelmetRenderer.enabled = true;
						for (int i = 0; i < riderHelmetRenderer.materials.Length; i++)
						{
							allMaterials.Add(riderHelmetRenderer.materials[i]);
						}

					}
				}
				foreach (var mat in allMaterials)
				{
					StandardShaderUtils.ChangeRenderMode(mat, StandardShaderUtils.BlendMode.Opaque);
					var modifiedColor = mat.color;
					modifiedColor.a = 1;
					mat.color = modifiedColor;

				}

				if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
				{
					AssociatedActor.UnchangingElements.myWeaponSelectScript.SelectInitialWeapon();
				}
			}
			// Clears the crash flag and the shortcut trigger count, and re-enables the
			// bike-on-bike collider.
			IsKnockedOffBike = false;
			inShortcutTriggerBoxCount = 0;
			bikeOnBikeCollider.ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(true);
			RagdollController ragdollController = AssociatedActor.GetRagdoll(false);
			if (ragdollController != null)
			{
				ragdollController.ToggleRagdoll(false);
				AssociatedActor.ReleaseRagdoll();
			}

			AssociatedActor.RiderAnim.Respawn();
			// The normal physics body is restored before the position is chosen; the pose is
			// applied further down, after velocities are zeroed.
			TransitionBackToNonCrashedBikePhysicsModel();
			Quaternion newRotation;
			
			// Searches from locationWhenKnockedOffBike and also updates the AI controller's road
			// nodes and the actor's road position.
			Vector3 finalPosition = ChooseRespawnPosition(out newRotation);

			if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS)
			{
				AssociatedActor.RiderAttributes.thanosGauntletCombatController.CurrentMoveCancelled();
			}

			// Offline AI riders move with respawn smoke; the else branch reaches only players that
			// are not online AI, which get their crosshair back and the crash fade undone.
			if (!AssociatedActor.IsPlayer && !AssociatedActor.IsOnlineAI)
			{
				AssociatedActor.MoveAndPlayRespawnSmoke(finalPosition, newRotation);
			}
			else if (!AssociatedActor.IsOnlineAI)
			{
				AssociatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshair(AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected);
				AssociatedActor.AssociatedPlayer.rrHUD.ToggleFadeToBlackOnCrash(false);
			}

			if (AssociatedActor.IsPlayer)
			{
				AssociatedActor.AssociatedPlayer.cameraPivot.ActorRespawned();
				// The rear view mirror follows the saved setting rather than its state before the
				// crash.
				AssociatedActor.AssociatedPlayer.rrHUD.ToggleRearviewMirror(SavedDataManager.Settings.rearView);
			}
			WeaponSelector currentWeaponSelector = AssociatedActor.UnchangingElements.myWeaponSelectScript;
			if (currentWeaponSelector.currentWeaponSelected != null)
			{
				currentWeaponSelector.MakePhysicalWeaponKinematicAndPutInRightHand();
			}
			// Velocities and motor torque are zeroed so no crash motion or drive carries over to
			// the new pose.
			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;
			bikeTransform.position = finalPosition;
			bikeTransform.rotation = newRotation;

			wheelColliderFront.motorTorque = 0;
			wheelColliderRear.motorTorque = 0;

			if (!AssociatedActor.IsPlayerControlled)
			{
				// Only a bullet weapon is checked; the as cast yields null for other controller
				// types, which are skipped.
				if (AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected != null && AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
				{
					AIProjectileWeaponCombatController weapon = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<AICombatControllerBase>() as AIProjectileWeaponCombatController;
					if (weapon != null)
					{
						weapon.StopEnemyFromFiringRightAfterSpawning();
					}
				}
			}

			if (OnlineMultiplayerController.onlineModeOn)
			{
				// Online, the final pose goes to the multiplayer controller's command call so it
				// can be applied elsewhere.
				AssociatedActor.myMultiplayerActorControllerScript.CallCmdClientRespawnAfterKnockedOffBike(finalPosition, newRotation);
			}

		}
	}

	/// <summary>
	/// Applies a respawn whose pose is given from outside, with no position search. A dead actor is
	/// revived first; during START_OF_RACE the bike is neither moved nor made invincible.
	/// </summary>
	public void ClientRespawnAfterKnockedOffBike(Vector3 newPosition, Quaternion newRotation, bool isFakeClientDeath = false)
	{
		if (!AssociatedActor.HealthTracker.isAlive)
		{
			AssociatedActor.HealthTracker.GetComponent<PlayerHealthTracker>().OnlineMultiplayerRevivePlayer(false);
		}
		IsKnockedOffBike = false;
		inShortcutTriggerBoxCount = 0;
		bikeOnBikeCollider.ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(true);
		RagdollController ragdollController = AssociatedActor.GetRagdoll(false);
		if (ragdollController != null)
		{
			ragdollController.ToggleRagdoll(false);
			AssociatedActor.ReleaseRagdoll();
		}

		AssociatedActor.RiderAnim.Respawn();
		TransitionBackToNonCrashedBikePhysicsModel();

		if (OnlineMultiplayerController.Instance.currentMode != OnlineMultiplayerController.CurrentMode.START_OF_RACE)
		{


			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;
			bikeTransform.position = newPosition;
			bikeTransform.rotation = newRotation;
			// The sync position and the trigger box rigidbody are moved too, so syncing starts
			// from the new point rather than the crash spot.
			AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.NetworksyncPosition = newPosition;
			wheelColliderFront.motorTorque = 0;
			wheelColliderRear.motorTorque = 0;

			if (AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody != null)
				AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.position = newPosition;
			// A fake client death skips the invincibility window.
			if (!isFakeClientDeath)
				AssociatedActor.myMultiplayerActorControllerScript.MakePlayerInvincibleAfterRespawn();
		}
		// Weapon sync runs in every mode, including START_OF_RACE.
		AssociatedActor.myMultiplayerActorControllerScript.SyncWeapon_client(AssociatedActor.myMultiplayerActorControllerScript.syncMyWeapon);

	}
	#endregion

	/// <summary>
	/// Puts the bike back on the road from where it is now, without clearing IsKnockedOffBike or
	/// the ragdoll. Damage is capped so health stays at least 20: health 50 takes 10 and keeps 40;
	/// health 25 takes 5 and keeps 20; health 15 gives max(-5, 0) = 0.
	/// </summary>
	public void PutThisBikerBackOnTheTrack(bool dealDamage)
	{
		if(dealDamage)
		{
			// deal damage, but make sure that this damage doesn't kill them
			float damage = 10;
			float dontKillActorDamage = 20f;
			float healthLeft = AssociatedActor.HealthTracker.CurrentHealth;

			PuttingThisRiderBackOnThePath = true;

			if (healthLeft - damage < dontKillActorDamage)
			{
				damage = Math.Max(healthLeft - dontKillActorDamage, 0.0f);
			}

			AssociatedActor.HealthTracker.DamageDealtAttempt(damage, null, null);

			PuttingThisRiderBackOnThePath = false;
		}


		// Only a living actor is moved, but the road nodes below are refreshed either way.
		if (AssociatedActor.HealthTracker.isAlive)
		{
			TransitionBackToNonCrashedBikePhysicsModel();

			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;

			Quaternion usedToBeRotation;

			bikeTransform.position = ChooseRespawnPosition(out usedToBeRotation, true);
			bikeTransform.rotation = usedToBeRotation;
		}

		AIBikeController.DetermineRoadNodesInFrontAndBehindActor(global::AIBikeController.SearchRadius.Extended, false);
		AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(global::AIBikeController.SearchRadius.Extended);
	}

	/// <summary>
	/// Same as the other overload, but the respawn search starts from customPos instead of the
	/// current position.
	/// </summary>
	public void PutThisBikerBackOnTheTrack(bool dealDamage, Vector3 customPos)
	{
		if (dealDamage)
		{
			// deal damage, but make sure that this damage doesn't kill them
			float damage = 10;
			float dontKillActorDamage = 20f;
			float healthLeft = AssociatedActor.HealthTracker.CurrentHealth;

			PuttingThisRiderBackOnThePath = true;

			if (healthLeft - damage < dontKillActorDamage)
			{
				damage = Math.Max(healthLeft - dontKillActorDamage, 0.0f);
			}

			AssociatedActor.HealthTracker.DamageDealtAttempt(damage, null, null);

			PuttingThisRiderBackOnThePath = false;
		}


		if (AssociatedActor.HealthTracker.isAlive)
		{
			TransitionBackToNonCrashedBikePhysicsModel();

			Rigidbody.velocity = Vector3.zero;
			Rigidbody.angularVelocity = Vector3.zero;

			Quaternion usedToBeRotation;

			bikeTransform.position = ChooseRespawnPosition(out usedToBeRotation, customPos, true);
			bikeTransform.rotation = usedToBeRotation;
		}

		AIBikeController.DetermineRoadNodesInFrontAndBehindActor(global::AIBikeController.SearchRadius.Extended, false);
		AIBikeController.DetermineRoadNodesInFrontAndBehindActorAltPath(global::AIBikeController.SearchRadius.Extended);
	}

	/// <summary>
	/// Puts the rider back on the bike where it stands: no position search and no velocity change.
	/// </summary>
	public void RespawnIfKnockedOffBikeBeforeSceneTransition()
	{
		//respawning on bike before scene transition
		Debug.Log("Ended race knocked off bike - respawning on bike before scene transition");
		IsKnockedOffBike = false;
		inShortcutTriggerBoxCount = 0;
		bikeOnBikeCollider.ToggleBikeOnBikeColliderBecauseKnockedOffBikeOrRespawned(true);
		RagdollController ragdollController = AssociatedActor.GetRagdoll(false);
		if (ragdollController != null)
		{
			ragdollController.ToggleRagdoll(false);
			AssociatedActor.ReleaseRagdoll();
		}

		AssociatedActor.RiderAnim.Respawn();
		TransitionBackToNonCrashedBikePhysicsModel();

		if (AssociatedActor.IsPlayer)
		{
			AssociatedActor.AssociatedPlayer.cameraPivot.ActorRespawned();
			AssociatedActor.AssociatedPlayer.rrHUD.ToggleRearviewMirror(SavedDataManager.Settings.rearView);
		}

		if (AssociatedActor.IsPlayer)
		{
			AssociatedActor.AssociatedPlayer.rrHUD.ToggleWeaponCrosshair(AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected);
		}
	}

	/// <summary>
	/// Making sure that our overlapsphere doesn't overlap you, or any other timeouted rigidbody in the scene
	/// </summary>
	private bool DoesPositionOverlapAVehicleOrBike(Vector3 pos, Transform ignoredTransform)
	{
		// Returns true when any collider on SpawnBlockingLayerMask within 8 units of pos is
		// neither ignoredTransform nor one of its descendants; IsChildOf is true for the transform
		// itself, so this bike never blocks itself. No hits give false.
		LayerMask spawnBlockingLayerMask = RROverseer.Instance.GeneralData.SpawnBlockingLayerMask;
		bool weWantToAvoidSpawningOnThisPosition = false;

		Collider[] overlapSphereResults = Physics.OverlapSphere(pos, 8.0f, spawnBlockingLayerMask);
		for (int i = 0; i < overlapSphereResults.Length; i++)
		{
			if (!overlapSphereResults[i].transform.IsChildOf(ignoredTransform))
			{
				weWantToAvoidSpawningOnThisPosition = true;
				break;
			}
		}
		return weWantToAvoidSpawningOnThisPosition;
	}

	private Vector3 ChooseRespawnPosition(out Quaternion rotation, bool useCurrentPosition = false)
	{
		// Search origin is the bike's current position when useCurrentPosition is set, otherwise
		// the stored crash location.
		return ChooseRespawnPosition(out rotation, useCurrentPosition ? bikeTransform.position : locationWhenKnockedOffBike, useCurrentPosition);
	}

	private Vector3 ChooseRespawnPosition(out Quaternion rotation, Vector3 respawnFromHere, bool useCurrentPosition = false)
	{
		RoadData roadDataWeSpawnOn;
		RoadNode[] roadNodesArray;

		// Online and offline use different road data; later steps may switch to another road if
		// its nearest node is closer.
		if (OnlineMultiplayerController.onlineModeOn)
		{
			roadDataWeSpawnOn = OnlineMultiplayerController.Instance.roadData;
			roadNodesArray = OnlineMultiplayerController.Instance.roadData.nodes;
		}
		else
		{
			roadDataWeSpawnOn = AIBikeController.roadData;
			roadNodesArray = AIBikeController.roadData.nodes;
		}

		// With no nodes there is nothing to search, so DEBUG_ResetPosition with identity rotation
		// is returned.
		if(roadNodesArray.Length == 0)
		{
			rotation = Quaternion.identity;
			return RRBike.DEBUG_ResetPosition;
		}

		Vector3 pos = respawnFromHere;
		int index = RRUtility.FindClosestRoadNode(pos, roadDataWeSpawnOn.nodes, 0, roadDataWeSpawnOn.nodes.Length - 1);
		// Keeps the start node 50 nodes from each end: with 400 nodes, a closest index of 12
		// becomes 50 and 380 becomes 350.
		int minRoadIndex = 50;
		if (index < minRoadIndex)
		{
			index = minRoadIndex;
		}
		else if (index > roadDataWeSpawnOn.nodes.Length - minRoadIndex)
		{
			index = roadDataWeSpawnOn.nodes.Length - minRoadIndex;
		}
		RoadNode initialClosestRoadNode = roadNodesArray[index];

		// Unless aiPhysicsOverride is set, the road equipped this frame is compared and used if
		// its clamped node is nearer; online both reads are the same road data.
		if (!aiPhysicsOverride)
		{
			RoadData currentlyEquippedRoadDataThisFrame;
			if (!OnlineMultiplayerController.onlineModeOn)
			{
				currentlyEquippedRoadDataThisFrame = RRSceneManager.Instance.mainRoad;
			}
			else
			{
				currentlyEquippedRoadDataThisFrame = OnlineMultiplayerController.Instance.roadData;
			}
			index = RRUtility.FindClosestRoadNode(pos, currentlyEquippedRoadDataThisFrame.nodes, 0, currentlyEquippedRoadDataThisFrame.nodes.Length - 1);
			if (index < minRoadIndex)
			{
				index = minRoadIndex;
			}
			else if (index > roadDataWeSpawnOn.nodes.Length - minRoadIndex)
			{
				index = roadDataWeSpawnOn.nodes.Length - minRoadIndex;
			}
			RoadNode anotherClosestRoadNode = currentlyEquippedRoadDataThisFrame.nodes[index];

			float sqrDistFromBikeToAnotherClosestPath = (anotherClosestRoadNode.position - pos).sqrMagnitude;
			float sqrDistFromBikeToInitialClosestPath = (initialClosestRoadNode.position - pos).sqrMagnitude;
			if (sqrDistFromBikeToAnotherClosestPath < sqrDistFromBikeToInitialClosestPath)
			{
				initialClosestRoadNode = anotherClosestRoadNode;
				roadDataWeSpawnOn = currentlyEquippedRoadDataThisFrame;
				roadNodesArray = currentlyEquippedRoadDataThisFrame.nodes;
			}
		}

		// Road layer index turned into a one-bit mask for the raycasts.
		LayerMask roadLayerMask = 1 << RROverseer.Instance.GeneralData.RoadLayer;
		bool spawnPositionFound = false;
		int roadNodeIndex = initialClosestRoadNode.index;
		// Walks backward from the start node toward index 0 and accepts the first node passing
		// every check.
		do
		{
			initialClosestRoadNode = roadNodesArray[roadNodeIndex];
			if (!DoesPositionOverlapAVehicleOrBike(initialClosestRoadNode.position, bikeTransform))
			{
				RaycastHit hit;
				// Rays start 9 units above and reach 12, so road must lie within 3 units below the
				// node and at node plus and minus its direction.
				Vector3 raycastFromPos = initialClosestRoadNode.position + Vector3.up * 9;
				if (Physics.Raycast(raycastFromPos, Vector3.down, out hit, 12, roadLayerMask))
				{
					if (Physics.Raycast(raycastFromPos + initialClosestRoadNode.direction, Vector3.down, out hit, 12, roadLayerMask))
					{
						if (Physics.Raycast(raycastFromPos - initialClosestRoadNode.direction, Vector3.down, out hit, 12, roadLayerMask))
						{
							bool rayCastHitNoSpawnZone = false;
							var noSpawnZones = NoSpawnZone.AllInstances;
							for (int i = 0; i < noSpawnZones.Count; i++)
							{
								// The zone test uses the hit of the last ray, at node minus
								// direction.
								if (noSpawnZones[i].BoxCollider.bounds.Contains(hit.point))
								{
									rayCastHitNoSpawnZone = true;
									break;
								}
							}

							if (!rayCastHitNoSpawnZone)
							{
								int ahead_node_index;
								if (!OnlineMultiplayerController.onlineModeOn)
								{
									// Road must continue ahead: 28 nodes with one local player, 32
									// with several, 34 online, clamped to the last node. Starting
									// at node 200 with one player, nodes 201 to 227 each need road
									// below.
									if (RRGameMode.Current.Players.Count == 1)
									{
										ahead_node_index = initialClosestRoadNode.index + 28;
									}
									else
									{
										ahead_node_index = initialClosestRoadNode.index + 32;
									}
								}
								else
								{
									ahead_node_index = initialClosestRoadNode.index + 34;
								}
								ahead_node_index = Mathf.Clamp(ahead_node_index, 0, roadDataWeSpawnOn.nodes.Length - 1);
								bool gap_in_track_found = false;
								for (int node_index = initialClosestRoadNode.index + 1; node_index < ahead_node_index; node_index++)
								{
									RaycastHit ahead_spawn_hit;
									if (!Physics.Raycast(roadDataWeSpawnOn.nodes[node_index].position + Vector3.up * 9, Vector3.down, out ahead_spawn_hit, 12, roadLayerMask))
									{
										gap_in_track_found = true;
										break;
									}
								}
								if (!gap_in_track_found)
								{
									spawnPositionFound = true;
									break;
								}
							}
						}
					}
				}
			}

			roadNodeIndex--;
		}
		while (roadNodeIndex >= 0);

		// No valid spawn point was found.  Fall back to an early spline node.
		if (!spawnPositionFound)
		{
			Debug.LogWarning("Unable to find a valid spawn position." + AssociatedActor.name + " " + index + " " + roadDataWeSpawnOn.roadName);
			initialClosestRoadNode = roadNodesArray[1];
		}

		// If we're at the end, just respawn at the previous location.
		if (initialClosestRoadNode.index == roadNodesArray.Length - 1)
		{
			// The last node has no node after it, so step back one: with 400 nodes, 399 becomes
			// 398 and the front node is 399.
			initialClosestRoadNode = roadNodesArray[initialClosestRoadNode.index - 1];
		}
		RoadNode inFrontOfClosestRoadNode = roadNodesArray[initialClosestRoadNode.index + 1];

		// The AI controller's route pair is set to the chosen node and the one after it.
		this.AIBikeController.roadNodeBehindBikeRouteRiderWillTake = initialClosestRoadNode.position;
		this.AIBikeController.roadNodeBehindBikeIndexRouteRiderWillTake = initialClosestRoadNode.index;
		this.AIBikeController.roadNodeInFrontOfBikeRouteRiderWillTake = inFrontOfClosestRoadNode.position;
		this.AIBikeController.roadNodeInFrontOfBikeIndexRouteRiderWillTake = inFrontOfClosestRoadNode.index;

		if (OnlineMultiplayerController.onlineModeOn)
		{
			AssociatedActor.RoadPosition.SetNodes(inFrontOfClosestRoadNode.index, initialClosestRoadNode.index);
		}
		else
		{
			// Correctly determine actor's alternate road node pair, after spawning on the road
			if(RRGameMode.Current.CurrentMission.AlternateRouteUse != TrackSpawnManager.AltTrackPathsNeeded.NONE)
			{
				// With alternate routes in use the AI controller recomputes the node pair across
				// all paths instead of setting it directly.
				AIBikeController.DetermineRoadNodesInFrontAndBehindActor(global::AIBikeController.SearchRadius.All, false);
			}
			else
			{
				AssociatedActor.RoadPosition.SetNodes(inFrontOfClosestRoadNode.index, initialClosestRoadNode.index);
			}
		}

		// Faces along the node's direction; online, a rider who has finished the race is turned
		// the other way.
		Vector3 lookAtPos = initialClosestRoadNode.direction;
		if (OnlineMultiplayerController.onlineModeOn)
		{
			if (AssociatedActor.myMultiplayerActorControllerScript.syncFinishedRace == true)
			{
				lookAtPos = -lookAtPos;
			}
		}

		rotation = Quaternion.LookRotation(lookAtPos);

		RaycastHit outHit;
		Vector3 raycastPos = initialClosestRoadNode.position + Vector3.up * 9;
		// The surface point is cast again from the chosen node, since the loop's hit may come from
		// another ray.
		Physics.Raycast(raycastPos, Vector3.down, out outHit, 12, roadLayerMask);

		Vector3 returnValue;
		returnValue = outHit.point;

		// Offsets by the vector from the motorcycle instantiation point to the vehicle transform,
		// so that point lands on the road: if the point sits 0.5 below the vehicle transform, the
		// result is 0.5 above the hit.
		returnValue += AssociatedActor.VehicleTransform.position - AssociatedActor.UnchangingElements.motorcyclePrefabInstantiationPoint.position;

		return returnValue;
	}
}
