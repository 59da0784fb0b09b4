/*
 * Base health component for an actor: it holds current health, the alive flag, and which player
 * gets credit for a kill. Subclasses supply the real damage, healing and drop logic through
 * virtual methods that here are empty or just return true. Setup runs in two guarded steps,
 * initialize and then actuate, and each has a teardown that returns true when the step is already
 * undone. On every read and write, health goes to an anti-cheat ObscuredFloat in online mode and
 * to a plain float otherwise. A countdown coroutine limits how long kill credit lasts, and
 * RecordWeaponKill turns the credit into stats for subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Video;

/***************************************************************************************************
********************************************************************************************************************************
SCRIPT INFO:
Every actor has an associated health script.  This is the script that keeps track of an actor's health level, as well as the class
that keeps track of what did the actor in.
********************************************************************************************************************************
********************************************************************************************************************************
EDITOR NOTES:

'displayHPPopupOnHealthChange' - should we popup the little numbers above the actor when they lose health?

********************************************************************************************************************************
 ****************************************************************************************************/

public class HealthTracker : MonoBehaviour
{
	[Tooltip("Do we show the little popup numbers when we lose health?")]
	public bool displayHPPopupOnHealthChange = true;

	private float currentHealth = 0f;
	/// <summary>
	/// The online and offline values are separate fields, so toggling online mode changes which one
	/// CurrentHealth reads; neither is copied into the other.
	/// </summary>
	private ObscuredFloat currentHealth_online = 0f;
	
	[System.NonSerialized]
	public MeleeCombatScript.KillType howWasIKilled = MeleeCombatScript.KillType.None;
	[System.NonSerialized]
	public bool isAlive = false;
	[System.NonSerialized]
	public RRPlayer playerWhoWillGetCreditForKill;

	protected float momentOfLastDamageDealt = -9999;

	public bool IsHealthTrackerRRInitialized { get; private set; }
	/// <summary>
	/// Once initialized, returns true without calling AttemptRRInitializeHealthTracker again; a
	/// false result leaves the flag unset, so a later call tries again.
	/// </summary>
	public bool RRInitializeHealthTracker(RRParticipant participant)
	{
		if (IsHealthTrackerRRInitialized)
		{
			return true;
		}

		IsHealthTrackerRRInitialized = AttemptRRInitializeHealthTracker(participant);
		return IsHealthTrackerRRInitialized;
	}

	protected virtual bool AttemptRRInitializeHealthTracker(RRParticipant participant)
	{
		isAlive = true;
		return true;
	}

	/// <summary>
	/// Clears kill credit and the initialized flag, and returns true both when already torn down
	/// and after tearing down.
	/// </summary>
	public bool RRTeardownHealthTracker()
	{
		if (!IsHealthTrackerRRInitialized)
		{
			return true;
		}

		playerWhoWillGetCreditForKill = null;

		IsHealthTrackerRRInitialized = false;
		return !IsHealthTrackerRRInitialized;
	}

	public virtual bool IsHealthTrackerRRActuated { get; private set; }
	public virtual void RRActuateHealthTracker()
	{
		if (IsHealthTrackerRRActuated)
		{
			return;
		}

		IsHealthTrackerRRActuated = true;
	}

	/// <summary>
	/// Stopping all coroutines cancels pending kill-credit countdowns, so the claim counter is
	/// zeroed to match; the component is disabled, but current kill credit is left in place.
	/// </summary>
	public virtual bool RRDeactuateHealthTracker()
	{
		if (!IsHealthTrackerRRActuated)
		{
			return true;
		}

		StopAllCoroutines();
		_howManyKillClaimsAreOut = 0;

		this.enabled = false;

		IsHealthTrackerRRActuated = false;
		return true;
	}

	public float CurrentHealth
	{
		get
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				return currentHealth_online;
			}
			return currentHealth;
		}
		protected set
		{
			if (OnlineMultiplayerController.onlineModeOn)
			{
				currentHealth_online = value;
			}
			else
			{
				currentHealth = value;
			}
		}
	}

	public RRActor ActorWhoKilledUs { get; protected set; }

	public virtual void SetCurrentHealth(float newHealth)
	{
		CurrentHealth = newHealth;
	}

	/// <summary>
	/// A player attacker gets credit for timeCreditClaimedFor seconds along with the kill type, and
	/// each claim starts its own countdown. A weapon hit from a non-player wipes existing credit,
	/// while other non-player hits leave it. Online, a non-player hit still records the kill type.
	/// </summary>
	public virtual void ClaimCreditForKill(RRActor ourAttackingActor, float timeCreditClaimedFor, MeleeCombatScript.KillType howAmIBeingKilled)
	{
		if (ourAttackingActor.IsPlayer == false)
		{
			if (howAmIBeingKilled == MeleeCombatScript.KillType.Weapon)
			{
				playerWhoWillGetCreditForKill = null;
			}
			if(OnlineMultiplayerController.onlineModeOn)
			{
				howWasIKilled = howAmIBeingKilled; //don't set credit for kill (only used in singleplayer), but do set how the actor was killed.
			}
			return;
		}

		howWasIKilled = howAmIBeingKilled;
		playerWhoWillGetCreditForKill = ourAttackingActor.AssociatedPlayer;
		StartCoroutine(KillClaimCreditCountdown(timeCreditClaimedFor));
	}

	/// <summary>
	/// The base versions do nothing and report success; subclasses apply the actual damage.
	/// </summary>
	public virtual bool NonInterruptingDamageAttempt(float damageWeWantToTakeOff){ return true; }

	public virtual bool DamageDealtAttempt(float damageWeWantToTakeOff, GameObject attacker, Collider colliderThatWasHit,
		WeaponBase weaponDoingDamage = null, bool isCritAttack = false, bool isDamageReduced = false)
	{
		return true;
	}

	public virtual void AddToCurrentHealth(float healthToAdd){}

	/// <summary>Kills us outright, whatever our health and armor: a blow nothing survives.</summary>
	public void gos_I_WasKilledByArmored(GameObject attacker)
	{
		// Passes float.MaxValue as damage with no hit collider, so the outcome depends on the
		// subclass's DamageDealtAttempt.
		DamageDealtAttempt(float.MaxValue, attacker, null);
	}

	/// <summary>
	/// ActorWhoKilledUs has a protected setter and is set only by subclasses; until then this
	/// returns false.
	/// </summary>
	public bool DidPlayerActorHaveCreditForOurDeath()
	{
		return ActorWhoKilledUs != null && ActorWhoKilledUs.IsPlayer;
	}

	 protected virtual IEnumerator DropItems()
	{
		return null;
	}

	 /// <summary>
	 /// Shows the damage, rounded to a whole number, only offline, only with popups enabled, and
	 /// only for player attackers; a crit's size wins over reduced damage. For example, 0.4 rounds
	 /// to 0 and shows nothing, while 12.6 shows "13".
	 /// </summary>
	 protected void AttemptToDisplayHealthLossPopup(RRActor attacker, float healthChange, Vector3 popupPosition,
		 bool isCritAttack = false, bool isDamageReduced = false)
	{
		if(OnlineMultiplayerController.onlineModeOn)
		{return;}

		if (displayHPPopupOnHealthChange)
		{
			float sizeToUse = Manager<RROverseer>.Instance.GeneralData.DefaultPopUpSize;
			if (isCritAttack)
			{
				sizeToUse = Manager<RROverseer>.Instance.GeneralData.CritHitPopUpSize;
			}
			else if (isDamageReduced)
			{
				sizeToUse = Manager<RROverseer>.Instance.GeneralData.ReducedDmgPopUpSize;
			}
			
			int healthLossToDisplay = Mathf.RoundToInt(healthChange);

			if (healthLossToDisplay > 0 && attacker != null && attacker.IsPlayer)
			{
				PopupNumberCanvas.CreateNewPopup(popupPosition, attacker, healthLossToDisplay.ToString(), Color.white, false, sizeToUse);
			}
		}
	}

	/// <summary>
	/// Health of exactly zero counts as dead; this only ever sets isAlive to false, never back to
	/// true.
	/// </summary>
	protected virtual bool CheckForDeath()
	{
		if (CurrentHealth <= 0)
		{
			isAlive = false;
			return true;
		}
		return false;
	}

	protected virtual void SubtractFromCurrentHealth(float healthToSubtract)
	{

	}

	/// <summary>
	/// With two overlapping claims the counter goes 1, 2, then back to 1 when the first expires, so
	/// credit survives. Player and kill type are cleared only at 0, even if a later claim changed
	/// the credited player.
	/// </summary>
	private IEnumerator KillClaimCreditCountdown (float timeCreditClaimedFor)
	{
		_howManyKillClaimsAreOut++;

		yield return new WaitForSeconds(timeCreditClaimedFor);

		_howManyKillClaimsAreOut--;

		if (_howManyKillClaimsAreOut < 1)
		{
			playerWhoWillGetCreditForKill = null;
			howWasIKilled = MeleeCombatScript.KillType.None;
		}
	}
	private int _howManyKillClaimsAreOut = 0;

	/// <summary>
	/// Returns the weapon only for a player weapon kill, and stats change only when the RRStats
	/// manager exists. Any player-credited death adds to the total and game kill counts, unless a
	/// weapon kill finds no current weapon; that case returns early with no stats.
	/// </summary>
	protected WeaponBase RecordWeaponKill()
	{
		WeaponBase weaponKillDoneWith = null;

		if (playerWhoWillGetCreditForKill != null)
		{
			if (howWasIKilled == MeleeCombatScript.KillType.Weapon)
			{
				weaponKillDoneWith = playerWhoWillGetCreditForKill.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected;

				if (weaponKillDoneWith == null)
				{
					PDLogger.LogWarning("Actor died from a player with no myWeaponSelectScript.currentWeaponSelected.  Player is probably off their bike at the moment.");
					return null;
				}

				if (Manager<RRStats>.Instance != null)
				{
					//Set stats getting killed with a weapon.
					if (weaponKillDoneWith is ProjectileWeaponBase)
					{
						// Projectile weapons count as shooting kills; every other weapon is
						// tallied as a melee kill by its weapon type.
						Manager<RRStats>.Instance.ShootingKillCountValue++;
					}
					else
					{
						Manager<RRStats>.Instance.AddMeleeWeaponKill(weaponKillDoneWith.TypeOfWeapon);
					}
				}
			}
			if (Manager<RRStats>.Instance != null)
			{
				Manager<RRStats>.Instance.TotalKillCountValue++;
				Manager<RRStats>.Instance.GameKillCount++;
			}
		}
		return weaponKillDoneWith;
	}
}
