/*
 * Handles a player's stun baton attacks. Each frame, CheckForAttackInput reads left or right
 * attack input. It refuses the press while the rider is off the bike, grabbing, in a capability
 * state or out of rounds. Otherwise it starts a stab on that side and spends one round. A cooldown
 * measured from the last attack applies, but switching sides skips it. Separate methods switch the
 * side's collider and discharge effects on and off. The trigger handler stuns rider parts it hits,
 * earns critical attack points and reacts to deflects.
 */
using System;
using UnityEngine;

public class PlayerStunBatonCombatController : PlayerCombatController
{

	/// <summary>
	/// Kept after an attack ends. The other side may attack at once, while the same side waits for
	/// the cooldown.
	/// </summary>
	private MeleeCombatScript.AttackSide currentAttackSide;

	[Tooltip("The minimum amount of time our player must wait, after the last attack, until he can launch a new one.")]
	public float MinTimeBetweenAttacks = 1f;

	/// <summary>
	/// float.MinValue makes the very first press pass the cooldown check whatever
	/// MinTimeBetweenAttacks is.
	/// </summary>
	private float momentOfMostRecentAttack = float.MinValue;

	private StunningMeleeWeapon myStunningMeleeWeapon;

	private const float CritAttackPointsEarnedForStun = 35f;



	public override void StartupWeapon()
	{
		// Rounds are only filled on the first startup, so restarting keeps the count. Example:
		// StartingRounds 10 with AmmoMultiplier 1.25 gives 12.5, rounded up to 13.
		if (!base.IsWeaponStartedUp)
		{
			base.RemainingRounds = Mathf.CeilToInt((float)base.StartingRounds * this.associatedPlayer.stats.AmmoMultiplier);
		}
		base.StartupWeapon();
		this.myStunningMeleeWeapon = this.weapon.GetComponent<StunningMeleeWeapon>();

		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	private void Update()
	{
		this.CheckForAttackInput();
	}

	private void CheckForAttackInput()
	{
		RRActor actor = this.associatedPlayer.actor;

		if (this.actorController.AttackLeft.Pressed)
		{
			// These checks come before the cooldown test, so a refused press never touches the
			// timestamp, side or rounds.
			if (actor.Bike.IsKnockedOffBike || this.meleeCombatScript.CurrentGrabMoveState != MeleeCombatScript.GrabMoveState.NONE || actor.currentCapabilityState != BuffMagazine.CapabilityType.NONE || this.IsWeaponEmpty) return;

			// Example with MinTimeBetweenAttacks 1: a left stab at 5.0 s. Left again at 5.4 s
			// fails. Right at 5.4 s passes because the current side is LEFT. Left at 6.1 s passes
			// on time.
			if (Time.time > this.momentOfMostRecentAttack + this.MinTimeBetweenAttacks || this.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT)
			{
				this.momentOfMostRecentAttack = Time.time;
				this.currentAttackSide = MeleeCombatScript.AttackSide.LEFT;
				this.riderAnimScript.StabStunBatonLeft();
				this.ShiftPhysicalWeaponToAppropriateHand(this.currentAttackSide);
				this.myStunningMeleeWeapon.stunBatonAttemptAudio.RRPlay(true);
				this.DecrementRoundsRemaining();
			}
		}
		else if (this.actorController.AttackRight.Pressed)
		{
			// Right is only read when left is not pressed, so holding both is always treated as a
			// left attempt.
			if (actor.Bike.IsKnockedOffBike || this.meleeCombatScript.CurrentGrabMoveState != MeleeCombatScript.GrabMoveState.NONE || actor.currentCapabilityState != BuffMagazine.CapabilityType.NONE || IsWeaponEmpty) return;
			
			if (Time.time > this.momentOfMostRecentAttack + this.MinTimeBetweenAttacks || this.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
			{
				this.momentOfMostRecentAttack = Time.time;
				this.currentAttackSide = MeleeCombatScript.AttackSide.RIGHT;
				this.riderAnimScript.StabStunBatonRight();
				this.ShiftPhysicalWeaponToAppropriateHand(this.currentAttackSide);
				this.myStunningMeleeWeapon.stunBatonAttemptAudio.RRPlay(true);
				this.DecrementRoundsRemaining();
			}
		}
	}

	/// <summary>
	/// Uses the side set by the last attack. Before any attack both colliders stay off, though the
	/// effects still play.
	/// </summary>
	public void EnableCurrentAttackCollider()
	{
		if (this.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
		{
			this.myStunningMeleeWeapon.leftSideMeleeCollider.enabled = true;
		}
		else if (this.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT)
		{
			this.myStunningMeleeWeapon.rightSideMeleeCollider.enabled = true;
		}
		this.myStunningMeleeWeapon.nonContactDischarge.Play();
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = true;
	}

	public void DisableCurrentAttackCollider()
	{
		if (this.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
		{
			this.DisableAttackCollider_Left();
		}
		else if (this.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT)
		{
			this.DisableAttackCollider_Right();
		}
		// Unlike the AI controller, this leaves the side as it was, which keeps the side-switch
		// shortcut in CheckForAttackInput working.
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	public void DisableAttackCollider_Left()
	{
		this.myStunningMeleeWeapon.leftSideMeleeCollider.enabled = false;
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	public void DisableAttackCollider_Right()
	{
		this.myStunningMeleeWeapon.rightSideMeleeCollider.enabled = false;
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	public void CollisionWithOurStunBatonAttackCollider(Collider thingWeHit)
	{
		if (BradaNo.Tools.ArrayExtensions.Contains(this.dontHurtSelfScript.selfColliders, thingWeHit))
		{
			return;
		}
		TAGRiderPart riderPart = thingWeHit.GetComponent<TAGRiderPart>();
		// Captured at entry and passed to the deflect reaction below.
		MeleeCombatScript.AttackSide attackSide = this.currentAttackSide;
		if (riderPart != null)
		{
			HPColliderScript hpCollider = thingWeHit.gameObject.GetComponent<HPColliderScript>();
			// While a critical attack is active the deflect check is skipped, so the hit lands
			// even on a deflecting opponent.
			if (this.meleeCombatScript.CurrentMeleeWeaponCritAttackState != MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE && this.generalCombatController.MeleeCollisionOnBodyPartOfDeflectingOpponent(thingWeHit, hpCollider))
			{
				BradaNo.Tools.PDLogger.Log(thingWeHit, "Collision with opponent bodypart ignored because he's deflect!");
				return;
			}
			if (this.generalCombatController.DidWeHitACrouchingOpponent(thingWeHit, hpCollider))
			{
				this.generalCombatController.CancelCurrentCombatAction();
				return;
			}
			// The 35 points are earned for any rider-part hit past the deflect and crouch checks,
			// even when the part has no actor health tracker.
			this.generalCombatController.AddToCriticalAttackPoints(PlayerStunBatonCombatController.CritAttackPointsEarnedForStun);
			ActorHealthTracker actorHealthTracker = hpCollider.HealthTracker as ActorHealthTracker;
			if (actorHealthTracker != null)
			{
				if (actorHealthTracker.CurrentPowershieldHP > 0f)
				{
					actorHealthTracker.SubtractFromPowershieldHP(-100000000000f);
				}
				// Rumbles this player's own controller on a stun.
				this.associatedPlayer.actor.ActorController.SetRumble(0.3f, 1f);
				RRActor associatedActor = actorHealthTracker.AssociatedActor;
				associatedActor.StunnedByStunBaton();
				this.myStunningMeleeWeapon.stunBatonContactAudio.RRPlay(true);
				Transform defaultImpactEffectsTransform = associatedActor.RiderAttributes.mainBodyCollider.GetComponent<HPColliderScript>().defaultImpactEffectsTransform;
				this.myStunningMeleeWeapon.PlayOnContactDischargeSystem(defaultImpactEffectsTransform);
			}
			// Cancelled after every rider-part hit that reaches this point, stunned or not.
			this.generalCombatController.CancelCurrentCombatAction();
		}
		else if (thingWeHit.GetComponent<DeflectCollider>() != null)
		{
			DeflectCollider deflectCollider = thingWeHit.GetComponent<DeflectCollider>();
			bool attackWasDeflected = this.generalCombatController.CheckIfOurAttackHitAValidDeflectCollider(deflectCollider, null);
			if (attackWasDeflected)
			{
				// Only a valid deflect makes our melee script react, on the side captured at
				// entry.
				this.meleeCombatScript.ReactToOurMeleeAttackDeflected(attackSide);
			}
		}
		Vector3 position = this.myStunningMeleeWeapon.PhysicalWeapon.transform.position;
		Quaternion effectRotation = Quaternion.identity;
		CosmeticOnlyColliderScript cosmeticCollider = thingWeHit.GetComponent<CosmeticOnlyColliderScript>();
		if (cosmeticCollider != null)
		{
			cosmeticCollider.DetermineDefaultEffectLocationAndRotation(ref position, ref effectRotation);
		}
	}

	/// <summary>
	/// Only switches the collider and light off. The cooldown timestamp and side stay as they were.
	/// </summary>
	public override void CurrentMoveCancelled()
	{
		this.DisableCurrentAttackCollider();
	}
}
