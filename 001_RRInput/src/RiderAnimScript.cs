/*
 * Drives a rider's Unity Animator. Each frame it feeds bike speed, a smoothed sideways lean and
 * its counter-lean into animator parameters, sets the gun aim blend for a living, locally
 * controlled player, and cancels melee swings or kicks the animator is no longer playing. Gameplay
 * code calls the public methods to fire triggers, usually an action trigger paired with a left or
 * right side trigger. Animation events call back into the On* methods, which enable colliders,
 * play sounds and end attacks through the actor's melee and weapon-select scripts.
 * RRInitializeRiderAnim must run before actuation or Update, since nearly every path reads
 * AssociatedActor. Head look-at IK runs only for non-player riders and eases toward a target set
 * by SetNewHeadRotationTarget.
 */
using UnityEngine;
using BradaNo.Tools;

public partial class RiderAnimScript : MonoBehaviour {
	private const float HeadTiltAccelLerp = 0.3f;

	/// <summary>
	/// Animator driven by every method here; the Animator property returns this same reference.
	/// </summary>
	public Animator myAnimator;
	private const float LeaningLerpMagnitude_playerOnly = 150f; // we had to up this from 40 to make sure it was snappy with direction changes on tough levels like Last Ploymen or Train (Short Commute)
	/// <summary>
	/// Per-second rate multiplied by Time.deltaTime to form the Lerp factor, which Mathf.Lerp
	/// clamps to 1. At 60 fps the player's 150 gives 2.5, so the lean snaps to its target each
	/// frame, while this AI value gives about 0.33 and closes a third of the gap per frame.
	/// </summary>
	private const float LeaningLerpMagnitude_aiOnly = 20f;
	/// <summary>
	/// Scales the smoothed lean before it reaches HorizontalLeanFloat; AI riders get half of this.
	/// </summary>
	private const float LeaningMultiplier = 3.7f;


	/// <summary>
	/// Set by SetAimingGunToggle; while true, Update recomputes the gun aim blend from the camera
	/// for the local player.
	/// </summary>
	private bool useGunAimingAnimationSys;
	/// <summary>
	/// Animator layer indices: layer 1 carries the counter-lean motion and layer 2 the gun recoil,
	/// while the failsafes inspect base layer 0.
	/// </summary>
	private const int CounterLeanLayer = 1;
	private const int RecoilLayer = 2;
	/// <summary>
	/// Time.time of the last aim sync sent to the server, used to send at most once every 0.13
	/// seconds.
	/// </summary>
	private float timeOfLastServerUpdateForGunPosition;

	/// <summary>
	/// The look-at weight rises toward 1 at 1.6 per second times deltaTime but falls toward 0 at
	/// only 0.25, so the head turns to a target quickly and lets go slowly. HeadIKRotationSpeed is
	/// how far per second the remembered look direction may move.
	/// </summary>
	private const float HeadIKRotationStrengthLerpSpeed_WhenIncreasing = 1.6f;
	private const float HeadIKRotationStrengthLerpSpeed_WhenDecreasing = .25f;
	private const float HeadIKRotationSpeed = 3f;

	/// <summary>
	/// Null means head is searching for a new target.
	/// </summary>
	private Transform currentHeadLookTarget;
	/// <summary>
	/// Look-at weight passed to SetLookAtWeight. It starts at 0 and only eases toward 0 or 1, so it
	/// stays within that range.
	/// </summary>
	private float currentHeadIKRotationStrength;

	/// <summary>
	/// Smoothed lean shared by two steps: SetLeftOrRightLean writes it and SetCounterLeanValue
	/// reads it later in the same Update.
	/// </summary>
	private float currentLeanValue;

	#region const floats for weight about CounterLeanLayer
	/// <summary>
	/// Weights that SetAimingGunToggle gives the counter-lean layer, slightly lower with a gun out
	/// than without.
	/// </summary>
	private const float CounterLeanLayerWeightWithGun = 0.3f;
	private const float CounterLeanLayerWeightWithOutGun = 0.35f;
	#endregion

	#region AwakeEtc
	void Awake () {
		// Clears enabled unless actuation has already set the flag, so Update does not run before
		// RRActuateRiderAnim turns the component on.
		enabled &= IsRiderAnimRRActuated;
	}

	/// <summary>
	/// Only non-player riders get head look-at IK here; for player riders this method sets no
	/// look-at weight or position.
	/// </summary>
	void OnAnimatorIK() {
		if (!AssociatedActor.IsPlayer) {
			UpdateHeadIKRotation();
		}
	}

	// Update is called once per frame
	void Update () {
		// With the animator off, nothing is driven, the failsafes included.
		if (myAnimator.enabled) {
			SetLeanForwardAndSideToSide();
			// Must follow the lean step, because it reads the currentLeanValue that step has just
			// updated.
			SetCounterLeanValue();

			// Aim is computed from the camera only for a living player with a gun selected. In
			// online mode, a copy of a player controlled from another computer is skipped here.
			if (useGunAimingAnimationSys && AssociatedActor.IsPlayer && AssociatedActor.HealthTracker.isAlive) {
				if ( OnlineMultiplayerController.onlineModeOn ) {
					//we should only set this bool if it's a local player
					if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER) {
						SetGunAimDirectionForPlayerControlledActor();
					}
				} else {
					SetGunAimDirectionForPlayerControlledActor();
				}
				
			}

			CheckForAttackAndKickAnimationOverFailsafes();
		}
	}

	#endregion

	#region Anim Over Failsafes
	/// <summary>
	/// Make sure the swinging mele weapon & the kicking attacks get canceled if the anim isn't actually playing
	/// </summary>
	void CheckForAttackAndKickAnimationOverFailsafes() {
		// Cancels only when neither the current base-layer state nor, during a transition, the
		// next state carries the swing tag. This way an attack that is still blending into its
		// swing state is not cut short.
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentlyPerformingMeleeWeaponAttack) {
			if (myAnimator.GetCurrentAnimatorStateInfo (0).tagHash != AnimHash.tagHashWeaponSwing) {
				//make sure the animator really isn't in the right state anymore
				if (myAnimator.IsInTransition (0)) {
					if (myAnimator.GetNextAnimatorStateInfo (0).tagHash != AnimHash.tagHashWeaponSwing) {
						//i don't know why but moving on lava panel causes the stab to get cancelled. but the animator reports that it is in the weapon swing tagHash.
						//the current theory is that leaning around a fluctuating gets cancelled bc it has to do with the cull mode
						AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentSwingingMeleeWeaponAttack ();
					}
				} else {
					AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentSwingingMeleeWeaponAttack ();
				}
			}
		}
		// Same check for kicks, tested against the kick tag.
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentlyKicking) {
			if (myAnimator.GetCurrentAnimatorStateInfo (0).tagHash != AnimHash.tagHashKick) {
				//make sure the animator really isn't in the right state anymore
				if (myAnimator.IsInTransition (0)) {
					if (myAnimator.GetNextAnimatorStateInfo (0).tagHash != AnimHash.tagHashKick) {
						//i don't know why but moving on lava panel causes the stab to get cancelled. but the animator reports that it is in the weapon swing tagHash.
						//the current theory is that leaning around a fluctuating gets cancelled bc it has to do with the cull mode
						AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentKick();
					}
				} else {
					AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentKick();
				}
			}
		}
	}
	#endregion

	#region RR Initialize, Teardown, Actuate, Deactuate
	public bool IsRiderAnimRRInitialized { get; private set; }

	/// <summary>
	/// Does nothing once initialized. Otherwise it stores the actor and passes it to each
	/// MecanimAttack state behaviour on the animator.
	/// </summary>
	public void RRInitializeRiderAnim(RRActor actor) {
		if (IsRiderAnimRRInitialized)
			return;

		AssociatedActor = actor;
		foreach (MecanimAttack attack in myAnimator.GetBehaviours<MecanimAttack>())
			attack.LinkToActor(actor);

		IsRiderAnimRRInitialized = true;
	}

	/// <summary>
	/// Only clears the flag, so a later RRInitializeRiderAnim call runs again and relinks the
	/// behaviours to the actor it is given.
	/// </summary>
	public void RRTeardownRiderAnim() {
		if (!IsRiderAnimRRInitialized)
			return;

		IsRiderAnimRRInitialized = false;
	}

	public bool IsRiderAnimRRActuated { get; private set; }

	/// <summary>
	/// Reads AssociatedActor, so initialization must come first.
	/// </summary>
	public void RRActuateRiderAnim() {
		if (IsRiderAnimRRActuated)
			return;
		// AI riders start with the counter-lean layer at zero weight; a later SetAimingGunToggle
		// call sets that weight again.
		if (!AssociatedActor.IsPlayer) {
			DisableCounterLeanLayer ();
		}

		enabled = true;
		IsRiderAnimRRActuated = true;
	}

	/// <summary>
	/// Stops Update and clears StandOnBikeBool, but only if the component is currently actuated.
	/// </summary>
	public void RRDeactuateRiderAnim() {
		if (!IsRiderAnimRRActuated)
			return;

		enabled = false;
		IsRiderAnimRRActuated = false;

		ToggleStandOnBike (false);
	}
	#endregion

	public RRActor AssociatedActor { get; private set; }
	/// <summary>
	/// Read-only alias of myAnimator, used by nearly all methods below.
	/// </summary>
	public Animator Animator { get { return myAnimator; } }

	/// <summary>
	/// Maps each pose to a ChopperStyleFloat of 0, 1 or 2; any other pose logs an error and leaves
	/// the float unchanged.
	/// </summary>
	public void SetRiderPose(RRBikeAttributes.RiderPose pose) {
		switch (pose) {
		case RRBikeAttributes.RiderPose.SportBike:
			Animator.SetFloat (AnimHash.ChopperStyleFloat, 0f);
			break;
		case RRBikeAttributes.RiderPose.ChopperLowBars:
			Animator.SetFloat (AnimHash.ChopperStyleFloat, 1f);
			break;
		case RRBikeAttributes.RiderPose.ChopperHighBars:
			Animator.SetFloat (AnimHash.ChopperStyleFloat, 2f);
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", pose.GetType(), pose);
			break;
		}
	}

	/// <summary>
	/// Zeroes layer 1's weight, or logs an error instead when no Animator is assigned.
	/// </summary>
	public void DisableCounterLeanLayer() {
		if (Animator == null) {
			PDLogger.LogErrorFormat (this, "Animator is null!\nRider: {0}", name);
		} else {
			Animator.SetLayerWeight (CounterLeanLayer, 0f);
		}
	}

	#region Animation Events
	/// <summary>
	/// The methods in this region are called by animation events on the rider's clips; most forward
	/// to the actor's melee or weapon-select script.
	/// </summary>
	public void OnEndKickLeftWarmupAnim() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.PlayKickAttackSound ();
	}
	public void OnEndKickRightWarmupAnim() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.PlayKickAttackSound ();
	}

	public void OnReleaseThrowableWeaponFromHand() {
		// Expects the selected weapon to be a ThrowableMeleeWeapon when this event fires.
		ThrowableMeleeWeapon meleeWeapon = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected as ThrowableMeleeWeapon;
		meleeWeapon.ReleaseWeaponFromHandForThrow ();
	}

	public void OnThanosSnap() {
		AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<ThanosSnapCombatController> ().DoSnapAnimationEvents ();
	}

	public void OnEndWeaponSwingWarmupAnim() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.PlayMeleeAttackSoundAndShowWeaponEffects();
	}

	/// <summary>
	/// Animation event should be attached before the weapon actually hurts, ~0.2 seconds before the hit frame. Otherwise the enemy's deflect anim won't play in time to mode b/w 'start' ready to deflect and 'start' deflected attack. 
	/// Should be fired after the weapon has hit the floor, bc ATM it is in any animation where you expect to deflect the weapon.
	/// </summary>
	public void OnEnemiesShouldStartDeflectWeaponSwing() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.NotifyAIEnemiesItsTimeToDeflect();
	}

	public void OnWeaponSwingLeftColliderEnable() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.EnableMeleeWeaponAttackCollider (MeleeCombatScript.AttackSide.LEFT);
	}
	public void OnWeaponSwingRightColliderEnable() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.EnableMeleeWeaponAttackCollider (MeleeCombatScript.AttackSide.RIGHT);
	}

	public void OnKickColliderLeftEnable() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.EnableKickingCollider (MeleeCombatScript.AttackSide.LEFT);
	}
	public void OnKickColliderRightEnable() {
		AssociatedActor.UnchangingElements.myMeleeCombatScript.EnableKickingCollider (MeleeCombatScript.AttackSide.RIGHT);
	}

	/// <summary>
	/// Cancels only if the attack side still matches this clip's side, so the end of one side's
	/// clip does not cancel an attack now running on the other side.
	/// </summary>
	public void OnEndSwingWeaponRightAnim() {
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT) {
			AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentSwingingMeleeWeaponAttack();
		}
	}
	public void OnEndSwingWeaponLeftAnim() {
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.LEFT) {
			AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentSwingingMeleeWeaponAttack();
		}
	}
	public void OnEndKickLeftAnim() {
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.LEFT) {
			AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentKick();
		}
	}

	public void OnSwingFinishedSoOpenThanosGauntletHand() {
		// Acts only for that player profile, and only after a left-side attack.
		if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS && AssociatedActor.UnchangingElements.myMeleeCombatScript.lastAttackSide == MeleeCombatScript.AttackSide.LEFT) {
			Debug.Log ("OPENING HAND");
			AssociatedActor.RiderAttributes.thanosGauntletCombatController.CallOpenHandTriggerCoroutine();
		}
	}
	public void OnEndKickRightAnim() {
		if (AssociatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT) {
			AssociatedActor.UnchangingElements.myMeleeCombatScript.CancelCurrentKick();
		}
	}

	public void OnStunAttackEnable() {
		// With no weapon selected there is nothing to enable. Player and AI riders use different
		// controller components, chosen by IsPlayer, and a weapon without the matching component
		// is ignored.
		if (AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null) {
			return;
		}

		if (AssociatedActor.IsPlayer) {
			PlayerStunBatonCombatController stunBatonController = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerStunBatonCombatController>();
			if (stunBatonController != null) {
				stunBatonController.EnableCurrentAttackCollider();
			}
		} else {
			AIStunBatonCombatController stunBatonController = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<AIStunBatonCombatController>();
			if (stunBatonController != null) {
				stunBatonController.EnableCurrentAIAttackCollider();
			}
		}
	}
	/// <summary>
	/// Mirrors OnStunAttackEnable, turning the matching controller's attack collider off.
	/// </summary>
	public void OnStunAttackDisable() {
		if (AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null) {
			return;
		}

		if (AssociatedActor.IsPlayer) {
			PlayerStunBatonCombatController stunBatonController = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerStunBatonCombatController>();
			if (stunBatonController != null) {
				stunBatonController.DisableCurrentAttackCollider();
			}
		} else {
			AIStunBatonCombatController stunBatonController = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<AIStunBatonCombatController>();
			if (stunBatonController != null) {
				stunBatonController.DisableCurrentAIAttackCollider();
			}
		}
	}
	/// <summary>
	/// Tells whichever pipe bomb controller matches the rider type that the drop animation has
	/// played; with no weapon or no matching controller, nothing happens.
	/// </summary>
	public void OnDropBombAnim() {
		WeaponBase currentWeapon = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;

		if (currentWeapon != null) {
			if (!AssociatedActor.IsPlayer) {
				AIPipeBombCombatController bombWeaponController = currentWeapon.GetComponent<AIPipeBombCombatController> ();
				if (bombWeaponController != null) {
					bombWeaponController.DropBombAnimationPlayed ();
				}
			} else {
				PlayerPipeBombCombatController bombWeaponController = currentWeapon.GetComponent<PlayerPipeBombCombatController> ();
				if (bombWeaponController != null) {
					bombWeaponController.DropBombAnimationPlayed ();
				}
			}
		}
	}
		
	/// <summary>
	/// Should be triggered when attach sticky animation reaches touch point with the backpack
	/// </summary>
	public void OnAttachStickyStart() {
		PlayerC4CombatController c4Controller = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerC4CombatController>();
		if (c4Controller != null) {
			c4Controller.EnableStickyBombCollider();
		}
	}
	/// <summary>
	/// Should be triggered when animation has resolved that it will never touch that point with the backpack during the whole anim.
	/// </summary>
	public void OnAttachStickyEnd() {
		PlayerC4CombatController c4Controller = AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerC4CombatController>();
		if (c4Controller != null) {
			c4Controller.DisableStickyBombCollider();
		}
	}
		
	public void OnHandMadeContactWithStowedPhysicalWeapon() {
		AssociatedActor.UnchangingElements.myWeaponSelectScript.MakePhysicalWeaponKinematicAndPutInRightHand();
	}
	#endregion

	#region Head IK
	/// <summary>
	/// Setting a target makes the look-at weight rise toward 1 on later IK passes;
	/// StopLookingAtHeadRotationTarget lets it fall back toward 0.
	/// </summary>
	public void SetNewHeadRotationTarget(Transform thingToLookAt) {
		currentHeadLookTarget = thingToLookAt;
	}

	public void StopLookingAtHeadRotationTarget() {
		currentHeadLookTarget = null;
	}

	/// <summary>
	/// https://docs.unity3d.com/ScriptReference/Animator.OnAnimatorIK.html
	/// “when Animator.SetLookAtPosition is not called, the position set during the IK solver pass is kept.”?!?!?!
	/// </summary>
	private void UpdateHeadIKRotation() {
		// Example at 60 fps: with a target, the weight closes about 2.7% of its remaining gap per
		// frame (1.6 × 0.0167); without one, it drops by about 0.4%.
		if (currentHeadLookTarget != null) {
			currentHeadIKRotationStrength = Mathf.Lerp (currentHeadIKRotationStrength, 1f, HeadIKRotationStrengthLerpSpeed_WhenIncreasing * Time.deltaTime);
		} else {
			currentHeadIKRotationStrength = Mathf.Lerp (currentHeadIKRotationStrength, 0f, HeadIKRotationStrengthLerpSpeed_WhenDecreasing * Time.deltaTime);
		}
		Animator.SetLookAtWeight (currentHeadIKRotationStrength);
		// Sets the look position on every IK pass, even while the weight fades, so the head eases
		// from where it already is.
		RotateHead ();
	}

	private void RotateHead() {
		// With no target this stays equal to the remembered direction, so MoveTowards leaves the
		// direction unchanged while the weight fades out.
		Vector3 nextLookAtDirection = currentHeadLookAtDirection;
		if (currentHeadLookTarget != null) {
			// directly look at whatever you want at the moment
			nextLookAtDirection = (currentHeadLookTarget.position - AssociatedActor.VehicleTransform.position).normalized;

			// Targets more than 90 degrees from the bike's forward are clamped to straight right
			// or straight left. In Unity, the cross of forward with a direction points up when
			// that direction is to the right, so a target behind and to the right gives a positive
			// dot and the head looks along VehicleTransform.right.
			if (Vector3.Angle (AssociatedActor.VehicleTransform.forward, nextLookAtDirection) > 90f) {
				Vector3 cross = Vector3.Cross (AssociatedActor.VehicleTransform.forward, nextLookAtDirection);
				float dot = Vector3.Dot (cross, AssociatedActor.VehicleTransform.up);
				if (dot > 0) {
					nextLookAtDirection = AssociatedActor.VehicleTransform.right;
					Debug.DrawRay (AssociatedActor.VehicleTransform.position, nextLookAtDirection * 3f, Color.red);
				} else {
					nextLookAtDirection = -AssociatedActor.VehicleTransform.right;
					Debug.DrawRay (AssociatedActor.VehicleTransform.position, nextLookAtDirection * 3f, Color.green);
				}
			} else {
				Debug.DrawRay (AssociatedActor.VehicleTransform.position, nextLookAtDirection * 3f, Color.blue);
			}
		}

		// move memory of look direction along path to directly looking in next look direction, or even snap to there
		currentHeadLookAtDirection = Vector3.MoveTowards (currentHeadLookAtDirection, nextLookAtDirection, HeadIKRotationSpeed * Time.deltaTime);
		Debug.DrawRay (AssociatedActor.VehicleTransform.position, currentHeadLookAtDirection * 3f, Color.cyan);
		// The look-at point lies one direction length from the vehicle origin, raised 0.9 along
		// the vehicle's up axis.
		Animator.SetLookAtPosition (AssociatedActor.VehicleTransform.position + currentHeadLookAtDirection + AssociatedActor.VehicleTransform.up * 0.9f);
	}
	#endregion

	#region Lean Forward/Backward, Left/Right
	/// <summary>
	/// Uses the same 0.1 scale as live riding, so a fake speed of 20 gives BikeSpeedFloat 2.
	/// </summary>
	public void SetDriverLeanForGarageScene(float fakeSpeedValue) {
		Animator.SetFloat (AnimHash.BikeSpeedFloat, fakeSpeedValue * 0.1f);
	}

	private void SetLeanForwardAndSideToSide() {
		RRBike myBike = AssociatedActor.Bike;

		if (myBike != null) {
			// Off-camera or kinematic bikes keep their last speed and lean parameters; the
			// counter-lean is still rewritten from the unchanged lean value.
			if (!myBike.isInViewOfCamera || myBike.Rigidbody.isKinematic) {
				return;
			}

			// Example: a speed of 25 units per second sets BikeSpeedFloat to 2.5.
			float velMagnitude = myBike.Rigidbody.velocity.magnitude;
			Animator.SetFloat (AnimHash.BikeSpeedFloat, velMagnitude * 0.1f);
			Animator.SetBool (AnimHash.BikeStopped, myBike.highBrakeTorqueBecauseMovingSlowly);

			SetLeftOrRightLean ();
		}
	}

	private void SetLeftOrRightLean() {
		if (AssociatedActor.IsPlayer) {
			// The rider leans opposite the bike's cosmetic lean. Example: once the Lerp converges,
			// a bike lean of 0.2 gives currentLeanValue -0.2, so HorizontalLeanFloat is -0.74 for
			// a player or -0.37 for an AI rider.
			currentLeanValue = Mathf.Lerp (currentLeanValue, -AssociatedActor.Bike.CurrentCosmeticBikeLeanForRiderAnim, LeaningLerpMagnitude_playerOnly * Time.deltaTime);
			Animator.SetFloat (AnimHash.HorizontalLeanFloat, currentLeanValue * LeaningMultiplier);
		} else {
			currentLeanValue = Mathf.Lerp (currentLeanValue, -AssociatedActor.Bike.CurrentCosmeticBikeLeanForRiderAnim, LeaningLerpMagnitude_aiOnly * Time.deltaTime);
			Animator.SetFloat (AnimHash.HorizontalLeanFloat, currentLeanValue * LeaningMultiplier * 0.5f);
		}
	}
	/// <summary>
	/// Writes the opposite of the smoothed lean, so the -0.2 above becomes a CounterLeanFloat of
	/// 0.2.
	/// </summary>
	private void SetCounterLeanValue() {
		// counterbalance against motorbike lean
		Animator.SetFloat (AnimHash.CounterLeanFloat, -currentLeanValue);
	}
	#endregion

	#region Draw weapons
	public void DrawWeaponFromRiderBack() {
		Animator.SetTrigger (AnimHash.DrawWeaponFromBackTrigger);
	}
	public void DrawWeaponFromRiderLeftHip() {
		Animator.SetTrigger (AnimHash.DrawWeaponFromLeftHipTrigger);
	}
	public void DrawWeaponFromRiderRightHip() {
		Animator.SetTrigger (AnimHash.DrawWeaponFromRightHipTrigger);
	}
	public void DrawWeaponFromBike() {
		Animator.SetTrigger (AnimHash.DrawWeaponFromBikeTrigger);
	}
	#endregion

	public void Respawn() {
		Animator.SetTrigger (AnimHash.RespawnTrigger);
	}

	/// <summary>
	/// Stores whether Update should drive the aim blend, copies it into AimingGunBool, and sets the
	/// counter-lean layer weight for that case, for AI riders too.
	/// </summary>
	public void SetAimingGunToggle(bool isGunSelected) {
		useGunAimingAnimationSys = isGunSelected;
		Animator.SetBool (AnimHash.AimingGunBool, isGunSelected);

		if (isGunSelected) {
			Animator.SetLayerWeight (CounterLeanLayer, CounterLeanLayerWeightWithGun);
		} else {
			Animator.SetLayerWeight (CounterLeanLayer, CounterLeanLayerWeightWithOutGun);
		}
	}

	private void SetGunAimDirectionForPlayerControlledActor() {
		// Takes the Euler angles of the camera pivot and the bike: .y is yaw and .x is pitch.
		Vector3 vToCam = AssociatedActor.UnchangingElements.myCameraPivot.transform.rotation.eulerAngles;
		Vector3 vToBike = AssociatedActor.Bike.transform.rotation.eulerAngles;

		PlayerCameraPivot cameraPivotObject = AssociatedActor.AssociatedPlayer.cameraPivot;

		// DeltaAngle gives the shortest signed difference, so the camera yaw, minus the pivot's
		// trailer offset, becomes an angle in -180..180 relative to the bike's yaw.
		float deltaX = Mathf.DeltaAngle (vToBike.y, vToCam.y - cameraPivotObject.DEBUGtrailerYaw); // this delta angle is between -180 and 180
		float deltaY = Mathf.DeltaAngle (vToBike.x, vToCam.x - cameraPivotObject.DEBUGtrailerPitch);

		float xAimValueForAnimator = 0f;
		float yAimValueForAnimator = 0f;

		bool aimingOnRightHemisphere;

		// Mathf.Sign returns 1 for zero, so aiming dead ahead takes the second branch.
		if (Mathf.Sign (deltaX) == -1f) {
			// facing left of bike
			Animator.SetBool (AnimHash.AimOnLeftHemiBool, true);
			aimingOnRightHemisphere = true; // rider animator's right'
			// Both branches map the same way: 0 degrees gives 1, 90 gives 0 and 180 gives -1.
			// Example: deltaX -45 gives 0.5 with AimOnLeftHemiBool true, and deltaX 135 gives -0.5
			// with it false.
			if (Mathf.Abs (deltaX) < 90f) {
				xAimValueForAnimator = 1f - (Mathf.Abs (deltaX) / 90f);
			} else {
				xAimValueForAnimator = ((Mathf.Abs (deltaX) - 90f) / 90f) * -1f;
			}
		} else {
			// facing right of bike
			Animator.SetBool (AnimHash.AimOnLeftHemiBool, false);
			aimingOnRightHemisphere = false; // rider animator's left
			if (Mathf.Abs (deltaX) < 90f) {
				xAimValueForAnimator = 1f - (Mathf.Abs (deltaX) / 90f);
			} else {
				xAimValueForAnimator = ((Mathf.Abs (deltaX) - 90f) / 90f) * -1f;
			}
		}
		Animator.SetFloat (AnimHash.GunAimXFloat, xAimValueForAnimator);

		// up/down
		if (Mathf.Sign (deltaY) == 1) {
			// aiming below bike
			yAimValueForAnimator = -1 * Mathf.Abs (deltaY) / 90f;
		} else {
			// A negative pitch difference maps to a positive value and a positive one to a
			// negative value, so deltaY -45 gives 0.5 and deltaY 30 gives about -0.33.
			yAimValueForAnimator = Mathf.Abs (deltaY) / 90f;
		}
		Animator.SetFloat (AnimHash.GunAimYFloat, yAimValueForAnimator);

		// Sends only in online mode and at most once every 0.13 seconds. The flag sent is true
		// exactly when AimOnLeftHemiBool was set true above.
		if ( OnlineMultiplayerController.onlineModeOn && Time.time - timeOfLastServerUpdateForGunPosition > 0.13f) {
			timeOfLastServerUpdateForGunPosition = Time.time;
			AssociatedActor.myMultiplayerActorControllerScript.myPlayer_SyncPositionScript.CallCmdTellServerNewPositionOfMyGun (
				aimingOnRightHemisphere,
				xAimValueForAnimator,
				yAimValueForAnimator
			);
		}
	}

	/// <summary>
	/// Sets the same three aim parameters from values the caller supplies instead of from the
	/// camera.
	/// </summary>
	public void SetGunAimDirectionForAIControlledActors(bool aimOnRiderLeftHemisphere, float horizontalAimValue, float verticalAimValue) {
		Animator.SetBool (AnimHash.AimOnLeftHemiBool, aimOnRiderLeftHemisphere);
		Animator.SetFloat (AnimHash.GunAimXFloat, horizontalAimValue);
		Animator.SetFloat (AnimHash.GunAimYFloat, verticalAimValue);
	}

	#region Weapons
	/// <summary>
	/// An attack sets three triggers together: the high-attack action, the side, and a speed
	/// trigger chosen by SetAppropriateSpeedTrigger.
	/// </summary>
	public void HighSwingAttackLeft(SwingableMeleeWeapon.MeleeWeaponAttackSpeed currentWeaponSpeedCategory) {
		Animator.SetTrigger(AnimHash.HighAttackTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);

		SetAppropriateSpeedTrigger (currentWeaponSpeedCategory);
	}
	public void HighSwingAttackRight(SwingableMeleeWeapon.MeleeWeaponAttackSpeed currentWeaponSpeedCategory) {
		Animator.SetTrigger(AnimHash.HighAttackTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);

		SetAppropriateSpeedTrigger (currentWeaponSpeedCategory);
	}

	/// <summary>
	/// Speeds not listed log an error and set no speed trigger, leaving only the action and side
	/// triggers set.
	/// </summary>
	private void SetAppropriateSpeedTrigger(SwingableMeleeWeapon.MeleeWeaponAttackSpeed currentWeaponSpeedCategory) {
		switch (currentWeaponSpeedCategory) {
		case SwingableMeleeWeapon.MeleeWeaponAttackSpeed.VERY_SLOW:
			Animator.SetTrigger (AnimHash.VerySlowWeaponTrigger);
			break;
		case SwingableMeleeWeapon.MeleeWeaponAttackSpeed.SLOW:
			Animator.SetTrigger(AnimHash.SlowWeaponTrigger);
			break;
		case SwingableMeleeWeapon.MeleeWeaponAttackSpeed.FAST:
			Animator.SetTrigger(AnimHash.FastWeaponTrigger);
			break;
		case SwingableMeleeWeapon.MeleeWeaponAttackSpeed.SLOWEST:
			Animator.SetTrigger(AnimHash.SlowestWeaponTrigger);
			break;
		default:
			PDLogger.LogErrorFormat (this, "Unimplemented {0}: {1}", currentWeaponSpeedCategory.GetType(), currentWeaponSpeedCategory);
			break;
		}
	}
	#endregion

	#region Kick
	/// <summary>
	/// Player kicks use KickTrigger and AI kicks use KickSlowTrigger; both are paired with a side
	/// trigger.
	/// </summary>
	public void KickLeft() {
		if (AssociatedActor.IsPlayer) {
			Animator.SetTrigger(AnimHash.KickTrigger);
		} else {
			Animator.SetTrigger(AnimHash.KickSlowTrigger);
		}
		
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void KickRight() {
		if (AssociatedActor.IsPlayer) {
			Animator.SetTrigger(AnimHash.KickTrigger);
		} else {
			Animator.SetTrigger(AnimHash.KickSlowTrigger);
		}

		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	#endregion

	#region Cellphone Weapon
	public void HoldDroppableWeaponRight() {
		Animator.SetTrigger(AnimHash.HoldDroppableTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void HoldDroppableWeaponLeft() {
		Animator.SetTrigger(AnimHash.HoldDroppableTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void LetGoOfDroppableWeapon() {
		Animator.SetTrigger(AnimHash.DropDroppableTrigger);
	}
	#endregion

	#region C4
	public void AttachStickyBombRight() {
		Animator.SetTrigger(AnimHash.AttachStickyBombTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void AttachStickyBombLeft() {
		Animator.SetTrigger(AnimHash.AttachStickyBombTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	#endregion

	#region StunBaton
	public void StabStunBatonLeft() {
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
		Animator.SetTrigger(AnimHash.StabStunBatonTrigger);
	}
	public void StabStunBatonRight() {
		Animator.SetTrigger(AnimHash.RightSideTrigger);
		Animator.SetTrigger(AnimHash.StabStunBatonTrigger);
	}
	#endregion

	#region Deflects
	public void DeflectAttackRight() {
		Animator.SetTrigger(AnimHash.DeflectTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void DeflectAttackLeft() {
		Animator.SetTrigger(AnimHash.DeflectTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	#endregion

	#region Crouch Moves
	/// <summary>
	/// The side trigger set is the opposite of the enemy's side, and the other side trigger is
	/// reset so a leftover one cannot choose the wrong branch.
	/// </summary>
	public void CrouchMove_EnemyOnLeft() {
		Animator.SetTrigger (AnimHash.CrouchTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
		Animator.ResetTrigger(AnimHash.LeftSideTrigger);
	}
	public void CrouchMove_EnemyOnRight() {
		Animator.SetTrigger (AnimHash.CrouchTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
		Animator.ResetTrigger(AnimHash.RightSideTrigger);
	}
	#endregion

	#region Thanos
	public void ThanosRaiseGauntlet() {
		Animator.SetBool (AnimHash.ThanosRaiseGauntletBool, true);
	}

	public void ThanosLowerGauntlet() {
		Animator.SetTrigger (AnimHash.ThanosLowerGauntletTrigger);
	}

	public void ThanosResetLowerGauntlet() {
		Animator.ResetTrigger (AnimHash.ThanosLowerGauntletTrigger);
	}

	public void ThanosTurnOffRaiseGauntletBool() {
		Animator.SetBool (AnimHash.ThanosRaiseGauntletBool, false);
	}

	public void ThanosSnap() {
		Animator.SetTrigger (AnimHash.ThanosSnapTrigger);
	}

	public void ThanosSnapWhileGauntletIsRaised() {
		Animator.SetTrigger (AnimHash.ThanosSnapWhileGauntletIsRaisedTrigger);
	}
	#endregion

	#region Throwable Weapon
	public void ReachUpToGrabThrowableWeaponFromTheAir() {
		Animator.SetTrigger(AnimHash.ReachUpToGrabThrowableWeaponFromAir);
	}
	public void HoldUpThrowableWeaponInRightHand() {
		Animator.SetBool(AnimHash.HoldUpThrowableWeaponInRightHandBool, true);
	}
	public void HoldUpThrowableWeaponInLeftHand() {
		Animator.SetBool(AnimHash.HoldUpThrowableWeaponInLeftHandBool, true);
	}

	public void StopAimingUgandaShield() {
        Animator.SetTrigger (AnimHash.StopAimingUgandaShield);
    }

	public void ThrowWeaponForwardsRight() {
		Animator.SetTrigger (AnimHash.ThrowWeaponForwardsRightTrigger);
	}
	public void ThrowWeaponBackwardsRight() {
		Animator.SetTrigger (AnimHash.ThrowWeaponBackwardsRightTrigger);
	}
	public void ThrowWeaponSidewaysRight() {
		Animator.SetTrigger (AnimHash.ThrowWeaponSidewaysRightTrigger);
	}
	public void ThrowWeaponForwardsLeft() {
		Animator.SetTrigger (AnimHash.ThrowWeaponForwardsLeftTrigger);
	}
	public void ThrowWeaponBackwardsLeft() {
		Animator.SetTrigger (AnimHash.ThrowWeaponBackwardsLeftTrigger);
	}
	public void ThrowWeaponSidewaysLeft() {
		Animator.SetTrigger (AnimHash.ThrowWeaponSidewaysLeftTrigger);
	}
	public void ThrowWeaponAcrossBodyLeft() {
		Animator.SetTrigger (AnimHash.ThrowWeaponAcrossBodyLeftTrigger);
	}
	public void ThrowWeaponAcrossBodyRight() {
		Animator.SetTrigger (AnimHash.ThrowWeaponAcrossBodyRightTrigger);
	}
	#endregion

	#region Headslam
	/// <summary>
	/// Clears kick, attack and grab-held triggers that may still be pending, so they cannot fire
	/// after the slam.
	/// </summary>
	public void HeadSlamGrabbedRider() {
		Animator.ResetTrigger(AnimHash.KickTrigger);
		Animator.ResetTrigger(AnimHash.HighAttackTrigger);
		Animator.ResetTrigger(AnimHash.GrabHeldTrigger);
		Animator.SetTrigger(AnimHash.HeadSlamTrigger);
	}
	#endregion

	#region Guns
	/// <summary>
	/// Layer 2 keeps the given weight until the next call.
	/// </summary>
	public void GunRecoil(float recoilLayerWeight) {
		Animator.SetTrigger(AnimHash.GunKickBackTrigger);
		Animator.SetLayerWeight(RecoilLayer, recoilLayerWeight);
	}
	public void CockShotGun() {
		Animator.SetTrigger(AnimHash.CockShotgunTrigger);
	}
	public void CockGrenadeLauncher() {
		Animator.SetTrigger(AnimHash.CockGrenadeLauncherTrigger);
	}
	#endregion
		
	/// <summary>
	/// For players, a pending GrabTrigger is cleared so a grab queued before the hit does not play
	/// after the reaction. The three hit methods below do the same.
	/// </summary>
	public void AttackedHead() {
		if (AssociatedActor.IsPlayer) {
			Animator.ResetTrigger (AnimHash.GrabTrigger);
		}
		Animator.SetTrigger(AnimHash.GetAttackedHeadTrigger);
	}

	public void AttackedHead_Powershielded() {
		if (AssociatedActor.IsPlayer) {
			Animator.ResetTrigger (AnimHash.GrabTrigger);
		}
		Animator.SetTrigger(AnimHash.GetAttackedHeadTriggerSmallreaction);
	}

	public void AttackedBody() {
		if (AssociatedActor.IsPlayer) {
			Animator.ResetTrigger (AnimHash.GrabTrigger);
		}
		Animator.SetTrigger(AnimHash.GetAttackedBodyTrigger);
	}

	/// <summary>
	/// Sets the kicked action trigger with the side trigger chosen by rightSide.
	/// </summary>
	public void AttemptToPlayKickedAnimation(bool rightSide) {
		if (AssociatedActor.IsPlayer) {
			Animator.ResetTrigger (AnimHash.GrabTrigger);
		}

		Animator.SetTrigger(AnimHash.GetKickedTrigger);
		if (rightSide) {
			Animator.SetTrigger (AnimHash.RightSideTrigger);
		} else {
			Animator.SetTrigger (AnimHash.LeftSideTrigger);
		}
	}

	/// <summary>
	/// The trigger is cleared one frame later, so if the animator cannot take the transition in
	/// that frame, the slam does not stay queued.
	/// </summary>
	public void PlayGetHeadSlammedIntoHandleBars() {
		SetAndThenResetMecanimTriggerTheNextFrame(AnimHash.GetHeadSlammedTrigger);
	}

	#region Get Shot
	public void PlayGetShotFromLeft() {
		Animator.SetTrigger(AnimHash.GetShotTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void PlayGetShotFromRight() {
		Animator.SetTrigger(AnimHash.GetShotTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void PlayGetShotFromFront() {
		Animator.SetTrigger(AnimHash.GetShotTrigger);
		Animator.SetTrigger(AnimHash.InFrontTrigger);
	}
	public void PlayGetShotFromBack() {
		Animator.SetTrigger(AnimHash.GetShotTrigger);
		Animator.SetTrigger(AnimHash.InBackTrigger);
	}
	#endregion
		
	public void PlayGetElectrocuted() {
		Animator.SetTrigger(AnimHash.GetElectrocutedTrigger);
	}

	#region Grabs
	/// <summary>
	/// Clears eight triggers that might be left set by earlier actions, so none of them fires after
	/// or instead of the grab; GrabAttemptLeft repeats the same list.
	/// </summary>
	public void GrabAttemptRight() {
		Animator.ResetTrigger(AnimHash.GrabAttemptFailedTrigger);
		Animator.ResetTrigger(AnimHash.DeflectTrigger);
		Animator.ResetTrigger(AnimHash.HighAttackTrigger);
		Animator.ResetTrigger(AnimHash.GrabReleasedTrigger);
		Animator.ResetTrigger(AnimHash.HeadSlamTrigger);
		Animator.ResetTrigger(AnimHash.AttachStickyBombTrigger);
		Animator.ResetTrigger(AnimHash.LandFromJumpTrigger);
		Animator.ResetTrigger(AnimHash.GetAttackedHeadTrigger);
		Animator.SetTrigger(AnimHash.GrabTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void GrabAttemptLeft() {
		Animator.ResetTrigger(AnimHash.GrabAttemptFailedTrigger);
		Animator.ResetTrigger(AnimHash.DeflectTrigger);
		Animator.ResetTrigger(AnimHash.HighAttackTrigger);
		Animator.ResetTrigger(AnimHash.GrabReleasedTrigger);
		Animator.ResetTrigger(AnimHash.HeadSlamTrigger);
		Animator.ResetTrigger(AnimHash.AttachStickyBombTrigger);
		Animator.ResetTrigger(AnimHash.LandFromJumpTrigger);
		Animator.ResetTrigger(AnimHash.GetAttackedHeadTrigger);
		Animator.SetTrigger(AnimHash.GrabTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void GrabAttemptFailed() {
		Animator.SetTrigger(AnimHash.GrabAttemptFailedTrigger);
	}

	/// <summary>
	/// Clears pending attack, release, landing, head-hit and grab-broken triggers before setting
	/// the held state.
	/// </summary>
	public void GrabHeldOnOtherRider() {
		Animator.ResetTrigger(AnimHash.HighAttackTrigger);
		Animator.ResetTrigger(AnimHash.GrabReleasedTrigger);
		Animator.ResetTrigger(AnimHash.LandFromJumpTrigger);
		Animator.ResetTrigger(AnimHash.GetAttackedHeadTrigger);
		Animator.ResetTrigger(AnimHash.GrabBrokenTrigger);
		Animator.SetTrigger(AnimHash.GrabHeldTrigger);
	}

	/// <summary>
	/// Resets the opposite side trigger and any pending release, break, slam, attack and kick
	/// triggers, then sets the grabbed and right side triggers; the left version mirrors this.
	/// </summary>
	public void PlayGetGrabbedByOtherRiderOnRight() {
		Animator.ResetTrigger (AnimHash.GetReleasedFromGrabTrigger);
		Animator.ResetTrigger (AnimHash.BreakGrabTrigger);
		Animator.ResetTrigger (AnimHash.GetHeadSlammedTrigger);
		Animator.ResetTrigger (AnimHash.LeftSideTrigger);
		Animator.ResetTrigger (AnimHash.HighAttackTrigger);
		Animator.ResetTrigger (AnimHash.KickTrigger);
		Animator.SetTrigger (AnimHash.GetGrabbedTrigger);
		Animator.SetTrigger (AnimHash.RightSideTrigger);
	}

	public void PlayGetGrabbedByOtherRiderOnLeft() {
		Animator.ResetTrigger (AnimHash.GetReleasedFromGrabTrigger);
		Animator.ResetTrigger (AnimHash.BreakGrabTrigger);
		Animator.ResetTrigger (AnimHash.GetHeadSlammedTrigger);
		Animator.ResetTrigger (AnimHash.RightSideTrigger);
		Animator.ResetTrigger (AnimHash.HighAttackTrigger);
		Animator.ResetTrigger (AnimHash.KickTrigger);
		Animator.SetTrigger (AnimHash.GetGrabbedTrigger);
		Animator.SetTrigger (AnimHash.LeftSideTrigger);
	}

	public void GrabReleased() {
		Animator.SetTrigger(AnimHash.GrabReleasedTrigger);
	}
	public void PlayGetReleasedFromGrabByOtherRider() {
		Animator.SetTrigger(AnimHash.GetReleasedFromGrabTrigger);
	}

	public void BreakGrabOnLeftSide() {
		Animator.SetTrigger(AnimHash.BreakGrabTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void BreakGrabOnRightSide() {
		Animator.SetTrigger(AnimHash.BreakGrabTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}

	/// <summary>
	/// Full and partial deflections use separate action triggers, each paired with a side trigger.
	/// </summary>
	public void AttackDeflectedLeftSide() {
		Animator.SetTrigger(AnimHash.DeflectedTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void AttackDeflectedRightSide() {
		Animator.SetTrigger(AnimHash.DeflectedTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}

	public void AttackDeflectedPartialRightSide() {
		Animator.SetTrigger(AnimHash.DeflectedPartialTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void AttackDeflectedPartialLeftSide() {
		Animator.SetTrigger (AnimHash.DeflectedPartialTrigger);
		Animator.SetTrigger (AnimHash.LeftSideTrigger);
	}
	#endregion

	#region Grab Transition Misc
	/// <summary>
	/// This is when someone transitions from being 'held' by someone else, to being putting BACK into the regular riding stance.
	/// </summary>
	public void GrabBroken() {
		Animator.SetTrigger(AnimHash.GrabBrokenTrigger);
	}
	#endregion

	#region Eye Bone Tilt
	public void LookBehindOnLeft() {
		Animator.SetBool(AnimHash.LookingBehindBool, true);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void LookBehindOnRight() {
		Animator.SetBool(AnimHash.LookingBehindBool, true);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	#endregion
		
	#region Flinch Anims
	public void FlinchFromShotSmallLeft_ForTrailer() {
		Animator.SetTrigger(AnimHash.FlinchFromShotSmallTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	public void FlinchFromShotSmallRight_ForTrailer() {
		Animator.SetTrigger(AnimHash.FlinchFromShotSmallTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void FlinchFromShotBigRight_ForTrailer() {
		Animator.SetTrigger(AnimHash.FlinchFromShotBigTrigger);
		Animator.SetTrigger(AnimHash.RightSideTrigger);
	}
	public void FlinchFromShotBigLeft_ForTrailer() {
		Animator.SetTrigger(AnimHash.FlinchFromShotBigTrigger);
		Animator.SetTrigger(AnimHash.LeftSideTrigger);
	}
	#endregion

	public void JostleForwardInSeat() {
		// Skips the jostle while that profile's gauntlet is in the SNAPPING state.
		if (AssociatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS && AssociatedActor.RiderAttributes.thanosGauntletCombatController.currentGauntletState == ThanosSnapCombatController.GauntletState.SNAPPING) {
			return;
		}

		Animator.SetTrigger(AnimHash.JostleForwardTrigger);
	}

	public void LandFromJump() {
		Animator.SetTrigger(AnimHash.LandFromJumpTrigger);
	}

	/// <summary>
	/// Also called with false by RRDeactuateRiderAnim.
	/// </summary>
	public void ToggleStandOnBike(bool toggle) {
		Animator.SetBool(AnimHash.StandOnBikeBool, toggle);
	}

	#region Utils
	/// <summary>
	/// The trigger stays set only until the coroutine resumes on the next frame and resets it,
	/// whether or not the animator consumed it.
	/// </summary>
	private void SetAndThenResetMecanimTriggerTheNextFrame(int triggerHash) {
		Animator.SetTrigger(triggerHash);
		StartCoroutine(ResetMecanimTriggerNextFrameCoroutine(triggerHash));
	}

	System.Collections.IEnumerator ResetMecanimTriggerNextFrameCoroutine(int triggerHash) {
		yield return null;
		Animator.ResetTrigger(triggerHash);
	}
	#endregion
}
