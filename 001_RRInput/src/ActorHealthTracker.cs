/*
 * Tracks a rider's health and optional power shield, turns incoming hits into stun, hit
 * animations, HP loss, bike knock-off and death handling, and then tears the dead actor down over
 * several frames. AttemptRRInitializeHealthTracker, or OnlineMultiplayerInitialize when online,
 * must run first, because most methods read AssociatedActor. DamageDealtAttempt and
 * RemoveBikeCrashedHP are the entry points for hits and crashes. They lower HP through
 * SubtractFromCurrentHealth or SubtractFromPowershieldHP, which expect negative amounts, and on
 * death they record methodOfDeath before DoDeadActorStuff runs. That method rewards the credited
 * killer and, for non-player actors, starts coroutines that wait until the body is off camera
 * before disabling scripts, renderers and physics and finally deactivating the actor.
 */
using BradaNo.Tools;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;


/// <summary>
/// Uses isAlive, CurrentHealth, momentOfLastDamageDealt, playerWhoWillGetCreditForKill and
/// howWasIKilled, which it inherits; this subclass decides how each changes for riders.
/// </summary>
public class ActorHealthTracker : HealthTracker
{
    /// <summary>
    /// Seconds after an accepted hit during which DamageDealtAttempt refuses further hits. With
    /// zero there is no window, because a hit at the same time as the last one is not less than the
    /// sum.
    /// </summary>
    [Tooltip("How long the actor will be invincible for, after he takes damage")]
    [SerializeField]
    float InvincibleAfterHitDuration;
    /// <summary>
    /// Set during initialization by casting the participant, so a participant that is not an
    /// RRActor throws InvalidCastException.
    /// </summary>
    public RRActor AssociatedActor { get; private set; }
    /// <summary>
    /// World-space offset added to the vehicle position where health-loss popups appear.
    /// </summary>
    private Vector3 healthPopupOffset;

    public static event Action<RRActor> IncomingAttackLanded_Event;

    /// <summary>
    /// The second argument is the attacking actor and is null for environmental kills; the event is
    /// not raised for Thanos kills.
    /// </summary>
    public static event Action<RRActor, RRActor> ActorDied_Event; // this fires when an actor dies. The first arguement is the actor dying.

    /// <summary>
    /// Holds the enum's first member (melee, no decapitation) until a death path assigns it. A kill
    /// that matches no branch keeps whatever value was already there, and
    /// InformAttackerOfThisActorOfHisKill reads it to pick the HUD bonus message.
    /// </summary>
    MethodOfActorDeath methodOfDeath;
    /// <summary>
    /// Seconds ShutDownActorScriptsAndRigidbodiesAndDeactivateActor waits between in-view checks,
    /// and the delay before ShutDownRiderRagdoll starts checking.
    /// </summary>
    const float TimeToWaitAfterDeathToAttemptShutdown = 2.5f;
    /// <summary>
    /// Seconds InformAttackerOfThisActorOfHisKill waits before showing the killer's bonus message.
    /// </summary>
    const float DelayBeforeKillHudPopups = 0.35f;

    /// <summary>
    /// Remaining shield HP. While it is above zero, crashes and any hit not dealt by a ThanosWeapon
    /// drain it instead of CurrentHealth.
    /// </summary>
    public float CurrentPowershieldHP { get; protected set; }

    /// <summary>
    /// True only for crash and death-zone deaths; any other method, including the default value,
    /// reads as false.
    /// </summary>
    public bool WereWeKilledByEnvironment
    {
        get { return methodOfDeath == MethodOfActorDeath.KILLED_BY_CRASH_INTO_SOMETHING || methodOfDeath == MethodOfActorDeath.KILLED_BY_DEATHZONE; }
    }

    /// <summary>
    /// Starting shield HP, passed as the bar's maximum whenever the attacker's HUD health and
    /// shield bar is updated.
    /// </summary>
    float initPowershieldHP;
    /// <summary>
    /// Fraction of starting health given as shield HP: 100 health yields 40 shield.
    /// </summary>
    const float PowerShieldHPMultiplier = 0.4f;

    // damage stun values
    protected const float StunTimeOnTakeDamage_Player = 0.06f;
    /// <summary>
    /// Seconds of attack and deflect stun applied by DamageDealtAttempt. Which value is used
    /// depends on whether the victim is a player and, for AI, on the weapon it has selected.
    /// </summary>
    protected const float StunTimeOnTakeDamage_AIAndNotUsingGun = 0.25f;
    protected const float StunTimeOnTakeDamage_AIAndUsingGun = 1.5f;

    /// <summary>
    /// Returned by GetRelativeLocationOfAttacker. Online, its int value (0 to 3 in declaration
    /// order) is sent to the server as the damage location, so reordering the members changes that
    /// index.
    /// </summary>
    public enum RelativeAttackerPosition
    {
        ATTACKER_BEHIND,
        ATTACKER_INFRONT,
        ATTACKER_TO_THE_LEFT,
        ATTACKER_TO_THE_RIGHT
    }

    /// <summary>
    /// Assigned on the death paths and read by the fall-off switch, the drop transfer and the HUD
    /// messages. UNDEFINED is never assigned in this class and ends in the logged-error branch of
    /// the HUD switch.
    /// </summary>
    public enum MethodOfActorDeath
    {
        KILLED_BY_ACTOR_MELEE_WEAPON_NO_DECAP,
        KILLED_BY_ACTOR_GUN,
        KILLED_BY_ACTOR_GRAPPLING_HOOK,
        KILLED_BY_ACTOR_DECAPITATION,
        KILLED_BY_DEATHZONE,
        KILLED_BY_CRASH_INTO_SOMETHING,
        KILLED_BY_ACTOR_HEADSLAM,
        KILLED_BY_EXPLOSION,
        KILLED_BY_NITRO_DAMAGE,
        KILLED_BY_THANOS_SNAP,
        KILLED_BY_CAPTAIN_AMERICA_SHIELD,
        UNDEFINED
    }

    /// <summary>
    /// Only sets the popup offset. Everything that depends on the actor is set in
    /// AttemptRRInitializeHealthTracker or OnlineMultiplayerInitialize.
    /// </summary>
    public ActorHealthTracker()
    {
        healthPopupOffset = new Vector3(0, 1.1f, 0);
    }

    /// <summary>
    /// Binds the tracker to its actor, raises max health for offline AI allies, fills CurrentHealth
    /// and sets up the power shield. It returns true whatever the base call returns.
    /// </summary>
    protected override bool AttemptRRInitializeHealthTracker(RRParticipant participant)
    {
        base.AttemptRRInitializeHealthTracker(participant);
        AssociatedActor = (RRActor)participant;

        // Starts at 1 and adds each player's alliesHaveIncreasedHealth. Two players with 0.2 and
        // 0.1 give 1.3, so 100 max health becomes 130.
        float healthMod = 1;

        if (AssociatedActor.allegiance == RRParticipant.Allegiance.Ally || AssociatedActor.allegiance == RRParticipant.Allegiance.PlayerTeamSecondary)
        {
            if (!AssociatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn)
            {
                var allyPlayers = RRGameMode.Current.Players;
                for (int i = 0; i < allyPlayers.Count; i++)
                {
                    var allies = allyPlayers[i].actor.actorStats.alliesHaveIncreasedHealth;
                    healthMod += allies;
                }
                // The raised value is written back into currentMaxHealth, which the clamps in
                // AddToCurrentHealth and SubtractFromCurrentHealth use as the cap.
                AssociatedActor.actorStats.currentMaxHealth = AssociatedActor.actorStats.currentMaxHealth * healthMod;
            }
        }

        // Actors start at full health after any ally boost.
        CurrentHealth = AssociatedActor.actorStats.currentMaxHealth;


        if (AssociatedActor.actorStats.hasPowerShield)
        {
            // The shield scales with the health just set: 150 health gives 60 shield.
            initPowershieldHP = CurrentHealth * PowerShieldHPMultiplier;
            CurrentPowershieldHP = initPowershieldHP;

            if (AssociatedActor.IsPlayer)
            {
                // The HANS profile replaces the scaled shield with a flat 15, the same value
                // resetPowershieldHP restores.
                if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
                {
                    initPowershieldHP = 15;
                    CurrentPowershieldHP = 15;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Online counterpart of the offline initialization. Health is onlineStartingHealth times the
    /// class health bonus (100 × 1.2 = 120), isAlive is set directly, and the shield fields are
    /// left untouched.
    /// </summary>
    public void OnlineMultiplayerInitialize(RRActor actor)
    {
        AssociatedActor = actor;
        CurrentHealth = (float)AssociatedActor.actorStats.onlineStartingHealth * (float)AssociatedActor.RiderAttributes.onlineClassBonuses.health;
        isAlive = true;
    }

    /// <summary>
    /// After the base records the claim, a player attacker also makes this rider's head track the
    /// attacker's UnchangingElements transform.
    /// </summary>
    public override void ClaimCreditForKill(RRActor ourAttackingActor, float timeCreditClaimedFor, MeleeCombatScript.KillType howAmIBeingKilled)
    {
        base.ClaimCreditForKill(ourAttackingActor, timeCreditClaimedFor, howAmIBeingKilled);

        if (ourAttackingActor.IsPlayer)
        {
            AssociatedActor.RiderAnim.SetNewHeadRotationTarget(ourAttackingActor.UnchangingElements.transform);
        }
    }

    /// <summary>
    /// Applies crash damage. The shield absorbs it if any remains; otherwise HP is lost according
    /// to mode and profile, and a death check follows. A non-player that no player has claimed
    /// credit for takes no crash damage, and its fall-off tracker is not reset.
    /// </summary>
    public void RemoveBikeCrashedHP()
    {
        if (!AssociatedActor.IsPlayer)
        {
            if (playerWhoWillGetCreditForKill == null)
            {
                return;
            }
        }

        // A crash clears the damage accumulated toward being knocked off the bike.
        AssociatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0f;

        if (CurrentPowershieldHP > 0)
        {
            // Crashes absorbed by the shield skip the death check below, so a crash can kill only
            // once the shield is gone.
            SubtractFromPowershieldHP(-AssociatedActor.actorStats.ActualHPLossOnCrash);
        }
        else
        {
            if (OnlineMultiplayerController.onlineModeOn)
            {
                // Online, humans lose a flat 15 HP per crash. Online AI get -9999, which the clamp
                // in SubtractFromCurrentHealth turns into zero health.
                int crashHpAmount = -15;
                if (AssociatedActor.IsOnlineAI)
                {
                    crashHpAmount = -9999;
                    SubtractFromCurrentHealth(crashHpAmount);
                }
                else
                {
                    SubtractFromCurrentHealth(crashHpAmount);
                }
            }
            else if (AssociatedActor.IsPlayer && AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP)
            {
                // This profile loses 2.5 times the normal crash loss: 10 becomes 25.
                SubtractFromCurrentHealth(-AssociatedActor.actorStats.ActualHPLossOnCrash * 2.5f);
            }
            else if (AssociatedActor.IsPlayer && AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT)
            {
                SubtractFromCurrentHealth(-AssociatedActor.actorStats.ActualHPLossOnCrash * 2);
                float shovelKnightCombo = AssociatedActor.actorStats.shovelKnightAdditionalComboDamage;

                // Halves the stored combo bonus and clamps it to 0..100: 60 becomes 30, and 1
                // becomes 0.5.
                AssociatedActor.actorStats.shovelKnightAdditionalComboDamage = Mathf.Clamp(shovelKnightCombo - shovelKnightCombo / 2, 0f, 100f);
            }
            else
            {
                SubtractFromCurrentHealth(-AssociatedActor.actorStats.ActualHPLossOnCrash);
            }

            // The debug invincibility flag skips only the death check; HP has already been
            // lowered.
            if (!RRDebug.InvincibleEnemies)
            {
                if (CheckForDeath())
                {
                    // Recorded before DoDeadActorStuff so the HUD coroutine it starts shows the
                    // crash bonus message.
                    methodOfDeath = MethodOfActorDeath.KILLED_BY_CRASH_INTO_SOMETHING;
                    DoDeadActorStuff();
                }
            }
        }
    }

    /// <summary>
    /// Kills through a path that never interrupts the rider. Nothing happens unless
    /// RRDebug.InvincibleEnemies is off and isAlive is already false; then it records a nitro
    /// death, starts the fall-off and runs death handling. HP is not changed here, and the method
    /// always returns true.
    /// </summary>
    public virtual bool NonInterruptingDamageAttempt(float damageWeWantToTakeOff)
    {
        if (!RRDebug.InvincibleEnemies)
        {
            if (!isAlive)
            {
                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    AssociatedActor.RiderAttributes.mainHeadCollider.enabled = false;
                }
                methodOfDeath = MethodOfActorDeath.KILLED_BY_NITRO_DAMAGE;
                DoKilledFromANonActorRoutines();
                DoDeadActorStuff();
            }
        }

        return true;
    }

    /// <summary>
    /// Main entry point for hits. Returns false only when a hit is refused (online invincibility or
    /// the post-hit window); every accepted hit returns true, even one on a dead actor. The steps
    /// run in order: window check, stun and animation, damage scaling, shield or HP loss, helmet
    /// and knock-off handling, boss report and popup, then death classification.
    /// </summary>
    public override bool DamageDealtAttempt(float damageWeWantToTakeOff, GameObject attacker, Collider ourColliderThatWasAttacked, WeaponBase weaponDoingDamage = null, bool isCritAttack = false, bool isDamageReduced = false)
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            if (AssociatedActor.myMultiplayerActorControllerScript.isInvincible)
            {
                return false;
            }
        }
        float currentTime = Time.time;

        // Example: with a 0.5 s window and a hit accepted at 10.0 s, a hit at 10.3 s is refused
        // and does not move the timestamp, while one at 10.6 s is accepted.
        if (currentTime < momentOfLastDamageDealt + InvincibleAfterHitDuration)
        {
            return false;
        }

        // The timestamp moves before the alive check, so hits on a dead actor still restart the
        // window.
        momentOfLastDamageDealt = currentTime;

        // A dead actor absorbs further hits without stun, damage or a second death.
        if (!isAlive)
        {
            return true;
        }

        // A rider in the middle of an uninterruptable swing keeps attacking: no cancel, stun, hit
        // animation or grab release.
        if (!AssociatedActor.UnchangingElements.myMeleeCombatScript.ExecutingUninterruptableSwing())
        {
            AssociatedActor.UnchangingElements.myGeneralCombatScript.CancelCurrentCombatAction();

            float stunTime;

            if (!AssociatedActor.IsPlayer)
            {
                if (AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected is ProjectileWeaponBase)
                {
                    stunTime = StunTimeOnTakeDamage_AIAndUsingGun;
                }
                else
                {
                    stunTime = StunTimeOnTakeDamage_AIAndNotUsingGun;
                }
            }
            else
            {
                stunTime = StunTimeOnTakeDamage_Player;
            }

            AssociatedActor.StunRiderAttackAndDeflectAbility(stunTime);

            PlayAttackedAnimation(attacker, ourColliderThatWasAttacked);

            // A hit frees a grabbed rider from the rider holding it.
            if (AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER)
            {
                AssociatedActor.TellActorToReleaseUsFromGrab();
            }
        }

        RRActor attackingActor = null;

        if (attacker != null)
        {
            // The attacker may be a non-actor object such as a death zone; attackingActor then
            // stays null and death goes through the non-actor path.
            attackingActor = attacker.GetComponent<RRActor>();
        }

        if (attackingActor != null)
        {
            if (attackingActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE)
            {
                Debug.Log("damage before pc master mult: " + damageWeWantToTakeOff + " and mult is: " + attackingActor.AssociatedPlayer.stats.currentPCMasterRaceDamageMultiplier);
                // Scales by one plus the attacker's current multiplier: 20 damage with 0.5 becomes
                // 30.
                damageWeWantToTakeOff *= 1f + attackingActor.AssociatedPlayer.stats.currentPCMasterRaceDamageMultiplier;
                Debug.Log("damage after pc master mult: " + damageWeWantToTakeOff);
            }
        }

        if (attackingActor != null && attackingActor.IsPlayer && AssociatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn)
        {
            // Offline player-versus-player hits deal a quarter, so 40 becomes 10. This runs after
            // the multiplier above, so both apply.
            damageWeWantToTakeOff *= 0.25f;
        }

        if (attackingActor != null && AssociatedActor.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript != null)
        {
            if (attackingActor.IsPlayer)
            {
                AssociatedActor.UnchangingElements.myMeleeCombatScript.meleeRangeDetectionScript.EnemyWasAttackedByPlayer();
            }
        }

        // Only a ThanosWeapon bypasses an active shield. Otherwise the shield takes the whole hit,
        // and the clamp in SubtractFromPowershieldHP discards any overflow: with 10 shield, a 25
        // hit leaves 0 shield and health unchanged.
        if (CurrentPowershieldHP > 0 && !(weaponDoingDamage as ThanosWeapon))
        {
            SubtractFromPowershieldHP(-damageWeWantToTakeOff);
        }
        else
        {
            #region Handle Helmet Wounded Material Stuff

            AttemptToShowWoundedMaterial(ourColliderThatWasAttacked, weaponDoingDamage);

            #endregion

            #region Subtract Damage from Current HP, Tell Attacker About Damage, etc

            // in multi, subtract from HP
            if (OnlineMultiplayerController.onlineModeOn && weaponDoingDamage != null)
            {
                // A null weapon falls through to the offline branch, even online.
                Multiplayer_DamageDealAttempt(damageWeWantToTakeOff, attacker, attackingActor, weaponDoingDamage);
            }
            // not multi, subtract from HP
            else
            {
                float hpToSubtract = -damageWeWantToTakeOff;
                // Negative, per the SubtractFromCurrentHealth convention; isAlive is cleared here
                // directly rather than through CheckForDeath.
                SubtractFromCurrentHealth(hpToSubtract);

                if (CurrentHealth <= 0)
                {
                    isAlive = false;
                }

                // The full unclamped damage adds to the knock-off tracker checked later in this
                // method.
                AssociatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff += damageWeWantToTakeOff;

                if (attackingActor != null)
                {
                    if (attackingActor.IsPlayer)
                    {
                        if (!AssociatedActor.IsPlayer)
                        {
                            if (AssociatedActor.allegiance == RRParticipant.Allegiance.Ally || AssociatedActor.allegiance == RRParticipant.Allegiance.PlayerTeamSecondary)
                            {
                                // Reported only when a player hits a non-player ally.
                                RRGameMode.Current.CurrentMission.PlayerAttackingAlly();
                            }
                        }
                    }
                }
            }
            #endregion

            #region Helmet Damage Handling

            // Helmet armor is tracked only offline, and only on non-player riders.
            if (OnlineMultiplayerController.onlineModeOn)
            {
            }
            else
            {
                if (!AssociatedActor.IsPlayer)
                {
                    if (ourColliderThatWasAttacked)
                    {
                        Helmet helmet = ourColliderThatWasAttacked.GetComponent<Helmet>();
                        if (helmet != null)
                        {
                            // The helmet's armor loses the same damage as HP, and the helmet
                            // breaks only if the rider survives, so a killing blow leaves it
                            // intact.
                            helmet.currentArmorHp -= damageWeWantToTakeOff;

                            if (helmet.currentArmorHp <= 0 && isAlive)
                            {
                                helmet.ArmorDestroyed();
                            }
                        }
                    }
                }
            }

            #endregion

            #region Take Actor off Bike

            ActorStats stats = AssociatedActor.actorStats;

            if (stats.ActorCanGetKnockedOffBikeFromDamage)
            {
                // Example: with 100 start-of-run health and a percentage of 0.3, the rider is
                // knocked off once accumulated damage exceeds 30.
                if (stats.actorDamageTakenTrackerForPurposeOfFallingOff > stats.startOfRunMaxHealth * stats.ActorPercentageDamageToFallOffBike)
                {
                    if (AssociatedActor.ItemDropPrefab != null)
                    {
                        if (attackingActor != null && attackingActor.IsPlayer)
                        {
                            var itemDropScript = Instantiate(AssociatedActor.ItemDropPrefab);
                            // A player who knocks an actor off gets its drops at once, tagged as a
                            // non-decapitating melee kill whatever weapon was used.
                            StartCoroutine(itemDropScript.TransferDropsToRecipient(attackingActor.gameObject, MethodOfActorDeath.KILLED_BY_ACTOR_MELEE_WEAPON_NO_DECAP));
                        }
                    }

                    // Reset before the fall, so the next knock-off needs fresh damage.
                    stats.actorDamageTakenTrackerForPurposeOfFallingOff = 0f;
                    AssociatedActor.Bike.FallOffBikeFromReceivingTooMuchDamage();

                    if (OnlineMultiplayerController.onlineModeOn)
                    {
                        AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerIFellOffBike();
                    }
                }
            }
            #endregion
        }

        #region If Boss, Set Boss Attacked by Player If Killing Blow

        // Offline only: a player's hit on a boss that survives the hit is reported to the mission.
        if (!OnlineMultiplayerController.onlineModeOn)
        {
            if (attackingActor != null)
            {
                if (attackingActor.IsPlayer)
                {
                    if (AssociatedActor.actorAISettings != null)
                    {
                        if (AssociatedActor.actorAISettings.isBoss && isAlive)
                        {
                            RRGameMode.Current.CurrentMission.PlayerAttackingBoss();
                        }
                    }
                }
            }
        }

        #endregion

        #region Show HP Loss Amount to Player

        // Thanos kills skip the damage popup, just as they skip ActorDied_Event below.
        if (this.howWasIKilled != MeleeCombatScript.KillType.Thanos)
        {
            // Shown above the vehicle even when the shield absorbed the hit.
            AttemptToDisplayHealthLossPopup(attackingActor, damageWeWantToTakeOff, AssociatedActor.VehicleTransform.position + healthPopupOffset, isCritAttack, isDamageReduced);
        }
        #endregion

        #region Handle Death

        if (!RRDebug.InvincibleEnemies)
        {
            if (!isAlive)
            {
                if (ActorDied_Event != null && this.howWasIKilled != MeleeCombatScript.KillType.Thanos)
                {
                    ActorDied_Event(this.AssociatedActor, attackingActor);
                }

                // we're not doing this in a ragdoll because we need the main head to be untouchable after we blow it off

                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    AssociatedActor.RiderAttributes.mainHeadCollider.enabled = false;
                }

                // The order of checks matters: Thanos first, then hands (headslam), a player's
                // sharp weapon on a collider without a Helmet (decapitation), a thrown melee
                // weapon, a swung melee weapon. Any projectile weapon then overwrites the earlier
                // choice with grappling hook, explosion or gun, depending on its controller
                // component.
                if (weaponDoingDamage is ThanosWeapon)
                {
                    methodOfDeath = MethodOfActorDeath.KILLED_BY_THANOS_SNAP;
                    DoKilledByRRActorRoutines(attackingActor, methodOfDeath);
                }
                // killed by actor
                else if (attackingActor != null)
                {
                    if (attackingActor.UnchangingElements.myWeaponSelectScript.useHandsAsWeapon)
                    {
                        methodOfDeath = MethodOfActorDeath.KILLED_BY_ACTOR_HEADSLAM;
                    }
                    else if (attackingActor.IsPlayer && weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Sharp && ourColliderThatWasAttacked.GetComponent<Helmet>() == null)
                    {
                        methodOfDeath = MethodOfActorDeath.KILLED_BY_ACTOR_DECAPITATION;
                    }
                    else if (weaponDoingDamage is ThrowableMeleeWeapon)
                    {
                        methodOfDeath = MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD;
                    }
                    else if (weaponDoingDamage is SwingableMeleeWeapon)
                    {
                        methodOfDeath = MethodOfActorDeath.KILLED_BY_ACTOR_MELEE_WEAPON_NO_DECAP;
                    }

                    if (weaponDoingDamage is ProjectileWeaponBase)
                    {
                        if (weaponDoingDamage.GetComponent<PlayerGrapplingHookCombatController>() != null)
                        {
                            methodOfDeath = MethodOfActorDeath.KILLED_BY_ACTOR_GRAPPLING_HOOK;
                        }
                        else if (weaponDoingDamage.GetComponent<PlayerGrenadeLauncherCombatController>() != null)
                        {
                            methodOfDeath = MethodOfActorDeath.KILLED_BY_EXPLOSION;
                        }
                        else
                        {
                            methodOfDeath = MethodOfActorDeath.KILLED_BY_ACTOR_GUN;
                        }
                    }

                    // If no branch matched, methodOfDeath keeps its earlier value.
                    DoKilledByRRActorRoutines(attackingActor, methodOfDeath);
                }
                else
                {
                    // Non-actor kills: a DeathZone component sets the death-zone method; anything
                    // else leaves methodOfDeath unchanged, and only the beat-down fall plays.
                    if (attacker != null && attacker.GetComponent<DeathZone>() != null)
                    {
                        methodOfDeath = MethodOfActorDeath.KILLED_BY_DEATHZONE;
                    }

                    DoKilledFromANonActorRoutines();
                }

                // Runs after methodOfDeath is final, because the reward coroutines it starts read
                // that field.
                DoDeadActorStuff();
            }
        }

        #endregion

        return true;
    }

    /// <summary>
    /// Routes online damage by ownership. When this is the local player's actor and the weapon is
    /// melee or explosive, HP drops locally and the method returns. When the local player hits
    /// another human with a non-explosive projectile, a server command carries the damage. Online
    /// AI are damaged locally. Any other combination changes nothing here.
    /// </summary>
    void Multiplayer_DamageDealAttempt(float damageWeWantToTakeOff, GameObject attacker, RRActor attackingActor, WeaponBase weaponDoingDamage = null)
    {
        if (AssociatedActor.RiderAttributes.onlineClassBonuses.comebackArmor)
        {
            float mod;
            // syncRacePosition is zero-based, so pos is 1 for the leader.
            int pos = AssociatedActor.myMultiplayerActorControllerScript.syncRacePosition + 1;
            if (pos < 4)
            {
                // Front runners take more damage and trailing riders less: pos 1 gives 1.15, pos 3
                // gives 1.0, pos 4 about 0.936 and pos 8 about 0.812.
                mod = -(0.075f * pos) + 1.225f;
            }
            else
            {
                mod = -(0.031f * pos) + 1.06f;
            }

            damageWeWantToTakeOff *= mod;
        }

        // if I'm hit, subtract HP from me
        if (AssociatedActor == OnlineMultiplayerController.Instance.localActorOnThisComputer)
        {
            if (weaponDoingDamage is MeleeWeaponBase || weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Explosive)
            {
                if (weaponDoingDamage is MeleeWeaponBase)
                {
                    // Only melee is scaled by the attacker's class bonus; explosive damage is
                    // applied as received.
                    damageWeWantToTakeOff *= attackingActor.RiderAttributes.onlineClassBonuses.meleeDamage;
                }
                SubtractFromCurrentHealth(-damageWeWantToTakeOff);

                ActorStats stats = AssociatedActor.actorStats;

                // Once this hit would push the tracker past the knock-off threshold, the tracker
                // stops growing; nothing here knocks the rider off.
                if (stats.actorDamageTakenTrackerForPurposeOfFallingOff + damageWeWantToTakeOff > stats.startOfRunMaxHealth * stats.ActorPercentageDamageToFallOffBike)
                {

                }
                else
                {
                    stats.actorDamageTakenTrackerForPurposeOfFallingOff += damageWeWantToTakeOff;
                }

                return;
            }
        }

        // if I hit someone else, tell the server to subtract HP from them
        if (attackingActor != null && attackingActor == OnlineMultiplayerController.Instance.localActorOnThisComputer && (weaponDoingDamage is ProjectileWeaponBase) && weaponDoingDamage.weaponDamageType != WeaponBase.WeaponDamageType.Explosive && !AssociatedActor.IsOnlineAI)
        {
            // The direction is computed from the attacker object's position and sent as the enum
            // index.
            var damageLocation = GetRelativeLocationOfAttacker(attacker.transform.position);
            var damageLocationIndex = (int)damageLocation;
            NetworkInstanceId idOfActorTakingDamage = AssociatedActor.gameObject.GetComponent<NetworkIdentity>().netId;
            NetworkInstanceId actorIdOfPlayerWhoDoneIt = attacker.GetComponent<NetworkIdentity>().netId;
            // The gun class bonus applies only to this amount, which is sent to the server.
            damageWeWantToTakeOff *= attackingActor.RiderAttributes.onlineClassBonuses.gunDamage;
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerToSubtractHPFromPlayer(actorIdOfPlayerWhoDoneIt, idOfActorTakingDamage, -damageWeWantToTakeOff, damageLocationIndex);
        }
        else if (AssociatedActor.IsOnlineAI)
        {
            // Bullets hit online AI 3.5 times harder: 10 damage removes 35 HP and adds 35 to the
            // knock-off tracker.
            if (weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
            {
                SubtractFromCurrentHealth(-damageWeWantToTakeOff * 3.5f);
            }
            else
            {
                SubtractFromCurrentHealth(-damageWeWantToTakeOff);
            }

            ActorStats stats = AssociatedActor.actorStats;
            if (stats.actorDamageTakenTrackerForPurposeOfFallingOff + damageWeWantToTakeOff > stats.startOfRunMaxHealth * stats.ActorPercentageDamageToFallOffBike)
            {

            }
            else if (weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Bullets)
            {
                stats.actorDamageTakenTrackerForPurposeOfFallingOff += damageWeWantToTakeOff * 3.5f;
            }
            else
            {
                stats.actorDamageTakenTrackerForPurposeOfFallingOff += damageWeWantToTakeOff;
            }

            // Online AI deaths are detected here and credited through the local player's stats
            // command.
            if (CurrentHealth <= 0)
            {
                isAlive = false;
                OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddCopKill();
            }
        }
    }
    /// <summary>
    /// Restores the HANS shield to a flat 15. If the shield was broken, its materials, head shield,
    /// substance tags, destroy effect and sounds are rebuilt first. All other actors are left
    /// untouched.
    /// </summary>
    public void resetPowershieldHP()
    {
        if (AssociatedActor.IsPlayer)
        {
            if (AssociatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.HANS)
            {
                if (CurrentPowershieldHP <= 0)
                {
                    AssociatedActor.actorStats.hasPowerShield = true;
                    AssociatedActor.RiderAttributes.AddPowerShieldMaterialToRiderBody();
                    AssociatedActor.RiderAttributes.AddPowerShieldToHelmetlessHead();
                    AssociatedActor.RiderAttributes.ReplaceSubstanceTagsWithPowershieldSubstanceTag();

                    // A fresh destroy effect is parented at zero offset to the shield attach
                    // point, ready for the next break in SubtractFromPowershieldHP.
                    AssociatedActor.PowershieldDestroyEffect = UnityEngine.Object.Instantiate(Manager<RROverseer>.Instance.GeneralData.PowerShieldDestroyEffect);
                    AssociatedActor.PowershieldDestroyEffect.transform.SetParent(AssociatedActor.RiderAttributes.ShieldAttachPoint);
                    AssociatedActor.PowershieldDestroyEffect.transform.localPosition = Vector3.zero;
                    AssociatedActor.PowershieldDestroyEffect.transform.localRotation = Quaternion.identity;

                    AssociatedActor.SetupPowershieldSounds();
                }
                CurrentPowershieldHP = 15;
            }
        }
    }
    /// <summary>
    /// Adds its argument, so callers pass a negative amount, and floors the result at zero.
    /// Example: 12 shield and -20 gives 0, which stops the looping sound, plays the break effect
    /// and sound, and restores the original tags and materials.
    /// </summary>
    public void SubtractFromPowershieldHP(float hpToSubtract)
    {
        CurrentPowershieldHP = Mathf.Max(0, CurrentPowershieldHP + hpToSubtract);

        if (CurrentPowershieldHP <= 0)
        {
            AssociatedActor.PowershieldLoopingSound.loop = false;
            AssociatedActor.PowershieldLoopingSound.Stop();

            AssociatedActor.PowershieldDestroyEffect.Play();
            AssociatedActor.PowershieldDestroySound.Play();

            AssociatedActor.RiderAttributes.RestoreOriginalSubstanceTags();
            AssociatedActor.RiderAttributes.RemovePowershieldMaterials();

            // AI weapons also lose their shield look; the player's weapon is left as it is.
            if (AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected != null)
            {
                if (!AssociatedActor.IsPlayer)
                {
                    AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.TogglePowershieldMaterialsAndSubstanceTags(false);
                }
            }
        }

        //UPDATE POWERSHIELD UI

        if (playerWhoWillGetCreditForKill != null)
        {
            // The attacker's HUD bar updates only when some player holds kill credit.
            AssociatedActor.UpdateOnscreenHealthAndPowershieldBarOnAttackersHUD(CurrentHealth, CurrentPowershieldHP, AssociatedActor.actorStats.currentMaxHealth, initPowershieldHP, playerWhoWillGetCreditForKill.actor);
        }
    }

    /// <summary>
    /// Needs both a hit collider and a weapon. The collider's WoundMaterialTrigger, if it has one,
    /// receives the weapon's substance tag.
    /// </summary>
    private void AttemptToShowWoundedMaterial(Collider ourColliderThatWasAttacked, WeaponBase weaponDoingDamage)
    {
        if (ourColliderThatWasAttacked == null || weaponDoingDamage == null)
        {
            return;
        }

        var helmetyWoundedMaterialTrigger = ourColliderThatWasAttacked.GetComponent<WoundMaterialTrigger>();

        if (helmetyWoundedMaterialTrigger != null)
        {
            helmetyWoundedMaterialTrigger.TriggerWoundMaterial(weaponDoingDamage.GetComponent<TAGSubstance>());
        }
    }

    /// <summary>
    /// Kills without HP loss, a death method or a fall-off: it clears isAlive and runs death
    /// handling directly.
    /// </summary>
    public void AutoCullBecauseTooFarBehindPlayers()
    {
        isAlive = false;
        DoDeadActorStuff();
    }

    /// <summary>
    /// Heals up to max health: 90 of 100 plus 25 gives 100.
    /// </summary>
    public override void AddToCurrentHealth(float hpToAdd)
    {
        CurrentHealth = Mathf.Clamp(CurrentHealth + hpToAdd, 0, AssociatedActor.actorStats.currentMaxHealth);
    }

    /// <summary>
    /// Heals the other actor by a fraction of the damage: 20 damage with a 0.25 multiplier restores
    /// 5. A zero or negative multiplier does nothing.
    /// </summary>
    private void CheckForVampiricAttack(RRActor otherActor, float damageWeWantToTakeOff)
    {
        float vampiricAttackMultiplier = otherActor.actorStats.VampiricAttackMultiplier;

        if (vampiricAttackMultiplier > 0)
        {
            otherActor.HealthTracker.AddToCurrentHealth(damageWeWantToTakeOff * vampiricAttackMultiplier);
        }
    }

    /// <summary>
    /// A positive argument would heal; callers pass negatives. The result is clamped to 0..max, so
    /// 50 with -9999 becomes 0.
    /// </summary>
    protected override void SubtractFromCurrentHealth(float hpToSubtract)
    {
        CurrentHealth = Mathf.Clamp(CurrentHealth + hpToSubtract, 0, AssociatedActor.actorStats.currentMaxHealth);

        // UPDATE ON SCREEN HEALTH BAR
        if (playerWhoWillGetCreditForKill != null)
        {
            AssociatedActor.UpdateOnscreenHealthAndPowershieldBarOnAttackersHUD(CurrentHealth, CurrentPowershieldHP, AssociatedActor.actorStats.currentMaxHealth, initPowershieldHP, playerWhoWillGetCreditForKill.actor);
        }
    }

    /// <summary>
    /// The Endless kill count rises only for offline player kills. The fall-off reaction then
    /// follows methodOfDeath unless the rider is already off the bike; explosion, and any method
    /// without a case, starts nothing.
    /// </summary>
    void DoKilledByRRActorRoutines(RRActor attackingActor, MethodOfActorDeath methodOfDeath)
    {
        if (attackingActor.IsPlayer)
        {
            if (!OnlineMultiplayerController.onlineModeOn)
            {
                if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
                {
                    (RRGameMode.Current as RRGameMode_Endless).IncrementNumberOfEnemiesKilledInCurrentPlaythrough();
                }
            }
        }
        RRBike bikeScript = AssociatedActor.UnchangingElements.myBikeScript;

        if (!AssociatedActor.UnchangingElements.myBikeScript.IsKnockedOffBike)
        {
            switch (methodOfDeath)
            {
                case MethodOfActorDeath.KILLED_BY_THANOS_SNAP:
                    StartCoroutine(bikeScript.FallOffBikeFromThanos());
                    break;
                case MethodOfActorDeath.KILLED_BY_ACTOR_HEADSLAM:
                    StartCoroutine(bikeScript.FallOffBikeFromHeadSlam());
                    break;
                case MethodOfActorDeath.KILLED_BY_ACTOR_DECAPITATION:
                    StartCoroutine(bikeScript.FallOffBikeFromBeatDown());
                    // Decapitate runs after the fall coroutine has started, which runs immediately
                    // up to its first yield.
                    Decapitate();
                    break;
                case MethodOfActorDeath.KILLED_BY_ACTOR_GUN:
                    Vector3 attackerPosition = attackingActor.VehicleTransform.position;
                    // The shot force comes from the KillShotForce of the killer's currently
                    // selected weapon.
                    float shotForce = (attackingActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected as RayTraceProjectileWeapon).KillShotForce;
                    StartCoroutine(bikeScript.FallOffBikeFromGettingShot(attackerPosition, shotForce));
                    break;
                case MethodOfActorDeath.KILLED_BY_ACTOR_GRAPPLING_HOOK:
                    bikeScript.FallOffBikeFromGettingGrapplingHooked();
                    break;
                case MethodOfActorDeath.KILLED_BY_ACTOR_MELEE_WEAPON_NO_DECAP:
                    StartCoroutine(bikeScript.FallOffBikeFromBeatDown());
                    break;
                case MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD:
                    Vector3 attackerPositionShield = attackingActor.VehicleTransform.position;
                    // Thrown shields reuse the shot fall with a fixed force of 15.
                    float shieldShotForce = 15f;
                    StartCoroutine(bikeScript.FallOffBikeFromGettingShot(attackerPositionShield, shieldShotForce));
                    break;
                case MethodOfActorDeath.KILLED_BY_EXPLOSION:
                    break;
            }
        }
    }

    /// <summary>
    /// Used for nitro, death-zone and other non-actor kills; it always plays the beat-down fall.
    /// </summary>
    void DoKilledFromANonActorRoutines()
    {
        StartCoroutine(AssociatedActor.UnchangingElements.myBikeScript.FallOffBikeFromBeatDown());
    }

    /// <summary>
    /// Head object created by Decapitate and kept so ShutDownRiderRagdoll can destroy it once it is
    /// off camera.
    /// </summary>
    GameObject decapitatedHead;

    /// <summary>
    /// Splits the head off the rider's skinned mesh, attaches a blood effect, then gives the head
    /// physics cloned from the ragdoll head so it flies off with the bike's motion.
    /// </summary>
    void Decapitate()
    {
        // order is important here
        {
            RiderSkinnedMeshDecapitation riderDecapitiate = Manager<RROverseer>.Instance.RiderDecapitation;
            decapitatedHead = riderDecapitiate.DecapitateRagdoll(AssociatedActor.RiderAttributes, riderDecapitiate.chopThreshold, riderDecapitiate.chopfill);
            var decapT = Instantiate(riderDecapitiate.decapBloodPrefab).transform;
            var headT = decapitatedHead.transform;
            // The blood effect points along the head's negative up axis, out of the neck, and is
            // parented so it follows the head.
            decapT.forward = -headT.up;
            decapT.parent = headT;
            decapT.position = headT.position;
        }

        var ragdoll = AssociatedActor.GetRagdoll(false);

        // add a collider
        var headCollider = decapitatedHead.GetComponent<Collider>();
        {
            if (headCollider == null && ragdoll != null)
            {
                var ragdollHeadCollider = ragdoll.ragdollHead.GetComponentInChildren<SphereCollider>();
                if (ragdollHeadCollider != null)
                {
                    // clone from the ragdoll head collider
                    var phc = decapitatedHead.AddComponent<SphereCollider>();
                    phc.material = Manager<RROverseer>.Instance.GeneralData.DecapitedHeadPhysMaterial;

                    // The collider center goes from the ragdoll collider's local space to world
                    // space, then into the ragdoll head's local space for the new collider.
                    var rdhcWorldCenter = ragdollHeadCollider.transform.TransformPoint(ragdollHeadCollider.center);
                    var worldCenterInDecapHeadSpace = ragdoll.ragdollHead.transform.InverseTransformPoint(rdhcWorldCenter);
                    phc.center = worldCenterInDecapHeadSpace;
                    phc.radius = ragdollHeadCollider.radius;

                    headCollider = phc;
                }
            }
        }

        // add a rigidbody
        Rigidbody decapitatedHeadBody = decapitatedHead.GetComponent<Rigidbody>();
        {
            if (decapitatedHeadBody == null && ragdoll != null)
            {
                var ragdollHead = ragdoll.ragdollHead;

                if (ragdollHead != null)
                {
                    decapitatedHeadBody = decapitatedHead.AddComponent<Rigidbody>();
                    // Mass and interpolation are copied from the ragdoll head.
                    decapitatedHeadBody.mass = ragdollHead.mass;
                    decapitatedHeadBody.interpolation = ragdollHead.interpolation;
                }
            }
        }

        // Forces apply only when both a collider and a body exist. VelocityChange ignores mass, so
        // the head gains 9.5 up and 5 forward along the bike, plus spin about the bike's right
        // axis.
        if (headCollider != null && decapitatedHeadBody != null)
        {
            headCollider.enabled = true;
            if (ragdoll != null)
            {
                decapitatedHeadBody.velocity = ragdoll.ragdollRootBone.velocity;
            }

            decapitatedHeadBody.AddForce(0, 9.5f, 0, ForceMode.VelocityChange); // popup
            decapitatedHeadBody.AddForce(AssociatedActor.VehicleTransform.forward * 5, ForceMode.VelocityChange); // launch forward moving with the bike
            decapitatedHeadBody.AddTorque(AssociatedActor.VehicleTransform.right * 8, ForceMode.VelocityChange); // spin
        }
    }

    /// <summary>
    /// Runs only when the tracker is actuated. It rewards the killer, then, for non-player actors,
    /// shuts down weapon, ragdoll and scripts, removes the indicator and notifies the participant;
    /// player actors stop after the rewards, both offline and online.
    /// </summary>
    void DoDeadActorStuff()
    {
        if (IsHealthTrackerRRActuated)
        {
            InformAndRewardActorThatKilledThisActor();

            if (AssociatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn)
            {
                Debug.Log("skipping dead actor stuff because our actor is a player.");
                return;
            }
            else
            {
                if (!OnlineMultiplayerController.onlineModeOn || OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsPlayer)
                {
                    ShutDownDeadActorBehaviors();
                    AssociatedActor.TeardownMultiIndicator();
                    AssociatedActor.NotifiyParticipantThatHeDied();
                }
            }


        }
    }

    /// <summary>
    /// Online, a machine handles rewards only for online AI victims that are credited to its own
    /// player or to no player; offline it also records the weapon kill.
    /// </summary>
    protected void InformAndRewardActorThatKilledThisActor()
    {
        if (OnlineMultiplayerController.onlineModeOn && playerWhoWillGetCreditForKill != null && playerWhoWillGetCreditForKill != OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer)
        {
            return;
        }

        if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsOnlineAI)
        {
            return;
        }

        if (!OnlineMultiplayerController.onlineModeOn) // this is done by the server in multiplayer
        {
            RecordWeaponKill();
        }

        if (playerWhoWillGetCreditForKill != null)
        {
            ActorWhoKilledUs = playerWhoWillGetCreditForKill.actor; // this is for the online AI

            StartCoroutine(DropDeadActorItems());
            StartCoroutine(InformAttackerOfThisActorOfHisKill());
        }
    }

    protected IEnumerator InformAttackerOfThisActorOfHisKill()
    {
        // Captured before the wait so the message goes to the player credited at the time of
        // death.
        var playerWhoGetsCredit = playerWhoWillGetCreditForKill;

        yield return new WaitForSeconds(DelayBeforeKillHudPopups);
        // Unity's null check catches an actor destroyed during the delay.
        if (AssociatedActor == null)
        {
            yield break;
        }

        if (OnlineMultiplayerController.onlineModeOn)
        {
            yield break;
        }

        bool showBonusMessageOnGUI = false;
        string bonusMessageForGUI = string.Empty;

        if (playerWhoWillGetCreditForKill != null)
        {
            // Allies killed by the player get no bonus message.
            if (AssociatedActor.IsAllyOfPlayer)
            {
            }
            else
            {
                switch (methodOfDeath)
                {
                    case MethodOfActorDeath.KILLED_BY_ACTOR_MELEE_WEAPON_NO_DECAP:
                    case MethodOfActorDeath.KILLED_BY_ACTOR_GUN:
                    case MethodOfActorDeath.KILLED_BY_ACTOR_GRAPPLING_HOOK:
                    case MethodOfActorDeath.KILLED_BY_ACTOR_HEADSLAM:
                    case MethodOfActorDeath.KILLED_BY_EXPLOSION:
                    case MethodOfActorDeath.KILLED_BY_THANOS_SNAP:
                    case MethodOfActorDeath.KILLED_BY_CAPTAIN_AMERICA_SHIELD:
                        showBonusMessageOnGUI = false;
                        break;
                    case MethodOfActorDeath.KILLED_BY_ACTOR_DECAPITATION:
                        showBonusMessageOnGUI = true;
                        // Decapitation inserts the decap multiplier into the localized format
                        // string.
                        bonusMessageForGUI = string.Format(I2.Loc.ScriptLocalization.HUD.BonusKillMessageDecapFormat, string.Format("{0}", Manager<RROverseer>.Instance.GeneralData.DecapMultiplier));

                        break;
                    // Death-zone and crash kills share the crash message.
                    case MethodOfActorDeath.KILLED_BY_DEATHZONE:

                        showBonusMessageOnGUI = true;
                        bonusMessageForGUI = I2.Loc.ScriptLocalization.HUD.BonusKillMessageCrash;

                        break;
                    case MethodOfActorDeath.KILLED_BY_CRASH_INTO_SOMETHING:
                        showBonusMessageOnGUI = true;
                        bonusMessageForGUI = I2.Loc.ScriptLocalization.HUD.BonusKillMessageCrash;
                        break;
                    default:
                        // Reached for UNDEFINED, which no code in this class assigns.
                        PDLogger.LogErrorFormat("Unimplemented {0}: {1}", methodOfDeath.GetType(), methodOfDeath);
                        break;
                }
            }

            if (showBonusMessageOnGUI)
            {
                if (playerWhoGetsCredit != null)
                {
                    playerWhoGetsCredit.rrHUD.DisplayNewGotAKillBonusMessage(bonusMessageForGUI);
                }
            }

        }
    }

    /// <summary>
    /// Drops go only to a player attacker. Offline, if the playthrough is not initialized, it logs
    /// a warning and stops.
    /// </summary>
    IEnumerator DropDeadActorItems()
    {
        if (playerWhoWillGetCreditForKill == null)
        {
            yield break;
        }

        RRActor attackingActor = playerWhoWillGetCreditForKill.actor;

        if (!RRGameMode.IsCurrentPlaythroughInitialized && !OnlineMultiplayerController.onlineModeOn)
        {
            PDLogger.LogWarning(this, "This code should be unreachable");
            yield break;
        }

        if (AssociatedActor.ItemDropPrefab != null)
        {
            if (attackingActor.IsPlayer) // Items only given to player, not ally. So if player's ally makes kill, items are not given
            {
                var itemDropScript = Instantiate(AssociatedActor.ItemDropPrefab);
                StartCoroutine(itemDropScript.TransferDropsToRecipient(attackingActor.gameObject, methodOfDeath));
            }
        }
    }

    /// <summary>
    /// Permanently shuts down the weapon, starts two cleanup coroutines and disables melee at once.
    /// The coroutines run independently but meet when the actor is deactivated.
    /// </summary>
    void ShutDownDeadActorBehaviors()
    {
        // shut down rider weapon
        {
            var wep = AssociatedActor.UnchangingElements.myWeaponSelectScript;
            if (wep.currentWeaponSelected != null)
            {
                StartCoroutine(wep.ShutDownWeapon_Permanently(wep.currentWeaponSelected));
            }
        }

        // shut down ragdoll
        StartCoroutine(ShutDownRiderRagdoll());
        // shut down critical actor scripts that could impede death
        StartCoroutine(ShutDownActorScriptsAndRigidbodiesAndDeactivateActor());
        AssociatedActor.UnchangingElements.myMeleeCombatScript.enabled = false;
    }

    IEnumerator ShutDownActorScriptsAndRigidbodiesAndDeactivateActor()
    {
        // Wait until enemy is out of view
        do
        {
            // The do-while always waits at least 2.5 s, then keeps waiting in 2.5 s steps while
            // the bike is in view.
            yield return new WaitForSeconds(TimeToWaitAfterDeathToAttemptShutdown);
        } while (AssociatedActor.Bike.isInViewOfCamera);

        //break magnet links
        if (OnlineMultiplayerController.onlineModeOn)
        {
            AssociatedActor.UnchangingElements.myOnlineAIBikeController.BreakAllMagnetLinks();
        }

        // Online AI bikes break links on both bike controllers.
        AssociatedActor.AIBikeController.BreakAllMagnetLinks();

        AssociatedActor.Bike.enabled = false;
        AssociatedActor.ActorController.enabled = false;
        AssociatedActor.UnchangingElements.myWeaponSelectScript.enabled = false;

        if (AssociatedActor.RiderAnim != null)
        {
            AssociatedActor.RiderAnim.StopAllCoroutines();
            AssociatedActor.RiderAnim.enabled = false;

        }

        // One frame passes between disabling the controllers and disabling the bike script.
        yield return null;
        AssociatedActor.UnchangingElements.myBikeScript.enabled = false;

        StartCoroutine(ShutDownGameObjectAndAllChildren(AssociatedActor.UnchangingElements.gameObject));

        if (!AssociatedActor.IsPlayer)
        {
            // A non-player actor is deactivated only after ShutDownRiderRagdoll turns off the
            // rider object, so the ragdoll and head cleanup finish first.
            while (AssociatedActor.RiderAttributes.gameObject.activeInHierarchy)
            {
                yield return null;
            }
            AssociatedActor.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Waits 2.5 s, then polls each second until the chest is off camera and releases the ragdoll.
    /// It waits the same way for any decapitated head and destroys it, and finally turns off the
    /// rider object.
    /// </summary>
    IEnumerator ShutDownRiderRagdoll()
    {
        const float waitTimeBetweenCullChecks = 1f;
        yield return new WaitForSeconds(TimeToWaitAfterDeathToAttemptShutdown);

        Transform chest = AssociatedActor.RiderAttributes.mainBodyCollider.transform;

        while (true)
        {
            if (RRUtility.IsPointNotOnCamera_Simple(chest.position, 250f))
            {
                AssociatedActor.ReleaseRagdoll();
                break;
            }
            else
            {
                yield return new WaitForSeconds(waitTimeBetweenCullChecks);
            }
        }

        while (decapitatedHead != null && !RRUtility.IsPointNotOnCamera_Simple(decapitatedHead.transform.position, 250f))
        {
            yield return new WaitForSeconds(waitTimeBetweenCullChecks);
        }
        // destroy any decapitated head
        {
            if (decapitatedHead != null)
            {
                Destroy(decapitatedHead);
            }
        }

        if (AssociatedActor.IsPlayer)
        {
            StartCoroutine(ShutDownGameObjectAndAllChildren(AssociatedActor.RiderAttributes.gameObject));
        }
        else
        {
            // This deactivation is what lets the actor shutdown coroutine finish.
            AssociatedActor.RiderAttributes.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Disables one kind of component per frame to spread the cost: sounds, lights, particle
    /// objects, renderers, then rigidbodies and colliders. Inactive children are included, and
    /// later stages recheck the object because it may be destroyed between frames.
    /// </summary>
    IEnumerator ShutDownGameObjectAndAllChildren(GameObject objectToShutdown)
    {
        var sounds = objectToShutdown.GetComponentsInChildren<AudioSource>(true);
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].Stop();
            sounds[i].enabled = false;
        }

        yield return null;

        if (objectToShutdown != null)
        {
            var lights = objectToShutdown.GetComponentsInChildren<Light>(true);
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].enabled = false;
            }
        }

        yield return null;

        if (objectToShutdown != null)
        {
            var particleSystems = objectToShutdown.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Whole particle GameObjects are destroyed, including anything parented under
                // them.
                Destroy(particleSystems[i].gameObject);
            }
        }

        yield return null;

        if (objectToShutdown != null)
        {
            var meshRenderers = objectToShutdown.GetComponentsInChildren<MeshRenderer>(true);
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].enabled = false;
            }

            var skinnedMeshRenderers = objectToShutdown.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            for (int i = 0; i < skinnedMeshRenderers.Length; i++)
            {
                skinnedMeshRenderers[i].enabled = false;
            }
        }

        yield return null;

        if (objectToShutdown != null)
        {
            var rigidbodies = objectToShutdown.GetComponentsInChildren<Rigidbody>(true);
            for (int i = 0; i < rigidbodies.Length; i++)
            {
                // Made kinematic without interpolation so the bodies stop simulating.
                rigidbodies[i].isKinematic = true;
                rigidbodies[i].interpolation = RigidbodyInterpolation.None;
            }

            var colliders = objectToShutdown.GetComponentsInChildren<Collider>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Chooses a hit reaction from the attacker's weapon: none for hands, body or head reactions
    /// for a swung melee weapon that is not being thrown, and a directional shot reaction for
    /// projectiles and thrown weapons. Non-actor attackers play nothing.
    /// </summary>
    private void PlayAttackedAnimation(GameObject attacker, Collider colliderThatWasHit)
    {
        if (attacker == null)
        {
            return;
        }

        var attackerScript = attacker.GetComponent<RRActor>();

        if (attackerScript != null)
        {
            var attackerWeapSel = attackerScript.UnchangingElements.myWeaponSelectScript;

            if (attackerWeapSel.useHandsAsWeapon)
            {
                return;
            }

            var attackingWeaponAsLongRangeSwingWeapon = attackerWeapSel.currentWeaponSelected.GetComponent<SwingableMeleeWeapon>();

            if (attackingWeaponAsLongRangeSwingWeapon != null && !attackingWeaponAsLongRangeSwingWeapon.CurrentlyInProcessOfThrowingWeapon)
            {
                if (colliderThatWasHit == AssociatedActor.RiderAttributes.mainBodyCollider)
                {
                    AssociatedActor.RiderAnim.AttackedBody();
                }

                // Any rider with a helmet plays the head reaction whatever collider was hit, so a
                // body hit can play both the body and head reactions.
                if (colliderThatWasHit == AssociatedActor.RiderAttributes.mainHeadCollider || AssociatedActor.helmet != null) // maybe we hit the helmet instead of the actual head
                {
                    // A blunt hit on an active shield plays the shielded head reaction.
                    if (CurrentPowershieldHP > 0 && attackerWeapSel.currentWeaponSelected.weaponDamageType == WeaponBase.WeaponDamageType.Blunt)
                    {
                        AssociatedActor.RiderAnim.AttackedHead_Powershielded();
                    }
                    else
                    {
                        AssociatedActor.RiderAnim.AttackedHead();
                    }
                }
            }
            else if (attackerWeapSel.currentWeaponSelected is ProjectileWeaponBase || (attackingWeaponAsLongRangeSwingWeapon != null && attackingWeaponAsLongRangeSwingWeapon.CurrentlyInProcessOfThrowingWeapon))
            {
                RelativeAttackerPosition relativeLocationOfAttacker = GetRelativeLocationOfAttacker(attackerScript.Bike.bikeTransform.position);

                switch (relativeLocationOfAttacker)
                {
                    case RelativeAttackerPosition.ATTACKER_BEHIND:
                        AssociatedActor.RiderAnim.PlayGetShotFromBack();
                        break;
                    case RelativeAttackerPosition.ATTACKER_INFRONT:
                        AssociatedActor.RiderAnim.PlayGetShotFromFront();
                        break;
                    case RelativeAttackerPosition.ATTACKER_TO_THE_LEFT:
                        AssociatedActor.RiderAnim.PlayGetShotFromLeft();
                        break;
                    case RelativeAttackerPosition.ATTACKER_TO_THE_RIGHT:
                        AssociatedActor.RiderAnim.PlayGetShotFromRight();
                        break;
                    default:
                        PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", relativeLocationOfAttacker.GetType(), relativeLocationOfAttacker);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Works in the bike's local space and picks the larger of the sideways and forward offsets:
    /// local (3, 0, -1) is to the right, and (1, 0, -4) is behind. Ties go to front or behind, and
    /// an offset of zero counts as behind.
    /// </summary>
    public RelativeAttackerPosition GetRelativeLocationOfAttacker(Vector3 attackersPosition)
    {
        Vector3 relativeHitPosition = AssociatedActor.Bike.bikeTransform.InverseTransformPoint(attackersPosition); // get position of other bike's origin relative to our bike

        if (Mathf.Abs(relativeHitPosition.x) > Mathf.Abs(relativeHitPosition.z))
        {
            if (relativeHitPosition.x > 0) //If attacker on right side
            {
                return RelativeAttackerPosition.ATTACKER_TO_THE_RIGHT;
            }
            else //If attacker on left side
            {
                return RelativeAttackerPosition.ATTACKER_TO_THE_LEFT;
            }
        }
        else
        {
            if (relativeHitPosition.z > 0) //If attacker in front
            {
                return RelativeAttackerPosition.ATTACKER_INFRONT;
            }
            else
            {
                return RelativeAttackerPosition.ATTACKER_BEHIND;
            }
        }
    }
}
