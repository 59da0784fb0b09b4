/*
 * Drives an AI rider's stun baton. Each frame it reads the AI controller's left or right attack
 * input and, when allowed, plays the matching stab animation, moves the baton into that hand and
 * plays the attempt sound. The canAttack flag gates attacks: each attack clears it, and a timed
 * coroutine sets it again. The first coroutine is started from Update once the weapon has started
 * up, and later ones start each time the attack collider is switched off. Enabling and disabling
 * the attack collider follow currentAttackSide, and the trigger handler stuns rider parts it
 * touches after deflect and crouch checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIStunBatonCombatController : AICombatControllerBase
{

	/// <summary>
	/// Side of the attack in progress. It is reset to NONE once the attack collider is switched
	/// off, and that reset is what lets the same side be used again.
	/// </summary>
	private MeleeCombatScript.AttackSide currentAttackSide;

	/// <summary>
	/// Starts true so the first attack needs no wait. Each attack clears it, and only
	/// WaitForAttackTimer sets it again.
	/// </summary>
	private bool canAttack = true;

	[SerializeField]
	private float minimumTimeBetweenAttacks;

	/// <summary>
	/// Keeps Update from starting the first timer coroutine more than once. Later timers come from
	/// DisableCurrentAIAttackCollider.
	/// </summary>
	private bool startedAttackCoroutine;

	private StunningMeleeWeapon myStunningMeleeWeapon;


	public override void StartupAIWeapon()
	{
		base.StartupAIWeapon();

		this.myStunningMeleeWeapon = this.GetComponent<StunningMeleeWeapon>();

		// The non-contact light stays off until EnableCurrentAIAttackCollider turns it on for an
		// attack.
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	private void Update()
	{
		if (this.isWeaponStartedUp)
		{
			this.CheckForAIAttackButtonPressed();
			if (!this.startedAttackCoroutine)
			{
				this.StartCoroutine(this.WaitForAttackTimer());
				this.startedAttackCoroutine = true;
			}
		}
	}

	private void CheckForAIAttackButtonPressed()
	{
		if (!this.canAttack)
		{
			return;
		}
		// Left is checked first. While left is pressed, right is never looked at, even when the
		// left press is refused because the current side is already LEFT.
		if (this.actorController.AttackLeft.Pressed)
		{
			// A side already in use is refused until the side is reset to NONE, so the same side
			// can't be stabbed twice before the collider has been switched off.
			if (this.currentAttackSide != MeleeCombatScript.AttackSide.LEFT)
			{
				this.currentAttackSide = MeleeCombatScript.AttackSide.LEFT;
				this.riderAnimScript.StabStunBatonLeft();
				this.ShiftPhysicalWeaponToAppropriateHand(this.currentAttackSide);
				this.myStunningMeleeWeapon.stunBatonAttemptAudio.RRPlay(true);
				this.canAttack = false;
			}
		}
		else if (this.actorController.AttackRight.Pressed && this.currentAttackSide != MeleeCombatScript.AttackSide.RIGHT)
		{
			this.currentAttackSide = MeleeCombatScript.AttackSide.RIGHT;
			this.riderAnimScript.StabStunBatonRight();
			this.ShiftPhysicalWeaponToAppropriateHand(this.currentAttackSide);
			this.myStunningMeleeWeapon.stunBatonAttemptAudio.RRPlay(true);
			this.canAttack = false;
		}
	}

	private IEnumerator WaitForAttackTimer()
	{
		// The wait counts from when the coroutine starts, not from the attack. With
		// minimumTimeBetweenAttacks at 1.5, canAttack returns 1.5 seconds after the collider was
		// last switched off.
		yield return new WaitForSeconds(this.minimumTimeBetweenAttacks);
		this.canAttack = true;
		yield break;
	}

	protected void ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide newAttackSide)
	{
		Transform weaponTransform = this.WeaponSelector.currentWeaponSelected.PhysicalWeapon.transform;
		// With the optimized flag, the weapon takes the stored attach point's parent and local
		// pose. Otherwise it copies the parent and world pose of the selector's hand transform.
		// Any side other than LEFT, NONE included, maps to the right hand.
		if (this.associatedActor.RiderAttributes.DEBUG_IsOptimized)
		{
			RRRiderAttributes.Location location = (newAttackSide != MeleeCombatScript.AttackSide.LEFT) ? this.WeaponSelector.riderAttributes.WeaponAttachR : this.WeaponSelector.riderAttributes.WeaponAttachL;

			weaponTransform.parent = location.locationParent;
			weaponTransform.localPosition = location.position;
			weaponTransform.localRotation = location.rotation;
		}
		else
		{
			Transform handWeaponTransform = (newAttackSide != MeleeCombatScript.AttackSide.LEFT) ? this.WeaponSelector.rightHandWeaponTransform : this.WeaponSelector.leftHandWeaponTransform;
			weaponTransform.parent = handWeaponTransform.parent;
			weaponTransform.rotation = handWeaponTransform.rotation;
			weaponTransform.position = handWeaponTransform.position;
		}
	}

	/// <summary>
	/// Only the collider for currentAttackSide is switched on. With NONE neither is, yet the
	/// discharge effect and light still play.
	/// </summary>
	public void EnableCurrentAIAttackCollider()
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

	public void DisableCurrentAIAttackCollider()
	{
		if (this.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
		{
			this.DisableAIAttackCollider_Left();
		}
		else if (this.currentAttackSide == MeleeCombatScript.AttackSide.RIGHT)
		{
			this.DisableAIAttackCollider_Right();
		}
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
		this.currentAttackSide = MeleeCombatScript.AttackSide.NONE;
		// Starts a fresh timer every time an attack ends. If canAttack is already true, this only
		// sets it true again later.
		this.StartCoroutine(this.WaitForAttackTimer());
	}

	public void DisableAIAttackCollider_Left()
	{
		this.myStunningMeleeWeapon.leftSideMeleeCollider.enabled = false;
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	public void DisableAIAttackCollider_Right()
	{
		this.myStunningMeleeWeapon.rightSideMeleeCollider.enabled = false;
		this.myStunningMeleeWeapon.nonContactDischargeLight.enabled = false;
	}

	public void CollisionWithOurStunBatonAttackCollider(Collider thingWeHit)
	{
		// Hits on our own rider's colliders are ignored entirely, including the effect placement
		// below.
		if (BradaNo.Tools.ArrayExtensions.Contains(this.dontHurtSelfScript.selfColliders, thingWeHit))
		{
			return;
		}
		TAGRiderPart riderPart = thingWeHit.GetComponent<TAGRiderPart>();
		if (riderPart != null)
		{
			HPColliderScript hpcolliderScript = thingWeHit.gameObject.GetComponent<HPColliderScript>();
			// A deflecting opponent's body part takes the hit with no stun and no cancel.
			if (this.generalCombatController.MeleeCollisionOnBodyPartOfDeflectingOpponent(thingWeHit, hpcolliderScript))
			{
				BradaNo.Tools.PDLogger.Log(this, "Collision with bodypart ignored because of deflect!");
				return;
			}
			if (this.generalCombatController.DidWeHitACrouchingOpponent(thingWeHit, hpcolliderScript))
			{
				this.generalCombatController.CancelCurrentCombatAction();
				return;
			}
			ActorHealthTracker actorHealthTracker = hpcolliderScript.HealthTracker as ActorHealthTracker;
			if (actorHealthTracker != null)
			{
				RRActor associatedActor = actorHealthTracker.AssociatedActor;
				associatedActor.StunnedByStunBaton();
				// The contact effect goes to the victim's main body collider impact transform, not
				// to the part that was hit.
				this.myStunningMeleeWeapon.PlayOnContactDischargeSystem(associatedActor.RiderAttributes.mainBodyCollider.GetComponent<HPColliderScript>().defaultImpactEffectsTransform);
				this.myStunningMeleeWeapon.stunBatonContactAudio.RRPlay(true);
			}
			// The action is cancelled after any rider-part hit that passes the checks above,
			// whether or not a health tracker was found.
			this.generalCombatController.CancelCurrentCombatAction();
		}
		else if (thingWeHit.GetComponent<DeflectCollider>() != null)
		{
			// For the AI the deflect result is only logged. The player controller also plays a
			// deflect reaction.
			bool attackWasDeflected = this.generalCombatController.CheckIfOurAttackHitAValidDeflectCollider(thingWeHit.GetComponent<DeflectCollider>(), null);
			if (attackWasDeflected)
			{
				BradaNo.Tools.PDLogger.Log(this, "Stun attack deflected");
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
	/// Goes through the same path as the end of an attack, so the side is reset and a new timer
	/// starts.
	/// </summary>
	public void CurrentMoveCancelled()
	{
		this.DisableCurrentAIAttackCollider();
	}
}
