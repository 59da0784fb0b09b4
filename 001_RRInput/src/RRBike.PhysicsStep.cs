/*
 * Runs each bike's physics step. BikeFixedUpdateBehavior reads local velocity and classifies what
 * each wheel collider touches. It then takes one of three paths: kick knockback, the AI
 * supplement, or the player's off-road, driving and steering. After that it applies the shared
 * drag and stabilising torques. The wheel states written by AnalyzeGroundUnderWheelCollider are
 * the shared state that nearly every other method reads. KeepTrackOfBikeInAir turns them into the
 * airborne flags that gate landing effects, vertical drag and strafing. Player methods change
 * wheel collider brake torque, friction and playerMaxSpeed through on/off flags, so each change
 * and its undo must stay paired. MagnetingPlayerAttraction adds a horizontal pull that keeps a
 * computer rider near the nearest player.
 */
using UnityEngine;
using System.Linq;
using BradaNo.Tools;

public partial class RRBike : MonoBehaviour
{
	/// <summary>
	/// Pulls this bike along or against the nearest player's (or ally's) facing so it stays close.
	/// It returns without adding force on nitro, brake or reverse input, beyond 60 m, below a
	/// forward speed of 60, online against a teammate, or when the other bike
	/// is on nitro.
	/// </summary>
	void MagnetingPlayerAttraction()
	{
		// No magnetic attraction when player is zooming away.
		if (IsNitroOn || ActorController.Brake.Value > 0f || ActorController.Reverse.Value > 0f)
		{
			return;
		}

		// No attraction if the player is farther away than 60 meters.
		if (nearestPlayerOrAllySqrDistance > (60f * 60f))
		{
			return;
		}

		// A value of 60 serves here as a minimum forward speed,
		// and below as both a speed threshold and the strength of the speed-matching term.
		if (ForwardSpeed < 60f)
		{
			return;
		}

		// THis is how we know this is an AI's bike.
		if (nearestPlayerBikeScript != null)
		{
			RRBike otherBike = nearestPlayerBikeScript;

			if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.myMultiplayerActorControllerScript.myTeam == otherBike.AssociatedActor.myMultiplayerActorControllerScript.myTeam)
			{
				return;
			}

			// Just in case.
			if (otherBike.IsNitroOn)
			{
				return;
			}

			Vector3 directionOfMagneticPull = Vector3.zero;

			float playerBikeForwardSpeed = otherBike.ForwardSpeed;

			// Magneting behind behavior only works if the AI controller also checks for online speed to tweak its throttle.
			if (OnlineMultiplayerController.onlineModeOn)
			{
				playerBikeForwardSpeed = otherBike.AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.velocity.magnitude;
			}

			// This AI's bike isn't in front of the player's (or ally's) bike...	you're distance is still within the range
		

			if (!isInFrontOfPlayer)
			{
				directionOfMagneticPull = nearestPlayerBikeScript.bikeTransformForward * BlackHoleAttractionMultiplier;

				// Within 25 m, if this bike is already more than 5% faster than the player, a term
				// along our own forward is subtracted. For example, with the player at 20 and this
				// bike above 21, the bike is held back instead of overshooting.
				if (playerBikeForwardSpeed > 60f && ForwardSpeed > (playerBikeForwardSpeed * 1.05f) && nearestPlayerOrAllySqrDistance < 25f * 25f)
				{
					directionOfMagneticPull -= bikeTransformForward * 60f;
				}
			}
			else
			{
				directionOfMagneticPull = -nearestPlayerBikeScript.bikeTransformForward * BlackHoleAttractionMultiplier;

				// Mirror case: in front but more than 5% slower (player at 20, this bike under 19)
				// adds push along our own forward so the gap holds.
				if (playerBikeForwardSpeed > 60f && ForwardSpeed < (playerBikeForwardSpeed * 0.95f) && nearestPlayerOrAllySqrDistance < 25f * 25f)
				{
					directionOfMagneticPull += bikeTransformForward * 60f;
				}
			}

			// Zeroing y keeps the pull horizontal, so it never lifts the bike or presses it down.
			// Acceleration mode makes the result independent of mass.
			directionOfMagneticPull.y = 0;
			Rigidbody.AddForce(directionOfMagneticPull, ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// Entry point for each physics step. Order matters: ForwardSpeed and both wheel states are
	/// computed first and read by every later branch. A kicked bike returns before the off-road,
	/// driving, drag and stabilising steps, so during knockback only the kick impulse acts on it.
	/// </summary>
	private void BikeFixedUpdateBehavior()
	{
		// don't zero the constraints every FixedUpdate since it's a world function and therefore more expensive.
		if (AssociatedActor.IsPlayer && Rigidbody.constraints != RigidbodyConstraints.None)
		{
			Rigidbody.constraints = RigidbodyConstraints.None;
		}

		// Local z velocity is the signed speed along the bike's nose; a negative value means the
		// bike is rolling backwards.
		localVelocity = bikeTransform.InverseTransformDirection(Rigidbody.velocity);
		ForwardSpeed = localVelocity.z;

		AnalyzeGroundUnderWheelCollider(ref frontWheelHitCollisionData, wheelColliderFront, ref frontWheelState);
		AnalyzeGroundUnderWheelCollider(ref rearWheelHitCollisionData, wheelColliderRear, ref rearWheelState);
		// The flip happens after both wheels are analysed. As a result, non-player bikes
		// reclassify their surface only on alternate steps.
		onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate = !onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate;

		// If not spinning out or otherwise knocked off of bike, perform these in air physics and ai logic.
		if (!IsKnockedOffBike)
		{
			KeepTrackOfBikeInAir();

			if (aiPhysicsOverride)
			{
				// When an AI is being kicked, it's force ignores most of its Bike scrips AI physics.
				if (IsBeingKicked)
				{
					// The reducer shortens the 0.1 s impulse window. The default 0.01 leaves 0.09
					// s of pushing; the cases below shorten it further for tougher or indirectly
					// hit riders.
					float howLongApplyKickForceReducer = 0.01f;

					if (wereWeBumpedBySomeoneWhoWasKicked)
					{
						howLongApplyKickForceReducer = 0.04f;
					}
					else if (AssociatedActor.actorStats.kickVulnerability == ActorStats.KickVulnerability.BARELY_PUSHED)
					{
						howLongApplyKickForceReducer = 0.075f;
					}
					else if (AssociatedActor.actorStats.kickVulnerability == ActorStats.KickVulnerability.NO_REACTION)
					{
						howLongApplyKickForceReducer = 0.09f;
					}

					if (isBeingCritKicked)
					{
						howLongApplyKickForceReducer -= 0.05f;
					}

					// The impulse repeats every step while Time.time is below kick time + 0.1 −
					// reducer. For example, BARELY_PUSHED with a crit kick gives 0.075 − 0.05 =
					// 0.025, so about 0.075 s of VelocityChange pushes, each adding the full kick
					// velocity.
					if (Time.time < momentWhenKickedLast + KickedForceApplyDuration - howLongApplyKickForceReducer)
					{
						Vector3 forceWhoWillBeKickedForNextFixedUpdate = kickedDirectionForNextFixedUpdate * ForceWhenKicked_AI;

						Rigidbody.AddForce(forceWhoWillBeKickedForNextFixedUpdate, ForceMode.VelocityChange);
					}

					// Knockback lasts 1 s minus this value. For example, NO_REACTION gives 0.1 s;
					// with a crit kick it becomes 0.9 − 0.5 = 0.4, so 0.6 s. Here NO_REACTION is
					// checked before being bumped, the reverse of the reducer's order above.
					float howLongKickForceRemainsForEver = 0.15f;

					if (AssociatedActor.actorStats.kickVulnerability == ActorStats.KickVulnerability.NO_REACTION)
					{
						howLongKickForceRemainsForEver = 0.9f;
					}
					else if (wereWeBumpedBySomeoneWhoWasKicked)
					{
						howLongKickForceRemainsForEver = 0.7f;
					}
					else if (AssociatedActor.actorStats.kickVulnerability == ActorStats.KickVulnerability.BARELY_PUSHED)
					{
						howLongKickForceRemainsForEver = 0.55f;
					}

					if (isBeingCritKicked)
					{
						howLongKickForceRemainsForEver -= 0.5f;
					}

					if (Time.time > momentWhenKickedLast + KickedEffectsDuration_AI - howLongKickForceRemainsForEver)
					{
						ToggleKickedPhysicsEffects(false);
					}

					// Returning here skips the AI supplement, vertical drag and every stabilising
					// torque for the whole knockback.
					return;
				}
				else
				{
					// Online and offline AI use separate helper components, and only the one
					// matching the current mode is called.
					if (OnlineMultiplayerController.onlineModeOn)
					{
						bikeScriptMultiplayerAI.BikeBehaviorAISupplement();
					}
					else
					{
						bikeScriptAI.BikeBehaviorAISupplement();
					}
				}
			}
			else
			{
				// This is considered a kick force that the player will receive.
				if (IsBeingKicked)
				{
					// Players get a fixed 0.1 s impulse window and 0.5 s of knockback, whatever
					// their kick vulnerability.
					if (Time.time < momentWhenKickedLast + KickedForceApplyDuration)
					{
						Vector3 forceWhoWillBeKickedForNextFixedUpdate = kickedDirectionForNextFixedUpdate * ForceWhenKicked_Player;

						Rigidbody.AddForce(forceWhoWillBeKickedForNextFixedUpdate, ForceMode.VelocityChange);
					}

					if (Time.time > momentWhenKickedLast + KickedEffectsDuration_Player)
					{
						ToggleKickedPhysicsEffects(false);
					}

					return;
				}

				// Must run before driving, because it changes playerMaxSpeed, which
				// ApplyForwardForce_playerOnly reads in the same step.
				CheckForApplyOffRoadPhysics_playerOnly();

				// Prompt the player to get back on track if they go far off.
				if (offRoadPhysicsOn_playerOnly && !OnlineMultiplayerController.onlineModeOn)
				{
					// The prompt appears once 7 s have passed since going off-road, and is not
					// requested again while it is already shown.
					if (!AssociatedActor.AssociatedPlayer.rrHUD.UI_tooFarFromTrack.enabled)
					{
						if (Time.time > momentWhenPlayerFirstWentOffroad_playerOnly + TimeBeforeDisplayGetBackOnRoadPrompt_playerOnly)
						{
							AssociatedActor.AssociatedPlayer.rrHUD.DisplayPressButtonToGetBackOnTrackMesssage();
						}
					}
				}

				DrivingTurningAndStrafing_playerOnly();

				if (DEBUG_PlayerOffRoadVerticalSlip)
				{
					AlterForwardWheelFrictionAndThrottleForceAllowedBasedOnTilt_playerOnly();
				}

			}

			// Offline, every bike may get vertical drag. Online, it is applied only to locally
			// controlled bikes, never to ones driven over the network.
			if (!OnlineMultiplayerController.onlineModeOn)
			{
				if (!Manager<RRSceneManager>.Instance.NoExtraVerticalDragOnBikes && DEBUG_ExtraVerticalDrag && !SuspendVerticalDragForceBecauseOfJumpJets)
				{
					ApplyVerticalLinearDragForceToBikeInAir();
				}
			}
			else if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !SuspendVerticalDragForceBecauseOfJumpJets && !Manager<RRSceneManager>.Instance.NoExtraVerticalDragOnBikes)
			{
				ApplyVerticalLinearDragForceToBikeInAir();
			}

			// These stabilisers run for both AI and player bikes, after any driving forces from
			// this step.
			if (DEBUG_KeepFrontWheelOnGround)
			{
				KeepFrontWheelOnGround();
			}

			if (DEBUG_KeepRearWheelOnGround)
			{
				KeepRearWheelOnGround();
			}

			if (DEBUG_AngleBikeDownWhenInAir)
			{
				AngleBikeDownWhenInTheAir();
			}

			if (DEBUG_BikeUprightTorque)
			{
				KeepBikeUpright();
			}
		}
		else
		{
			// Being knocked off clears both airborne flags without calling LandingEffects, so no
			// landing sound or animation plays for that airborne phase.
			BikeInAirTimerTicking = false;
			InAirForAwhile = false;
		}
	}

	/// <summary>
	/// The auto-brake check runs first. While it holds the bike with high brake torque, no
	/// throttle, reverse or steering is applied. Otherwise the current gear chooses between forward
	/// force plus manual braking, or reverse force with reverse slowdown as fallback. Steering
	/// follows the same gear, and is skipped during a kick or outside the two allowed capability
	/// states.
	/// </summary>
	private void DrivingTurningAndStrafing_playerOnly()
	{
		// Don't let network controlled bikes control themselves!
		if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{
			return;
		}

		CheckForToggleAutoBrakeBecauseNoInputOrSpeed_playerOnly();

		if (!highBrakeTorqueBecauseMovingSlowly)
		{
			if ((AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL) || AssociatedActor.currentCapabilityState == RRActor.CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT)
			{
				// If we are on ground, then adjust reverse gear if necessary
				if (frontWheelState != WheelStates.IN_AIR || rearWheelState != WheelStates.IN_AIR)
				{
					CheckForReverseGearToggle();
				}
				else
				{
					isInReverseGear = false;
				}

				// Then, perform forward or reverse force and steering
				if (!isInReverseGear)
				{
					ApplyForwardForce_playerOnly();
					ApplyForwardGearManualSlowDownTorque_playerOnly();

					if (DEBUG_ReduceSideFrictionOnBrake)
					{
						HandbrakeWheelSideFrictionModulationForPowerslide_playerOnly();
					}
				}
				else
				{
					// Reverse slowdown runs only when ApplyReverseGearForce_playerOnly reports
					// that it applied no force.
					if (!ApplyReverseGearForce_playerOnly())
					{
						ApplyReverseGearManualSlowDownForce_playerOnly();
					}
				}
			}

			if (!IsBeingKicked)
			{// if someone is kicking the bike, don't steer... makes a lot more sense!
				if ((AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL) || AssociatedActor.currentCapabilityState == RRActor.CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT)
				{
					if (!isInReverseGear)
					{
						SteerForwardGear_playerOnly();
					}
					else
					{
						SteerReverseGear_playerOnly();
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts freezeTurningTimer down while a player touches another player. When it drops below
	/// zero it clamps to 0, clears the contact flag and removes the rotation freeze.
	/// </summary>
	private void UpdateFreezeControlTimer()
	{
		if (areWeAPlayerTouchingAnotherPlayer && AssociatedActor.IsPlayer)
		{
			freezeTurningTimer -= Time.deltaTime;
			if (freezeTurningTimer < 0)
			{
				freezeTurningTimer = 0;
				areWeAPlayerTouchingAnotherPlayer = false;
				UnconstrainRigidbodyRotation();
			}
		}
	}

	/// <summary>
	/// Use this to communicate to other scripts what stage of the physics loop 
	/// the bike sits in (in the air, not moving, etc). 
	/// </summary>
	public WheelStates FrontWheelState
	{
		get
		{
			return frontWheelState;
		}
	}

	/// <summary>
	/// Use this to communicate to other scripts what stage of the physics loop 
	/// the bike sits in (in the air, not moving, etc). 
	/// </summary>
	public WheelStates RearWheelState
	{
		get
		{
			return rearWheelState;
		}
	}


	/// <summary>
	/// Analyzes the ground under wheel collider.
	/// </summary>
	/// <param name="myWheelState">the local state variable for the relevant wheel.</param>
	/// <param name="wheelCollider">the wheel effect to collect and analyze data for.</param>
	private void AnalyzeGroundUnderWheelCollider(ref WheelHit wheelHitData, WheelCollider wheelCollider, ref WheelStates myWheelState)
	{
		if (!wheelCollider.enabled)
		{
			myWheelState = WheelStates.DISABLED;
		}
		else
		{
			// Check whether we in the air or not
			if (wheelCollider.GetGroundHit(out wheelHitData))
			{
				if (AssociatedActor.IsPlayer || onlyUpdateGroundUnderWheelColliderEveryOtherFixedUpdate)
				{
					// if the player bike or an even AI equest to collect collision data, this block will trigger. This saves on processing!

					myWheelState = WheelStates.ON_DONT_TILT_CONFORM_SURFACE;

					Collider other = wheelHitData.collider;

					if (other != null)
					{
						if (other.GetComponent<TAGSubstanceRoad>() != null)
						{
							myWheelState = WheelStates.ON_SMOOTH_ROAD_SURFACE;
						}
						else if (other.GetComponent<TAGSubstanceTerrain>() != null)
						{
							// Terrain inside any shortcut trigger box counts as smooth road, so
							// off-road slowdown and the get-back-on-track prompt don't trigger on
							// shortcuts.
							if (inShortcutTriggerBoxCount > 0)
							{
								myWheelState = WheelStates.ON_SMOOTH_ROAD_SURFACE;
							}
							else
							{
								myWheelState = WheelStates.ON_BUMPY_TERRAIN_SURFACE;
							}
						}
					}
				}
			}
			else if (wheelCollider.isGrounded)
			{
				// Hit something but not a traceable object!
				myWheelState = WheelStates.ON_DONT_TILT_CONFORM_SURFACE;
			}
			else
			{
				myWheelState = WheelStates.IN_AIR;
			}
		}
	}

	/// <summary>
	/// Becomes true once both wheels have been off the ground for more than 0.2 s; it gates in-air
	/// strafing.
	/// </summary>
	public bool InAirForAwhile { get; private set; }
	/// <summary>
	/// True from the first step with both wheels off the ground until landing; it gates vertical
	/// drag and marks that landing effects are due.
	/// </summary>
	public bool BikeInAirTimerTicking { get; private set; }

	/// <summary>
	/// When the bikes tires are - wait for it - off the ground, we need to track
	/// that time. 
	///
	/// Also, there is some physics to be performed while in the air. 
	/// </summary>
	private void KeepTrackOfBikeInAir()
	{
		if (frontWheelState == WheelStates.IN_AIR)
		{
			if (rearWheelState == WheelStates.IN_AIR || rearWheelState == WheelStates.DISABLED)
			{
				if (!BikeInAirTimerTicking)
				{
					momentWhenBikeLastLeftGround = Time.time;
					BikeInAirTimerTicking = true;
				}

				if (Time.time > momentWhenBikeLastLeftGround + TimeOffGroundUntilSaidToBeInAirAwhile)
				{
					InAirForAwhile = true;
				}

				// The rider stands after TimeOffGroundUntilRiderStandup seconds in the air, but
				// only when READY_FOR_ANYTHING. Otherwise the rider is forced back into the seat
				// on every airborne step.
				if (Time.time > momentWhenBikeLastLeftGround + TimeOffGroundUntilRiderStandup && AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL)
				{
					AssociatedActor.RiderAnim.ToggleStandOnBike(true);
				}
				else
				{
					AssociatedActor.RiderAnim.ToggleStandOnBike(false);
				}

				float yVelocity = Rigidbody.velocity.y;

				// Records when the descent began. The time from this moment to landing is the
				// falling time used for sound volume, camera shake and the landing animation.
				// Rising again resets the record.
				if (yVelocity < 0f)
				{
					if (!inAirYVelocityIsNegative)
					{
						inAirYVelocityIsNegative = true;
						momentWhenInAirYVelocityTurnedNegative = Time.time;
					}
				}
				else
				{
					inAirYVelocityIsNegative = false;
				}

				return; // continue to do other stuff but return so that the BikeInAirTimerTicking=false flag isn't hit.
			}
		}

		if (BikeInAirTimerTicking)
		{
			BikeInAirTimerTicking = false;

			LandingEffects();

			InAirForAwhile = false;
		}
	}

	/// <summary>
	/// Effects play only if the bike was descending when it landed; the sit-down call at the end
	/// always runs. For example, 1 s of descent with FallingTimeForMaxSuspensionVolume at 2 gives
	/// volume 0.5 and half of MaxCameraShakeOnLanding.
	/// </summary>
	private void LandingEffects()
	{
		if (inAirYVelocityIsNegative)
		{
			inAirYVelocityIsNegative = false;
			float fallingTime = Time.time - momentWhenInAirYVelocityTurnedNegative;

			PlaySuspensionAudioSource(RRUtility.ChooseRandomAudioSource(audiosSuspensionBounce), fallingTime);

			if (fallingTime > MinTimeFallingForCameraShake)
			{
				// Shake applies only to a local human rider: an offline player, or online a
				// locally controlled actor that is not an online AI.
				if ((AssociatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn) || (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !AssociatedActor.IsOnlineAI))
				{
					CameraShakeScriptNoCoroutines camerasCameraShake = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;

					if (camerasCameraShake != null)
					{
						// Shake grows linearly with fall time and is capped at 2 s of falling.
						float shakeAmount = Mathf.Clamp01(fallingTime / FallingTimeForMaxCameraShake) * MaxCameraShakeOnLanding;

						camerasCameraShake.DoShakeSimple(3, new Vector3(0.3f, 1f, 1f), shakeAmount, 67.3f, 0.4f);
					}
				}
			}

			// Landing animations are skipped during a melee attack. The hard-landing threshold is
			// tested first, so it wins whenever both thresholds are exceeded.
			if (!AssociatedActor.UnchangingElements.myMeleeCombatScript.currentlyPerformingMeleeWeaponAttack)
			{
				if (fallingTime > FallingTimeThresholdForHardLandingAnimation)
				{
					AssociatedActor.RiderAnim.JostleForwardInSeat();
				}
				else if (fallingTime > FallingTimeThresholdForNormalLandingAnimation)
				{
					AssociatedActor.RiderAnim.LandFromJump();
				}
			}
		}

		AssociatedActor.RiderAnim.ToggleStandOnBike(false);
	}

	/// <summary>
	/// A null source is ignored. Volume is set only when the source is idle, so a source
	/// retriggered while playing keeps its earlier volume.
	/// </summary>
	private void PlaySuspensionAudioSource(AudioSource chosenAudioSource, float fallingTime)
	{
		if (chosenAudioSource == null)
		{
			return;
		}

		if (!chosenAudioSource.isPlaying)
		{
			chosenAudioSource.volume = Mathf.Clamp01(fallingTime / FallingTimeForMaxSuspensionVolume);

			chosenAudioSource.RRPlay(true);
		}
		else
		{
			chosenAudioSource.RRPlay(true);
		}
	}

	/// <summary>
	/// The last usable ground normal in bike space. It keeps its old value while a wheel rests on
	/// an untagged surface or reports a normal with zero y.
	/// </summary>
	public Vector3 LocalNormal { get; private set; }
	/// <summary>
	/// Rolls the bike toward the ground normal, or toward world up when fully airborne, with torque
	/// proportional to the lean error. Front wheel contact takes priority over rear.
	/// </summary>
	private void KeepBikeUpright()
	{
		if (frontWheelState == WheelStates.ON_SMOOTH_ROAD_SURFACE || frontWheelState == WheelStates.ON_BUMPY_TERRAIN_SURFACE)
		{
			if (frontWheelHitCollisionData.normal.y != 0f)
			{
				LocalNormal = bikeTransform.InverseTransformDirection(frontWheelHitCollisionData.normal);
			}
		}
		else if (rearWheelState == WheelStates.ON_SMOOTH_ROAD_SURFACE || rearWheelState == WheelStates.ON_BUMPY_TERRAIN_SURFACE)
		{
			if (rearWheelHitCollisionData.normal.y != 0f)
			{
				LocalNormal = bikeTransform.InverseTransformDirection(rearWheelHitCollisionData.normal);
			}
		}
		else if (frontWheelState == WheelStates.IN_AIR && rearWheelState == WheelStates.IN_AIR)
		{
			LocalNormal = bikeTransform.InverseTransformDirection(Vector3.up);
		}

		localTiltGoal = LocalNormal;
		// Dropping z removes pitch, leaving only the sideways lean to correct.
		localTiltGoal.z = 0f;

		if (LocalNormal.z > 0.05f)
		{
			localTiltGoal = localTiltGoal.normalized;
		}

		if (localTiltGoal.y <= 0f)
		{
			angleDifferenceFromBike = previousAngleDifferenceFromBike;
		}
		else
		{
			// Measures the angle between bike up and the goal in the bike's x-y plane. A goal
			// straight up (x 0, y 1) gives atan2 90° and a difference of 0; a goal leaning 30°
			// sideways gives 30. A goal that points down keeps the previous step's value.
			angleDifferenceFromBike = 90f - Mathf.Abs((Mathf.Atan2(localTiltGoal.y, localTiltGoal.x) * Mathf.Rad2Deg));
		}

		if (rearWheelState != WheelStates.IN_AIR || frontWheelState != WheelStates.IN_AIR)
		{
			// With any wheel grounded, a jump of more than 70° between steps is discarded and the
			// previous angle is kept.
			float frameToFrameAngleDifference = Mathf.Abs(previousAngleDifferenceFromBike - angleDifferenceFromBike);

			if (frameToFrameAngleDifference > 70f)
			{
				angleDifferenceFromBike = previousAngleDifferenceFromBike;
			}
		}

		previousAngleDifferenceFromBike = angleDifferenceFromBike;

		// Multiplying by 0.005555 maps 0–180° onto 0–1; for example, 30° gives about 0.167 of
		// MaxBikeUprightTorque.
		float UprightTorqueAmount = Mathf.Lerp(0f, MaxBikeUprightTorque, Mathf.Abs((angleDifferenceFromBike * 0.005555f)));

		// if the localRigidbodyUp is 1, the bike is perfectly upright. We are comparing vector3.up (the goal) with the rigidbody.up to get the angle difference and then multiplying it by a tweakable force to upright the bike
		Rigidbody.AddRelativeTorque(KeepBikeUprightMathHolder * UprightTorqueAmount * -Mathf.Sign(localTiltGoal.x));
	}

	/// <summary>
	/// Pitches the nose down (positive local x torque) only while the rear wheel is grounded and
	/// the front wheel is airborne.
	/// </summary>
	private void KeepFrontWheelOnGround()
	{
		if (frontWheelState == WheelStates.IN_AIR && rearWheelState != WheelStates.IN_AIR && rearWheelState != WheelStates.DISABLED)
		{
			Rigidbody.AddRelativeTorque(new Vector3(KeepFrontWheelOnGroundForce, 0f, 0f), ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// The opposite case reuses KeepFrontWheelOnGroundForce with its sign reversed, lowering the
	/// rear while only the front is grounded.
	/// </summary>
	private void KeepRearWheelOnGround()
	{
		if (frontWheelState != WheelStates.IN_AIR && frontWheelState != WheelStates.DISABLED && rearWheelState == WheelStates.IN_AIR)
		{
			Rigidbody.AddRelativeTorque(-KeepFrontWheelOnGroundForce * Vector3.right, ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// Players: a raycast up to 25 m straight down finds the ground. Its normal is projected onto
	/// the bike's pitch plane by removing the component along bike right. If that differs from bike
	/// up by more than 1°, the bike pitches toward it: full force when the normal leans forward, a
	/// third of it backwards. AI bikes skip the raycast.
	/// </summary>
	private void AngleBikeDownWhenInTheAir()
	{
		if (AssociatedActor.IsPlayer)
		{
			// do a raycast to see where the ground is, and adjust the angle the bike appears based on that!

			if (frontWheelState == WheelStates.IN_AIR && rearWheelState == WheelStates.IN_AIR)
			{
				if (Physics.Raycast(Rigidbody.position, Vector3.down, out raycastHitDataForAnglingDownInAir_playerOnly, 25f, angleDownWhenInAirLayerMask))
				{
					Vector3 surfaceNormal = raycastHitDataForAnglingDownInAir_playerOnly.normal;

					// The Dot product is a float value equal to the magnitudes of the two vectors multiplied together and then multiplied by the cosine of the angle between them.
					float dot = Vector3.Dot(surfaceNormal, bikeTransform.right);

					// Peliminary Vector.
					Vector3 prelimVec = raycastHitDataForAnglingDownInAir_playerOnly.normal - (bikeTransform.right * dot);

					float angleDown = Vector3.Angle(prelimVec, bikeTransform.up);

					if (angleDown > 1f)
					{
						float otherDot = Vector3.Dot(bikeTransform.forward, prelimVec);

						if (otherDot > 0f)
						{
							Rigidbody.AddRelativeTorque(AngleBikeDownWhenInAirForce * Vector3.right, ForceMode.Acceleration);
						}
						else
						{
							Rigidbody.AddRelativeTorque(-(AngleBikeDownWhenInAirForce * 0.33f) * Vector3.right, ForceMode.Acceleration);
						}
					}
				}
			}
		}
		else
		{
			if (frontWheelState == WheelStates.IN_AIR && rearWheelState == WheelStates.IN_AIR)
			{

				// eulerAngles.x runs from 0 to 360. Values above 5 and below 220 return with no
				// torque. Values near 360 or under 5 get the nose-down push.
				if (bikeTransform.eulerAngles.x > 5f)
				{
					if (bikeTransform.eulerAngles.x < 220f)
					{
						return;
					}
				}

				Rigidbody.AddRelativeTorque(AngleBikeDownWhenInAirForce * Vector3.right, ForceMode.Acceleration);
			}
		}
	}

	public bool SuspendVerticalDragForceBecauseOfJumpJets { private get; set; }
	/// <summary>
	/// Acts only while airborne and rising. It removes v² · 0.5 · PlayerVerticalDragMultiplier from
	/// the upward velocity, floored at zero so it never pushes the bike down. For example, vy 10
	/// with multiplier 0.01 loses 0.5, leaving 9.5.
	/// </summary>
	private void ApplyVerticalLinearDragForceToBikeInAir()
	{
		if (BikeInAirTimerTicking)
		{
			Vector3 bikeVelocity = Rigidbody.velocity;

			if (Rigidbody.velocity.y > 0f)
			{
				// Hey - we also need some force to reduce the bike's rising velocity so that once its momentum is taken care of,
				// It can then turn back down.
				float forceToReduceRisingVelocity = bikeVelocity.y * bikeVelocity.y * 0.5f * PlayerVerticalDragMultiplier;
				Rigidbody.velocity = new Vector3(bikeVelocity.x, Mathf.Max(0f, bikeVelocity.y - forceToReduceRisingVelocity), bikeVelocity.z);
			}
		}
	}

	/// <summary>
	/// Entering bumpy terrain cuts playerMaxSpeed to 70% and, if DEBUG_OffRoadDrag is set, raises
	/// drag to seven times initialDrag. Leaving divides by 0.7 and resets drag. The flag makes each
	/// transition happen once, so 50 becomes 35 and then 50 again; any other change to
	/// playerMaxSpeed made while off-road is scaled up on exit.
	/// </summary>
	public void CheckForApplyOffRoadPhysics_playerOnly()
	{
		if (frontWheelState == WheelStates.ON_BUMPY_TERRAIN_SURFACE || rearWheelState == WheelStates.ON_BUMPY_TERRAIN_SURFACE)
		{
			if (!offRoadPhysicsOn_playerOnly)
			{
				offRoadPhysicsOn_playerOnly = true;
				momentWhenPlayerFirstWentOffroad_playerOnly = Time.time;
				playerMaxSpeed = playerMaxSpeed * OffRoadMaxSpeedMultiplier_playerOnly;

				if (DEBUG_OffRoadDrag)
				{
					Rigidbody.drag = initialDrag * OffRoadLinearDragMultiplier_playerOnly;
				}
			}
		}
		else
		{
			if (offRoadPhysicsOn_playerOnly)
			{
				offRoadPhysicsOn_playerOnly = false;

				Rigidbody.drag = initialDrag;

				playerMaxSpeed = playerMaxSpeed / OffRoadMaxSpeedMultiplier_playerOnly;
			}
		}
	}

	/// <summary>
	/// Off-road with eulerAngles.x above 250 (nose pitched up), front forward friction stiffness
	/// and throttle are scaled by 1 − (360 − x)/70. For example, x 325 gives 0.5 and x 360 gives 1.
	/// Otherwise both wheels' friction and the multiplier are restored on every step.
	/// </summary>
	private void AlterForwardWheelFrictionAndThrottleForceAllowedBasedOnTilt_playerOnly()
	{
		if (offRoadPhysicsOn_playerOnly)
		{
			float tiltOffRoad = bikeTransform.eulerAngles.x;

			if (tiltOffRoad > 250f)
			{
				float adjustedTiltOffRoad = 1f - ((360f - tiltOffRoad) / 70f);

				upHillWheelForwardFriction.stiffness = adjustedTiltOffRoad * initFrontWheelForwardFriction.stiffness;
				wheelColliderFront.forwardFriction = upHillWheelForwardFriction;

				offRoadThrottleDiminisherTiltMultiplier_playerOnly = adjustedTiltOffRoad;
				return;
			}
		}

		offRoadThrottleDiminisherTiltMultiplier_playerOnly = 1f;

		wheelColliderFront.forwardFriction = initFrontWheelForwardFriction;
		wheelColliderRear.forwardFriction = initRearWheelForwardFriction;
	}

	/// <summary>
	/// Freezes only yaw. On player bikes the next BikeFixedUpdateBehavior clears it again.
	/// </summary>
	public void ConstrainRigidbodyRotation()
	{
		Rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
	}

	public void UnconstrainRigidbodyRotation()
	{
		Rigidbody.constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// Yaw torque is steering input × the bike's multiplier, plus the handbrake supplement scaled
	/// by brake input. It is then reduced when fully airborne (except for the SPEEDRACER profile)
	/// and while grabbing a rider. For example, input 1, multiplier 4, supplement 2 and brake 0.5
	/// give 5.
	/// </summary>
	private void SteerForwardGear_playerOnly()
	{
		float input = ActorController.Steering.Value;

		// Input forced steering
		if (input != 0f)
		{
			// In-air strafing pushes sideways in bike space on top of the turning torque, once
			// InAirForAwhile is set.
			if (DEBUG_PlayerInAirStrafe && InAirForAwhile)
			{
				Rigidbody.AddRelativeForce(Vector3.right * input * InAirStrafeMultiplier_playerOnly);
			}

			float finalSteeringTorque = input * playerSteeringMultiplierOfCurrentBike;

			float brakeInput = ActorController.Brake.Value;

			if (brakeInput > 0f)
			{
				finalSteeringTorque += (input * playerHandBrakeSteeringSupplementOfCurrentBike * brakeInput);
			}

			if (DEBUG_ReducedPlayerInAirTurn && AssociatedActor.RiderAttributes.playerProfile != RRRiderAttributes.PlayerProfile.SPEEDRACER)
			{
				if (frontWheelState == WheelStates.IN_AIR && rearWheelState == WheelStates.IN_AIR)
				{
					finalSteeringTorque *= SteeringMultiplierWhenInTheAir;
				}
			}

			if (AssociatedActor.UnchangingElements.myMeleeCombatScript.CurrentGrabMoveState == MeleeCombatScript.GrabMoveState.OTHER_RIDER_GRABBED)
			{
				finalSteeringTorque *= SteeringMultiplierWhenGrabbingOtherRider;
			}



			// When nearly stopped (forward speed −1 to 5) with a crashable obstacle ahead, a
			// sideways force at TurningForceApplyPoint in the input's direction replaces the yaw
			// torque.
			if (ForwardSpeed >= -1f && ForwardSpeed <= 5f && mostRecentColliderInFrontOfRaycast != null && mostRecentColliderInFrontOfRaycast.GetComponent<TAGCrashableObstacle>())
			{
				Rigidbody.AddForceAtPosition(bikeTransform.right * input * 60f, TurningForceApplyPoint.position, ForceMode.Acceleration);
			}
			else
			{
				Rigidbody.AddRelativeTorque(Vector3.up * finalSteeringTorque, ForceMode.Acceleration);
			}
		}
	}

	/// <summary>
	/// The sign is inverted relative to forward gear, and none of the airborne, brake or grab
	/// adjustments apply.
	/// </summary>
	private void SteerReverseGear_playerOnly()
	{
		float input = ActorController.Steering.Value * ReverseGearSteerMultiplier * playerSteeringMultiplierOfCurrentBike;

		// Input forced steering
		Rigidbody.AddRelativeTorque(Vector3.up * -input, ForceMode.Acceleration);
	}

	/// <summary>
	/// With no gas, reverse or nitro, and squared speed at or below
	/// 0.25, the wheels are clamped with brake torque. Any
	/// input releases the clamp. At low speed a token ±1 motor torque on the rear wheel follows the
	/// input; above that, motor torque is zero because forward force comes from AddForce.
	/// </summary>
	private void CheckForToggleAutoBrakeBecauseNoInputOrSpeed_playerOnly()
	{
		bool hasInput = ActorController.Gas.Value > 0f || ActorController.Reverse.Value > 0f || IsNitroOn;
		float bikeSpeedSqrMagnitude = Rigidbody.velocity.sqrMagnitude;
		bool lowSpeed = bikeSpeedSqrMagnitude <= 0.25f;

		if (hasInput)
		{
			if (highBrakeTorqueBecauseMovingSlowly)
			{
				SetZeroBrakeTorqueBecauseBikeNotMovingSlowly();
			}

			if (lowSpeed)
			{
				if (ActorController.Gas.Value > 0f)
				{
					wheelColliderRear.motorTorque = 1f;
				}
				else if (ActorController.Reverse.Value > 0f)
				{
					wheelColliderRear.motorTorque = -1f;
				}
			}
			else
			{
				wheelColliderRear.motorTorque = 0f;
			}

		}
		else if (lowSpeed && !highBrakeTorqueBecauseMovingSlowly)
		{
			SetHighBrakeTorqueAndLowSidewaysFrictionBecauseMovingSlowly();
		}
	}

	public void SetHighBrakeTorqueAndLowSidewaysFrictionBecauseMovingSlowly()
	{
		// Network-controlled bikes online are left unchanged.
		if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{
			return;
		}

		highBrakeTorqueBecauseMovingSlowly = true;

		wheelColliderRear.brakeTorque = 99f;
		wheelColliderFront.brakeTorque = 99f;

		// Sideways friction is swapped only on player-controlled bikes.
		// SetZeroBrakeTorqueBecauseBikeNotMovingSlowly does not restore it.
		if (AssociatedActor.IsPlayerControlled)
		{
			wheelColliderFront.sidewaysFriction = playerAutoBrakeWheelSidewaysFriction;
			wheelColliderRear.sidewaysFriction = playerAutoBrakeWheelSidewaysFriction;
		}
	}

	public void SetZeroBrakeTorqueBecauseBikeNotMovingSlowly()
	{
		highBrakeTorqueBecauseMovingSlowly = false;

		wheelColliderRear.brakeTorque = 0f;
		wheelColliderFront.brakeTorque = 0f;
	}

	/// <summary>
	/// Switching into reverse needs forward speed at or below 0.1 for more than 0.2 s since it was
	/// last above that. Switching back to forward happens at once on any gas input.
	/// </summary>
	private void CheckForReverseGearToggle()
	{
		if (isInReverseGear) // OPPOSITE DIRECTION GEAR (REVERSE GEAR)
		{
			// if we press gas while in reverse gear, we should stop reversing the bike and go back to the forward gear
			if (ActorController.Gas.Value > 0f)
			{
				isInReverseGear = false;
			}

		}
		else // FORWARD GEAR
		{
			// If the bike is coming to a near halt, set isInReverseGear to true.
			if (ForwardSpeed <= 0.1f)
			{
				// also make sure that no force is applied when the player is merely turning the bike around
				if (Time.time > momentOfLasPositiveForwardSpeed + 0.2f)
				{
					isInReverseGear = true;
				}
			}
			else
			{
				momentOfLasPositiveForwardSpeed = Time.time;
			}
		}
	}

	/// <summary>
	/// Applies the forward motor force to the bike's rigidbody. Returns true
	/// if any force was applied.
	/// </summary>
	/// <returns></returns>
	private bool ApplyForwardForce_playerOnly()
	{
		float finalForceAmount;

		if (IsNitroOn)
		{
			float controlledPlayerAccelerationMaxSpeed = playerMaxSpeed + playerMaxSpeedNitroSupplementForCurrentBike;

			if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
			{
				controlledPlayerAccelerationMaxSpeed = 350f;
			}

			if (ForwardSpeed > controlledPlayerAccelerationMaxSpeed)
			{
				finalForceAmount = 0f;
			}
			else
			{
				float rubberBandingFactor = 1f;

				if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
				{
					rubberBandingFactor = CalculateRubberbanding_online(true);
				}

				if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
				{
					finalForceAmount = (BasePlayerMotorForce + PlayerAccelerationBoostOfCurrentBike) * NitroMotorMultiplier * rubberBandingFactor * 2.5f;
				}
				else
				{
					finalForceAmount = (BasePlayerMotorForce + PlayerAccelerationBoostOfCurrentBike) * NitroMotorMultiplier * rubberBandingFactor;
				}
			}
		}
		else if (DEBUG_DraftingAllowed && draftingBoostOn)
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				// The coefficient ramps from 0 to 1 over the first second after
				// howLongUntilDraftingBoost. For example, 0.4 s in gives 0.4, so max speed and
				// force are 40% of the way to their drafting multipliers.
				float draftingCoEfic = Mathf.Clamp01(howLongHaveWeBeenInADraftingZone - howLongUntilDraftingBoost);

				float maxSpeedOfCurrentBikeWDraftingBoost = playerMaxSpeed * Mathf.Lerp(1f, Manager<RROverseer>.Instance.GeneralData.MaxSpeedDraftingMultiplierOnline, draftingCoEfic);

				if (ForwardSpeed > maxSpeedOfCurrentBikeWDraftingBoost)
				{
					finalForceAmount = 0f;
				}
				else
				{
					float howMuchfForceToAdd = Mathf.Lerp(1f, Manager<RROverseer>.Instance.GeneralData.OnlineDraftingMotorMultiplier, draftingCoEfic);

					finalForceAmount = (BasePlayerMotorForce + PlayerAccelerationBoostOfCurrentBike) * howMuchfForceToAdd * ActorController.Gas.Value; 
				}
			}
			else
			{
				float draftingCoEfic = Mathf.Clamp01(howLongHaveWeBeenInADraftingZone - howLongUntilDraftingBoost);

				float maxSpeedOfCurrentBikeWDraftingBoost = playerMaxSpeed * Mathf.Lerp(1f, Manager<RROverseer>.Instance.GeneralData.MaxSpeedDraftingMultiplier, draftingCoEfic);

				if (ForwardSpeed > maxSpeedOfCurrentBikeWDraftingBoost)
				{
					finalForceAmount = 0f;
				}
				else
				{
					float howMuchfForceToAdd = Mathf.Lerp(1f, Manager<RROverseer>.Instance.GeneralData.DraftingMotorMultiplier, draftingCoEfic);

					finalForceAmount = (BasePlayerMotorForce + PlayerAccelerationBoostOfCurrentBike) * howMuchfForceToAdd * ActorController.Gas.Value;
				}
			}
		}
		else if (ForwardSpeed > playerMaxSpeed)
		{
			finalForceAmount = 0f;
		}
		else
		{
			float rubberBandingFactor = 1f;

			if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
			{
				rubberBandingFactor = CalculateRubberbanding_online(false);
			}

			finalForceAmount = (BasePlayerMotorForce + PlayerAccelerationBoostOfCurrentBike) * ActorController.Gas.Value * rubberBandingFactor;
		}

		float howManyWheelsOnGroundMultiplierForForceApplication = 0f;

		if (rearWheelState != WheelStates.IN_AIR)
		{
			howManyWheelsOnGroundMultiplierForForceApplication += 0.5f;
		}
		if (frontWheelState != WheelStates.IN_AIR)
		{
			howManyWheelsOnGroundMultiplierForForceApplication += 0.5f;
		}

		// SPEEDRACER on nitro skips all scaling and applies a fixed 3800 force up to 1.5× the
		// nitro max speed, even with both wheels in the air.
		if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER && IsNitroOn == true)
		{
			float maxNowMultiplied = playerMaxSpeed + playerMaxSpeedNitroSupplementForCurrentBike;
			if (ForwardSpeed < maxNowMultiplied * 1.5f)
			{
				Rigidbody.AddForce(bikeTransformForward * 3800f);
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (finalForceAmount > 0f)
		{
			// We multiply by 3 because the final motor force came out to about 1/3 of the desired amount.
			float DEBUG_ForceToApply = finalForceAmount * howManyWheelsOnGroundMultiplierForForceApplication * offRoadThrottleDiminisherTiltMultiplier_playerOnly * 3f;

			// Records the applied force; it is set to 0 whenever none is applied.
			DEBUG_ForwardGearForce = DEBUG_ForceToApply;

			Rigidbody.AddForce(bikeTransformForward * DEBUG_ForceToApply);
			return true;
		}
		else
		{
			DEBUG_ForwardGearForce = 0f;

			return false;
		}
	}

	/// <summary>
	/// The wheel colliders act as they should be when acted upon by a forward torque; so, 
	/// when not torquing the wheels to accelerate, the bike simply looses speed due to 
	/// drag. However, in this game, we want the bike to stop on a dime; in order to 
	/// facilitate that the wheel colliders must be supplimented with a reverse torque
	/// when the player is no longer basking in the WheelCollider's glory.
	/// </summary>
	private void ApplyForwardGearManualSlowDownTorque_playerOnly()
	{
		// Acts only while moving forward with a wheel grounded. The larger of brake and reverse
		// input times MaximumManualReverseForce is applied backwards, tripled, and cut to 30%
		// while gas is also held. For example, full brake with gas held gives 0.3 × 3 = 0.9 of
		// MaximumManualReverseForce.
		float forceToAddInKilometers = 0f;

		if (ForwardSpeed > 0f)
		{
			if (rearWheelState != WheelStates.IN_AIR || frontWheelState != WheelStates.IN_AIR)
			{
				float brakeOrReverseInput = Mathf.Max(ActorController.Brake.Value, ActorController.Reverse.Value);
				
				if (brakeOrReverseInput > 0f)
				{
					forceToAddInKilometers = brakeOrReverseInput * MaximumManualReverseForce;

					if (ActorController.Gas.Value > 0f)
					{
						forceToAddInKilometers *= 0.3f;
					}

					Rigidbody.AddForce(-bikeTransformForward * 3f * forceToAddInKilometers);
				}
			}
		}
	}
}
