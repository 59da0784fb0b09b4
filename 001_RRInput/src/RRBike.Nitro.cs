/*
 * Adds to the bike's physics. Player-only helpers push the Rigidbody for reverse gear and
 * slow-down, soften wheel side friction under handbrake, and detect a vehicle ahead to draft
 * behind. An online helper returns a speed multiplier from the riders' race node positions. Nitro
 * input, SetNitro, SetNitroFlames and the BoostEffects coroutine share IsNitroOn and
 * keepNitroBoostEffectOn, and the order in which those flags change decides whether flames and
 * camera effects start or stop. Kicks save and zero the wheel friction until it is restored, grabs
 * reparent the bike as kinematic until release, and crash coroutines call UnifiedCrashMethod, spin
 * crashedBikePhysicsModel, enable the ragdoll and usually end in a respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public partial class RRBike : MonoBehaviour
{
	/// <summary>
	/// Pushes the bike backwards while reverse is held and at least one wheel touches ground, and
	/// returns whether any reverse force was applied this call.
	/// </summary>
	private bool ApplyReverseGearForce_playerOnly()
	{
		if (this.rearWheelState == RRBike.WheelStates.IN_AIR && this.frontWheelState == RRBike.WheelStates.IN_AIR)
		{
			return false;
		}

		float reverseForce = 0f;
		// The force stops once the rear wheel spins beyond -8000 rpm or the bike already reverses
		// faster than half of playerMaxSpeed; with playerMaxSpeed 40 that limit is -20.
		if (this.wheelColliderRear.rpm > -8000f && this.ForwardSpeed > -0.5f * this.playerMaxSpeed)
		{
			reverseForce = -(this.PlayerAccelerationBoostOfCurrentBike + BasePlayerMotorForce) * this.ActorController.Reverse.Value * 0.6f;
		}
		// AddForce runs even when reverseForce is zero, which adds nothing.
		this.Rigidbody.AddForce(this.bikeTransformForward * 1.5f * reverseForce);
		return reverseForce != 0f;
	}

	/// <summary>
	/// Acts only while the bike is stopped or rolling backwards, using the stronger of the brake
	/// and gas inputs.
	/// </summary>
	private bool ApplyReverseGearManualSlowDownForce_playerOnly()
	{
		float slowDownForce = 0f;
		if (this.ForwardSpeed <= 0f)
		{
			float pedalInput = Mathf.Max(this.ActorController.Brake.Value, this.ActorController.Gas.Value);
			if (pedalInput > 0f)
			{
				// Unity's Mathf.Sign returns 1 for zero, so at standstill the force pushes
				// backwards. When already rolling backwards the sign is -1 and the force pushes
				// forwards, slowing the reverse motion.
				slowDownForce = -Mathf.Sign(this.ForwardSpeed) * pedalInput * MaximumManualReverseForce;
			}
			this.Rigidbody.AddForce(this.bikeTransformForward * 3f * slowDownForce);
		}
		return slowDownForce != 0f;
	}

	/// <summary>
	/// Returns 0 when the bike is above its allowed speed, otherwise a multiplier of at most 1 that
	/// shrinks toward the front of the field. Nitro raises the allowed top speed by the bike's
	/// nitro supplement.
	/// </summary>
	private float CalculateRubberbanding_online(bool isNitroing)
	{
		float allowedTopSpeed;
		if (isNitroing)
		{
			allowedTopSpeed = this.playerMaxSpeed + this.playerMaxSpeedNitroSupplementForCurrentBike;
		}
		else
		{
			allowedTopSpeed = this.playerMaxSpeed;
		}
		float result = 1f;
		// Higher syncCurrentNode values are treated as further ahead in the race.
		int syncCurrentNode = this.AssociatedActor.myMultiplayerActorControllerScript.syncCurrentNode;
		int leadingNode = 0;
		int trailingNode = 99999;
		// Scans every registered online player, skipping destroyed actors, to find the leading
		// node (leadingNode) and the trailing node (trailingNode).
		for (int i = 0; i < OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Count; i++)
		{
			KeyValuePair<NetworkInstanceId, RRActor> playerEntry = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ElementAt(i);
			if (!(playerEntry.Value == null))
			{
				MultiplayerActorController myMultiplayerActorControllerScript = playerEntry.Value.myMultiplayerActorControllerScript;
				if (myMultiplayerActorControllerScript.syncCurrentNode > leadingNode)
				{
					leadingNode = myMultiplayerActorControllerScript.syncCurrentNode;
				}
				if (myMultiplayerActorControllerScript.syncCurrentNode < trailingNode)
				{
					trailingNode = myMultiplayerActorControllerScript.syncCurrentNode;
				}
			}
		}
		// A rider at the leading node, ties included, is capped 10 below top speed and gets 0.9
		// below that cap.
		if (syncCurrentNode == leadingNode)
		{
			int leaderSpeedCap = (int)(allowedTopSpeed - 10f);
			if (this.ForwardSpeed > (float)leaderSpeedCap)
			{
				result = 0f;
			}
			else
			{
				result = 0.9f;
			}
			return result;
		}
		// fractionBehindLeader is 0 at the leader's node and 1 at the last rider's. Example: top speed 100, leader
		// node 50, last node 10, ours 30 gives fractionBehindLeader = 20/40 = 0.5 and cap (int)(100 - 5) = 95, and
		// below the cap the result is 1 - 0.05 = 0.95. The last rider gets cap 100 and result 1.
		int nodeSpread = Mathf.Abs(leadingNode - trailingNode);
		int nodesBehindLeader = Mathf.Abs(leadingNode - syncCurrentNode);
		float fractionBehindLeader = (float)nodesBehindLeader / (float)nodeSpread;
		int speedCap = (int)(allowedTopSpeed - 10f * (1f - fractionBehindLeader));
		if (this.ForwardSpeed > (float)speedCap)
		{
			result = 0f;
		}
		else
		{
			result = 1f - 0.1f * (1f - fractionBehindLeader);
		}
		return result;
	}

	/// <summary>
	/// Only locally controlled actors that are not online AI read nitro input; other actors return
	/// at once.
	/// </summary>
	private void CheckForNitroInput()
	{
		if (OnlineMultiplayerController.onlineModeOn && (this.AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK || this.AssociatedActor.IsOnlineAI))
		{
			return;
		}
		float currentNitro = this.AssociatedActor.AssociatedPlayer.stats.CurrentNitro;
		// Nitro starts only on the press, when it is not already on and the actor is NORMAL or
		// STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT. With no nitro left and no infinite flag it
		// plays the out-of-nitro sound instead.
		if (this.ActorController.Nitro != null && this.ActorController.Nitro.Pressed && !this.IsNitroOn && (this.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL || this.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.STUNNED_CANT_ATTACK_AND_AI_CANT_DEFLECT))
		{
			if (currentNitro > 0f || RRDebug.InfiniteNitro || this.bikeHasInfiniteNitro)
			{
				this.SetNitro(true);
				if (OnlineMultiplayerController.onlineModeOn)
				{
					// The server is sent the nitro amount read at the moment of switching.
					this.AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerITurnedOnNitro(currentNitro);
				}
			}
			else
			{
				this.audioOutOfNitro.RRPlay(true);
			}
		}
		// Turns nitro off when the button is let go, or when the tank is empty and neither
		// infinite flag is set.
		if (this.IsNitroOn && (!this.ActorController.Nitro.IsDown || (currentNitro <= 0f && !RRDebug.InfiniteNitro && !this.bikeHasInfiniteNitro)))
		{
			this.SetNitro(false);
			if (OnlineMultiplayerController.onlineModeOn)
			{
				this.AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerITurnedOffNitro(currentNitro);
			}
		}
	}

	/// <summary>
	/// While braking, lowers both wheels' side stiffness from the initial value toward
	/// playerMinHandBrakeWheelSideFrictForCurrentBike in proportion to the brake. Example: initial
	/// 2, minimum 0.5 and brake 0.6 give 2 - 1.5 * 0.6 = 1.1.
	/// </summary>
	private void HandbrakeWheelSideFrictionModulationForPowerslide_playerOnly()
	{
		if (this.ActorController.Brake.Value > 0f)
		{
			WheelFrictionCurve sidewaysFriction = this.playerInitRearWheelSidewaysFriction;
			// The Max with zero keeps a minimum above the initial stiffness from raising grip.
			float stiffnessReduction = Mathf.Max(0f, this.playerInitRearWheelSidewaysFriction.stiffness - this.playerMinHandBrakeWheelSideFrictForCurrentBike);
			sidewaysFriction.stiffness = this.playerInitRearWheelSidewaysFriction.stiffness - stiffnessReduction * this.ActorController.Brake.Value;
			// Stiffness is only ever lowered here, so easing off the brake without releasing it
			// does not restore grip; recovery happens in the else branch.
			if (sidewaysFriction.stiffness < this.wheelColliderRear.sidewaysFriction.stiffness)
			{
				this.wheelColliderRear.sidewaysFriction = sidewaysFriction;
			}
			sidewaysFriction = this.playerInitFrontWheelSidewaysFriction;
			stiffnessReduction = Mathf.Max(0f, this.playerInitFrontWheelSidewaysFriction.stiffness - this.playerMinHandBrakeWheelSideFrictForCurrentBike);
			sidewaysFriction.stiffness = this.playerInitFrontWheelSidewaysFriction.stiffness - stiffnessReduction * this.ActorController.Brake.Value;
			if (sidewaysFriction.stiffness < this.wheelColliderFront.sidewaysFriction.stiffness)
			{
				this.wheelColliderFront.sidewaysFriction = sidewaysFriction;
				return;
			}
		}
		else
		{
			// With the brake released, each call raises stiffness by 0.03, capped
			// at the initial value, so grip returns over several calls.
			if (this.wheelColliderRear.sidewaysFriction.stiffness < this.playerInitRearWheelSidewaysFriction.stiffness)
			{
				float restoredStiffness = this.wheelColliderRear.sidewaysFriction.stiffness + 0.03f;
				restoredStiffness = Mathf.Min(restoredStiffness, this.playerInitRearWheelSidewaysFriction.stiffness);
				WheelFrictionCurve sidewaysFriction = this.playerInitRearWheelSidewaysFriction;
				sidewaysFriction.stiffness = restoredStiffness;
				this.wheelColliderRear.sidewaysFriction = sidewaysFriction;
			}
			if (this.wheelColliderFront.sidewaysFriction.stiffness < this.playerInitFrontWheelSidewaysFriction.stiffness)
			{
				float restoredStiffness = this.wheelColliderFront.sidewaysFriction.stiffness + 0.03f;
				restoredStiffness = Mathf.Min(restoredStiffness, this.playerInitFrontWheelSidewaysFriction.stiffness);
				WheelFrictionCurve sidewaysFriction = this.playerInitFrontWheelSidewaysFriction;
				sidewaysFriction.stiffness = restoredStiffness;
				this.wheelColliderFront.sidewaysFriction = sidewaysFriction;
			}
		}
	}

	/// <summary>
	/// SetNitroFlames must run before IsNitroOn is updated, because it compares the request with
	/// the old IsNitroOn and acts only on a change.
	/// </summary>
	public void SetNitro(bool nitroSetting)
	{
		if (nitroSetting)
		{
			this.audioNitroStart.RRPlay(true);
			this.audioNitro.Play();
			if (this.nitroCamera != null)
			{
				this.nitroCamera.ToggleNitroCameraEffects(true);
			}
			this.SetNitroFlames(true);
		}
		else
		{
			this.audioNitro.Stop();
			// While keepNitroBoostEffectOn is set, only the loop sound stops; camera effects,
			// flames and IsNitroOn are left as they are.
			if (this.keepNitroBoostEffectOn)
			{
				return;
			}
			if (this.nitroCamera != null)
			{
				this.nitroCamera.ToggleNitroCameraEffects(false);
			}
			this.SetNitroFlames(false);
		}
		this.IsNitroOn = nitroSetting;
	}

	/// <summary>
	/// Does nothing while a boost holds the effects on, and acts only when the requested state
	/// differs from IsNitroOn.
	/// </summary>
	public void SetNitroFlames(bool nitroToggleState)
	{
		if (this.keepNitroBoostEffectOn)
		{
			return;
		}
		if (nitroToggleState && !this.IsNitroOn && this.nitroFlameSysLeft != null)
		{
			this.nitroFlameSysLeft.Play();
			NitroFlameScript leftFlame = this.nitroFlameSysLeft.GetComponent<NitroFlameScript>();
			if (leftFlame != null)
			{
				leftFlame.SetLightEnabled(true);
			}
			this.nitroFlameSysRight.Play();
			NitroFlameScript rightFlame = this.nitroFlameSysRight.GetComponent<NitroFlameScript>();
			if (rightFlame != null)
			{
				rightFlame.SetLightEnabled(true);
				return;
			}
		}
		else if (!nitroToggleState && this.IsNitroOn && this.nitroFlameSysLeft != null)
		{
			this.nitroFlameSysLeft.Stop();
			NitroFlameScript leftFlame = this.nitroFlameSysLeft.GetComponent<NitroFlameScript>();
			if (leftFlame != null)
			{
				leftFlame.SetLightEnabled(false);
			}
			this.nitroFlameSysRight.Stop();
			NitroFlameScript rightFlame = this.nitroFlameSysRight.GetComponent<NitroFlameScript>();
			if (rightFlame != null)
			{
				rightFlame.SetLightEnabled(false);
			}
		}
	}

	private void CheckForDrafting_playerOnly()
	{
		// The counter is incremented before the network check, so calls for remote-controlled
		// bikes are counted too.
		this.draftingCodeIterations++;
		if (OnlineMultiplayerController.onlineModeOn && this.AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK)
		{
			return;
		}
		// This state update uses the previous call's ray result, so it lags by one call. Example:
		// with howLongUntilDraftingBoost 2 and a first hit at 10 s, the boost turns on at the
		// first call after 12 s while the vehicle is still detected.
		if (this.draftableCarInFrontofUs)
		{
			this.howLongHaveWeBeenInADraftingZone = Time.time - this.momentWeFirstGotBehindDraftingCar;
			if (!this.draftingBoostOn && this.howLongHaveWeBeenInADraftingZone > this.howLongUntilDraftingBoost)
			{
				this.draftingBoostOn = true;
			}
		}
		else if (this.draftingBoostOn)
		{
			this.draftingBoostOn = false;
		}
		// The ray starts 0.6 above the rigidbody position and points
		// along the travel direction, not the bike's facing.
		Vector3 origin = this.cachedRigidbody.position + new Vector3(0f, 0.6f, 0f);
		Vector3 travelDirection = this.cachedRigidbody.velocity.normalized;
		RaycastHit raycastHit;
		bool hitDraftableVehicle = false;
		// A hit counts only on a rigidbody whose forward is within 25 degrees of ours, so crossing
		// or oncoming vehicles are ignored.
		if (Physics.Raycast(origin, travelDirection, out raycastHit, DraftRayTraceDistance, (int)this.draftingRayTraceLayers) && raycastHit.rigidbody != null && Vector3.Angle(raycastHit.rigidbody.transform.forward, this.bikeTransformForward) < 25f)
		{
			hitDraftableVehicle = true;
			// The timer starts only on the first hit of a run; later hits keep the start time.
			if (!this.draftableCarInFrontofUs)
			{
				this.momentWeFirstGotBehindDraftingCar = Time.time;
				this.howLongHaveWeBeenInADraftingZone = 0f;
				this.draftableCarInFrontofUs = true;
			}
			this.momentOfMostRecentRayTraceIntoDraftingCar = Time.time;
		}
		// Drafting survives up to 0.3 s without a hit, so brief ray misses do not reset the timer.
		if (!hitDraftableVehicle && Time.time > this.momentOfMostRecentRayTraceIntoDraftingCar + 0.3)
		{
			this.draftableCarInFrontofUs = false;
		}
	}

	/// <summary>
	/// Pushes the bike forward for boostTime seconds while keepNitroBoostEffectOn blocks
	/// SetNitroFlames and the off path of SetNitro from changing the effects.
	/// </summary>
	private IEnumerator BoostEffects(float boostTime)
	{
		this.howLongHaveWeBeenBoosting = 0f;
		this.keepNitroBoostEffectOn = true;
		this.ActorController.SetRumble(0.1f, 0.2f);
		if (this.nitroCamera != null)
		{
			this.nitroCamera.ToggleNitroCameraEffects(true);
		}
		this.nitroFlameSysLeft.Play();
		NitroFlameScript ScriptConnectedToLeftNitroFlame = this.nitroFlameSysLeft.GetComponent<NitroFlameScript>();
		if (ScriptConnectedToLeftNitroFlame != null)
		{
			ScriptConnectedToLeftNitroFlame.SetLightEnabled(true);
		}
		this.nitroFlameSysRight.Play();
		NitroFlameScript ScriptConnectedToRightNitroFlame = this.nitroFlameSysRight.GetComponent<NitroFlameScript>();
		if (ScriptConnectedToRightNitroFlame != null)
		{
			ScriptConnectedToRightNitroFlame.SetLightEnabled(true);
		}
		while (this.howLongHaveWeBeenBoosting < boostTime)
		{
			this.howLongHaveWeBeenBoosting += Time.deltaTime;
			// Rubberbanding is set off on every step, so anything that re-enables it mid-boost is
			// overridden.
			this.AIBikeController.applyRubberbanding = false;
			Vector3 boostForce = this.bikeTransformForward * 100f;
			// Acceleration mode ignores mass, so every bike gets the same push of 100 along its
			// forward axis.
			this.Rigidbody.AddForce(boostForce, ForceMode.Acceleration);
			yield return new WaitForFixedUpdate();
		}
		// Rubberbanding is switched back on only if this instance ID is in neither trigger zone's
		// set.
		if (!IgnoreRubberbandingTriggerZone.WhoIsInThisZone.Contains(base.GetInstanceID()) && !AINitroTriggerZone.WhoIsInThisZone.Contains(base.GetInstanceID()))
		{
			this.AIBikeController.applyRubberbanding = true;
		}
		this.keepNitroBoostEffectOn = false;
		// If nitro was turned on during the boost, flames and camera effects stay on for SetNitro
		// to stop later.
		if (!this.IsNitroOn)
		{
			this.nitroFlameSysLeft.Stop();
			if (ScriptConnectedToLeftNitroFlame != null)
			{
				ScriptConnectedToLeftNitroFlame.SetLightEnabled(false);
			}
			this.nitroFlameSysRight.Stop();
			if (ScriptConnectedToRightNitroFlame != null)
			{
				ScriptConnectedToRightNitroFlame.SetLightEnabled(false);
			}
			if (this.nitroCamera != null)
			{
				this.nitroCamera.ToggleNitroCameraEffects(false);
			}
		}
		yield break;
	}

	/// <summary>
	/// Plays flames, lights and sounds without changing IsNitroOn or keepNitroBoostEffectOn, so the
	/// local nitro state checks are unaffected.
	/// </summary>
	public void MultiplayerTurnOnNitroOnClientComputers()
	{
		this.nitroFlameSysLeft.Play();
		NitroFlameScript leftFlame = this.nitroFlameSysLeft.GetComponent<NitroFlameScript>();
		if (leftFlame != null)
		{
			leftFlame.SetLightEnabled(true);
		}
		this.nitroFlameSysRight.Play();
		NitroFlameScript rightFlame = this.nitroFlameSysRight.GetComponent<NitroFlameScript>();
		if (rightFlame != null)
		{
			rightFlame.SetLightEnabled(true);
		}
		this.audioNitroStart.RRPlay(true);
		this.audioNitro.Play();
	}

	public void MultiplayerTurnOffNitroOnClientComputers()
	{
		this.nitroFlameSysLeft.Stop();
		NitroFlameScript leftFlame = this.nitroFlameSysLeft.GetComponent<NitroFlameScript>();
		if (leftFlame != null)
		{
			leftFlame.SetLightEnabled(false);
		}
		this.nitroFlameSysRight.Stop();
		NitroFlameScript rightFlame = this.nitroFlameSysRight.GetComponent<NitroFlameScript>();
		if (rightFlame != null)
		{
			rightFlame.SetLightEnabled(false);
		}
		this.audioNitro.Stop();
	}

	/// <summary>
	/// Stores the kick data for the next FixedUpdate, removes grip, cancels the current combat
	/// action and marks the actor as being kicked.
	/// </summary>
	public void WeWereKicked(Vector3 kickedForceDirection, MeleeCombatScript.AttackSide sideOfEnemyThatKickedUs, bool bumpedBySomeoneThatWasKicked = false)
	{
		this.wereWeBumpedBySomeoneWhoWasKicked = bumpedBySomeoneThatWasKicked;
		this.sideOfEnemyThatKickedUs = sideOfEnemyThatKickedUs;
		this.kickedDirectionForNextFixedUpdate = kickedForceDirection;
		this.ToggleKickedPhysicsEffects(true);
		this.RemoveVelocityThatOpposesDirectionKicked();
		this.BeginBeingKickedLean(sideOfEnemyThatKickedUs);
		this.momentWhenKickedLast = Time.time;
		this.AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();
		this.AssociatedActor.IsGettingKicked = true;
		this.bikeOnBikeCollider.checkWhoWeAreCollidingWithForCritKickOrKickStartup();
		if (this.AssociatedActor.IsPlayer)
		{
			// Only the local player's camera shakes; remote-controlled players get neither the
			// shake nor the stun given to AI.
			if (this.AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
			{
				this.AssociatedActor.AssociatedPlayer.rrCamera.CameraShake.DoShakeSimple(5, 1.5f * Vector3.one, 0.1f, 76.3f, 0.4f);
				return;
			}
		}
		else
		{
			// AI riders lose attack and deflect ability with an argument of 1, and
			// IsAIInFloatingZone is cleared.
			this.AssociatedActor.StunRiderAttackAndDeflectAbility(1f);
			this.AssociatedActor.AIBikeController.IsAIInFloatingZone = false;
		}
	}

	private void ToggleKickedPhysicsEffects(bool kickedPhysicsToggle)
	{
		if (kickedPhysicsToggle)
		{
			// Friction is saved only on the first kick; a second kick would otherwise save the
			// zeroed curves, and restoring them would leave the bike without grip.
			if (!this.IsBeingKicked)
			{
				this.IsBeingKicked = true;
				this.forwardFrictionBeforeKicked_frontWheel = this.wheelColliderFront.forwardFriction;
				this.forwardFrictionBeforeKicked_rearWheel = this.wheelColliderRear.forwardFriction;
				this.sideFrictionBeforeKicked_frontWheel = this.wheelColliderFront.sidewaysFriction;
				this.sideFrictionBeforeKicked_rearWheel = this.wheelColliderRear.sidewaysFriction;
				// A default WheelFrictionCurve has every field zero, so the wheels have no forward
				// or side grip while kicked.
				WheelFrictionCurve wheelFrictionCurve = default(WheelFrictionCurve);
				wheelFrictionCurve.stiffness = 0f;
				this.wheelColliderFront.forwardFriction = wheelFrictionCurve;
				this.wheelColliderRear.forwardFriction = wheelFrictionCurve;
				this.wheelColliderFront.sidewaysFriction = wheelFrictionCurve;
				this.wheelColliderRear.sidewaysFriction = wheelFrictionCurve;
				return;
			}
		}
		else
		{
			// Restores the saved curves and clears both kick flags, including the crit-kick flag.
			this.IsBeingKicked = false;
			this.isBeingCritKicked = false;
			this.wheelColliderFront.forwardFriction = this.forwardFrictionBeforeKicked_frontWheel;
			this.wheelColliderRear.forwardFriction = this.forwardFrictionBeforeKicked_rearWheel;
			this.wheelColliderFront.sidewaysFriction = this.sideFrictionBeforeKicked_frontWheel;
			this.wheelColliderRear.sidewaysFriction = this.sideFrictionBeforeKicked_rearWheel;
		}
	}

	private void RemoveVelocityThatOpposesDirectionKicked()
	{
		// Only a velocity component pointing against the kick direction is removed. Example:
		// velocity (-5, 0, 10) and kick direction (1, 0, 0) leave (0, 0, 10), while (5, 0, 10) is
		// kept as it is.
		if (Vector3.Dot(this.Rigidbody.velocity, this.kickedDirectionForNextFixedUpdate) < 0f)
		{
			this.Rigidbody.velocity -= Vector3.Project(this.Rigidbody.velocity, -this.kickedDirectionForNextFixedUpdate);
		}
	}

	/// <summary>
	/// Makes the bike kinematic so physics stops moving it, then parents it under the grabber's
	/// bike; MaintainRelativePositionWhileGrabbed then works from goalLocalPositionWhenGrabbed.
	/// </summary>
	public void RiderGrabbed(RRActorController inputScriptOfOtherRider, Transform bikeOfRiderThatGrabbedUs, Vector3 localPositionToMoveTo, MeleeCombatScript.AttackSide sideOfGrabber)
	{
		this.Rigidbody.isKinematic = true;
		this.sideOfGrabberWhenGrabbed = sideOfGrabber;
		this.myParentBeforeBeingGrabbed = this.bikeTransform.parent;
		base.transform.parent = bikeOfRiderThatGrabbedUs;
		this.goalLocalPositionWhenGrabbed = localPositionToMoveTo;
		base.StartCoroutine(this.MaintainRelativePositionWhileGrabbed());
	}

	/// <summary>
	/// Clears the grabber reference, restores the saved parent if there is one, re-enables physics
	/// and starts the bike at the releaser's velocity.
	/// </summary>
	public void RiderReleasedFromAGrab(RRActor actorWhoIsReleasingUs)
	{
		this.AssociatedActor.actorWhoCurrentlyHasUsInAGrabMove = null;
		this.AssociatedActor.currentCapabilityState = RRActor.CapabilityState.NORMAL;
		if (this.myParentBeforeBeingGrabbed != null)
		{
			this.bikeTransform.parent = this.myParentBeforeBeingGrabbed;
		}
		this.Rigidbody.isKinematic = false;
		this.ToggleDisableCosmeticLeanDueToGrab(false);
		this.Rigidbody.velocity = actorWhoIsReleasingUs.Bike.Rigidbody.velocity;
		this.SetCenterOfMassToCustomLocation();
		base.StartCoroutine(this.MaintainVelocityAfterGrab());
	}

	public void Online_StopSkidmarkEffectsForRestartRace()
	{
		// Reparents both skid mark renderers and the road contact renderer under the actor's
		// transform.
		this.skidMarkRendererFront.parent = this.AssociatedActor.transform;
		this.skidMarkRendererRear.parent = this.AssociatedActor.transform;
		this.roadContactRenderer.parent = this.AssociatedActor.transform;
	}

	/// <summary>
	/// Runs a crash in stages: crash state, impulses and sound first, the ragdoll after one fixed
	/// step, and a respawn attempt after TimeBeforeRespawn.
	/// </summary>
	private IEnumerator CrashedBikeLogic(bool crashedIntoCar, float crashSpeed)
	{
		if (crashedIntoCar)
		{
			this.UnifiedCrashMethod(true);
		}
		else
		{
			this.UnifiedCrashMethod(false);
		}
		this.locationWhenKnockedOffBike = this.bikeTransform.position;
		RRUtility.ChooseRandomAudioSource(this.audioCrashed).RRPlay(true);
		this.wheelColliderRear.motorTorque = 0f;
		this.wheelColliderFront.motorTorque = 0f;
		// The upward velocity change grows with crash speed but is capped at 24; a product of 30
		// is cut to 24.
		float amountToGoBack = Mathf.Min(crashSpeed * 0.15f, RRBike.MaxCrashedUpwardForce);
		Vector3 upwardVelocityChange = this.bikeTransformUp * amountToGoBack;
		this.crashedBikePhysicsModel.AddForce(upwardVelocityChange, ForceMode.VelocityChange);
		// Random spin of 5 to 9 about the bike's right axis and -4 to 4 about its forward axis, so
		// each crash tumbles differently.
		float amount = UnityEngine.Random.Range(5f, 9f);
		this.crashedBikePhysicsModel.AddTorque(this.bikeTransformRight * amount, ForceMode.VelocityChange);
		float amount2 = UnityEngine.Random.Range(-4f, 4f);
		this.crashedBikePhysicsModel.AddTorque(this.bikeTransformForward * amount2, ForceMode.VelocityChange);
		this.ActorController.SetRumble(0.2f, 1f);
		yield return new WaitForFixedUpdate();
		RagdollController ragdoll = this.AssociatedActor.GetRagdoll(true);
		RagdollController ragdollController = ragdoll;
		bool toggle = true;
		float blendInTimeInSeconds;
		// Car crashes blend into the ragdoll over 0.1 s; other crashes switch at once.
		if (crashedIntoCar)
		{
			blendInTimeInSeconds = 0.1f;
		}
		else
		{
			blendInTimeInSeconds = 0f;
		}
		ragdollController.ToggleRagdoll(toggle, blendInTimeInSeconds);
		ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Forward);
		yield return new WaitForSeconds(this.TimeBeforeRespawn);
		this.AttemptRespawnAfterKnockedOffBike(false);
		yield break;
	}

	/// <summary>
	/// Does nothing if the actor is already knocked off or is player-controlled after the mission
	/// is over.
	/// </summary>
	private IEnumerator WaitAndCrashForRegularEnemyBikeOnline()
	{
		if (!this.IsKnockedOffBike && !this.IsPlayerControlledActorAndMissionOver())
		{
			this.UnifiedCrashMethod(false);
			RagdollController ragdoll = this.AssociatedActor.GetRagdoll(true);
			ragdoll.ToggleRagdoll(true, Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
			// After one fixed step with the ragdoll on, the root bone gets an upward velocity
			// change of 4.5.
			ragdoll.ragdollRootBone.AddForce(Vector3.up * 4.5f, ForceMode.VelocityChange);
			ragdoll.AnimateRagdollUntilSettled(RagdollController.SpinDirection.Backward);
			this.crashedBikePhysicsModel.AddForceAtPosition(base.transform.up * 2.45f, this.beatDownForceApplyPoint.position, ForceMode.VelocityChange);
			float amount = 0f;
			// Integer Random.Range excludes its maximum, so this is a coin flip between a roll of
			// -2.5 to -1.5 and one from 1.5 to 2.5.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				amount = UnityEngine.Random.Range(-2.5f, -1.5f);
			}
			else
			{
				amount = UnityEngine.Random.Range(1.5f, 2.5f);
			}
			this.crashedBikePhysicsModel.AddTorque(this.bikeTransformForward * amount, ForceMode.VelocityChange);
			this.locationWhenKnockedOffBike = this.bikeTransform.position;
			yield return new WaitForSeconds(this.TimeBeforeRespawn);
			// Online, the respawn is skipped if the actor is no longer knocked off after the wait.
			if (!OnlineMultiplayerController.onlineModeOn || this.IsKnockedOffBike)
			{
				this.AttemptRespawnAfterKnockedOffBike(false);
			}
		}
		yield break;
	}

	/// <summary>
	/// A coin flip picks the roll direction, then a torque impulse of 1 about the forward axis is
	/// applied every 0.05 s for 2 s of scaled time, about 40 impulses. No respawn is started here.
	/// </summary>
	private IEnumerator CalculatOffCrashAccuracyAndCrash()
	{
		if (!this.IsKnockedOffBike && !this.IsPlayerControlledActorAndMissionOver())
		{
			this.UnifiedCrashMethod(false);
			bool crashForward = false;
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				crashForward = true;
			}
			else
			{
				crashForward = false;
			}
			float rampUpTime = Time.time;
			while (Time.time - rampUpTime < 2f)
			{
				if (crashForward)
				{
					this.crashedBikePhysicsModel.AddTorque(this.bikeTransformForward * 1f, ForceMode.VelocityChange);
				}
				else
				{
					this.crashedBikePhysicsModel.AddTorque(this.bikeTransformForward * -1f, ForceMode.VelocityChange);
				}
				yield return new WaitForSeconds(0.05f);
			}
		}
		yield break;
	}

	/// <summary>
	/// The 2 s timer and the 0.05 s waits follow real time, so Time.timeScale does not stretch
	/// them. Integer Random.Range(1, 3) gives a torque of 1 or 2, and the respawn is left to
	/// WaitAndAttemptRespawn.
	/// </summary>
	private IEnumerator CalculatOffCrashAccuracyAndCrashUsingOutside()
	{
		if (!this.IsKnockedOffBike && !this.IsPlayerControlledActorAndMissionOver())
		{
			this.SnappedByThanos = true;
			this.UnifiedCrashMethod(false);
			float howMuchTorqueToAdd = (float)UnityEngine.Random.Range(1, 3);
			float rampUpTime = Time.unscaledTime;
			while (Time.unscaledTime - rampUpTime < 2f)
			{
				this.crashedBikePhysicsModel.AddTorque(this.bikeTransformForward * howMuchTorqueToAdd, ForceMode.VelocityChange);
				yield return new WaitForSecondsRealtime(0.05f);
			}
			base.StartCoroutine(this.WaitAndAttemptRespawn());
		}
		yield break;
	}

	private static int debugNumberOfCarCrashes = 0;
}
