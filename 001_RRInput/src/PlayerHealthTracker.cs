/*
 * Tracks a player rider's health in offline missions and online races, on top of the shared
 * ActorHealthTracker rules. Damage enters through DamageDealtAttempt or
 * NonInterruptingDamageAttempt, which screen it (friendly fire, allies, scene and mission state)
 * and then reach SubtractFromCurrentHealth. That method takes negative amounts and, online,
 * reports hits and deaths to the server before the HUD, screen effects, fall-off and extra-life
 * revivals run. Healing goes through AddToCurrentHealth, which clamps to the offline or online cap
 * and can end the low-health camera and audio effects that SubtractFromCurrentHealth starts.
 * Online deaths are timed out by revive coroutines whose handles OnlineMultiplayerRevivePlayer
 * cancels.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerHealthTracker : ActorHealthTracker
{
    [Tooltip("How fast our health recharges (per second). Note: Our health will only recharge until our currentHP is a bit past the current knocked-off line")]
    [SerializeField]
    private float HPRechargeSpeed = 1f;

    [Tooltip("How much health, from the current knocked-off line, should be eligible for recharging. This way, if the player waits a second to recharge, his health will never be right on the knocked off line, where he'd be vulnerable of being knocked off his bike by a single hit.")]
    [SerializeField]
    private float RechargeHPThreshold = 5f;

    [Tooltip("If the player receives this much damage FROM ANOTHER PLAYER, he'll fall off of his bike. This is to make players feel more powerful, which is why it only applies to damage received from other players")]
    [SerializeField]
    private float OtherPlayerFalloffDamage = 90f;

    [Tooltip("The sound that plays when the player is low on health.")]
    [SerializeField]
    private AudioSource lowHealthAlertAudio;
    /// <summary>
    /// Serves as both the camera shake strength and the impact pause amount when a weapon hit lands
    /// on this player.
    /// </summary>
    private const float CamShakeStrengthWeaponHitOtherActor = 0.1f;
    /// <summary>
    /// Running total of damage from TAGPlayer attackers offline; it is compared by absolute value
    /// to OtherPlayerFalloffDamage and reset to zero after each fall-off.
    /// </summary>
    private float damageReceivedFromOtherPlayerSinceLastFalloff;
    /// <summary>
    /// At or below this much health the desaturation and alert effects start, and above it they
    /// stop.
    /// </summary>
    private const float PlayerHealthToDoLowHealthEffects = 50f;
    /// <summary>
    /// Flag read by both saturation coroutines, so starting one kind of effect makes a running loop
    /// of the other kind exit on its next frame.
    /// </summary>
    private bool currentlyDoingPlayerLowHealthEffects;
    private const float CameraGoalSaturationWhenPlayerIsLowHealth = 0.2f;
    private const float CameraChangeSaturationPerSecond = 0.4f;
    /// <summary>
    /// These two timestamps begin at zero, so the first framerate check and the first deduction can
    /// happen as soon as Time.time passes each interval.
    /// </summary>
    private float timeOfLastPCMasterRaceHPCheck;
    private float timeOfLastPCMasterRaceHPDeduction;
    private float timeBetweenPCMasterRaceHPChecks = 0.1f;
    private float timeBetweenPCMasterRaceHPDeductions = 1f;
    private Coroutine reviveOnlineCoroutine;
    private Coroutine reviveClientFakeDeathCoroutine;
    private RRPlayer Player => AssociatedActor.AssociatedPlayer;

    /// <summary>
    /// Returns true whatever the base call reports.
    /// </summary>
    protected override bool AttemptRRInitializeHealthTracker(RRParticipant participant)
    {
        base.AttemptRRInitializeHealthTracker(participant);

        return true;
    }

    public override void RRActuateHealthTracker()
    {
        // The HUD refresh and the low-health check run after the base actuation, so a player
        // actuated at 50 HP or less starts the effects at once.
        base.RRActuateHealthTracker();
        UpdateHPOnHUD();
        CheckForStartPlayerLowHealthEffects();
    }

    public override bool RRDeactuateHealthTracker()
    {
        base.RRDeactuateHealthTracker();
        // Clearing the flag here also makes any running desaturation loop stop on its next frame.
        StopLowHealthEffects();

        return true;
    }

    /// <summary>
    /// Rejected when offline with no mission actuated, or when already dead; otherwise health drops
    /// with no hit-feedback or network logic from DamageDealtAttempt.
    /// </summary>
    public override bool NonInterruptingDamageAttempt(float damageWeWantToTakeOff)
    {
        if (RRMission.IsMissionActuated == false && OnlineMultiplayerController.onlineModeOn == false) { return false; }
        if (isAlive == false) { return false; }

        // SubtractFromCurrentHealth adds its argument, so damage is passed as a negative amount;
        // the base call below still receives the positive value.
        SubtractFromCurrentHealth(-damageWeWantToTakeOff); 

        if (CurrentHealth <= 0)
        {
            isAlive = false;
        }

        return base.NonInterruptingDamageAttempt(damageWeWantToTakeOff);
    }

    public override bool DamageDealtAttempt(float damageWeWantToTakeOff, GameObject attacker, Collider ourColliderThatWasAttacked, WeaponBase weaponDoingDamage = null, bool isCritAttack = false, bool isDamageReduced = false)
    {
        // With teams on and friendly fire off, a teammate's weapon hit is refused unless it is
        // explosive; hits whose attacker is this same actor are not filtered.
        if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.teamsAreOn && !OnlineMultiplayerController.Instance.friendlyFireOn)
        {
            if (attacker != null)
            {
                MultiplayerActorController attackerController = attacker.GetComponent<MultiplayerActorController>();

                if (attackerController != null)
                {
                    if (weaponDoingDamage != null)
                    {
                        if (AssociatedActor != attackerController.associatedActor)
                        {
                            if (AssociatedActor.myMultiplayerActorControllerScript.myTeam == attackerController.myTeam)
                            {
                                if (weaponDoingDamage.weaponDamageType != WeaponBase.WeaponDamageType.Explosive)
                                {
                                    return false;
                                }
                            }
                        }

                    }
                }
            }
        }

        // A local player not yet initialized for the scene takes no damage unless the bike is
        // putting the rider back on the path; online AI skips this check.
        if (!AssociatedActor.IsOnlineAI && Player.IsRRInitializedForScene == false && AssociatedActor.Bike.PuttingThisRiderBackOnThePath == false) { return false; }
        if (RRMission.IsMissionActuated == false && OnlineMultiplayerController.onlineModeOn == false) { return false; }

        // Offline, hits from allied non-player actors are ignored.
        if (OnlineMultiplayerController.onlineModeOn == false)
        {
            if (attacker != null)
            {
                RRActor attackingActor = attacker.GetComponent<RRActor>();

                if (attackingActor != null && attackingActor.IsPlayer == false && attackingActor.IsAllyOfPlayer == true)
                {
                    return false;
                }
            }
        }

        // False is passed for the crit and damage-reduced flags instead of the values received.
        if (base.DamageDealtAttempt(damageWeWantToTakeOff, attacker, ourColliderThatWasAttacked, weaponDoingDamage, false, false))
        {
            if (OnlineMultiplayerController.onlineModeOn)
            {
                if (weaponDoingDamage != null)
                {
                    if ((weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Axe
                        || weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Blunt
                        || weaponDoingDamage.weaponDamageType == WeaponBase.WeaponDamageType.Sharp) && attacker != null)
                    {
                        RRActor rriderDoingDamage = attacker.GetComponent<RRActor>();

                        if (rriderDoingDamage != null)
                        {
                            // Only a locally controlled human attacker is rewarded here, so each
                            // hit is rewarded once, on the attacker's own machine.
                            if (rriderDoingDamage.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && !rriderDoingDamage.IsOnlineAI)
                            {
                                NetworkIdentity actorThatGotHitIdentity = AssociatedActor.gameObject.GetComponent<NetworkIdentity>();
                                NetworkInstanceId actorThatGotHitIDNetID = actorThatGotHitIdentity.netId;

                                rriderDoingDamage.myMultiplayerActorControllerScript.CallTellClientsIHitAPlayer_client(actorThatGotHitIDNetID);

                                //Give nitro and Health to rider that hit
                                ObscuredFloat nitroGain = Mathf.FloorToInt(35 * OnlineMultiplayerController.Instance.localActorOnThisComputer.RiderAttributes.onlineClassBonuses.nitroGain);
                                rriderDoingDamage.AssociatedPlayer.stats.AddToNitro(nitroGain);

                                ObscuredInt healthGain = Mathf.FloorToInt(10 * OnlineMultiplayerController.Instance.localActorOnThisComputer.RiderAttributes.onlineClassBonuses.healthGain);
                                // AddToCurrentHealth clamps the attacker to its own cap, so a
                                // rider already at the cap gains nothing.
                                rriderDoingDamage.AssociatedPlayer.health.AddToCurrentHealth(healthGain);


                                // The reward popups are shown only when the victim is not on the
                                // attacker's team.
                                if (OnlineMultiplayerController.Instance.teamsAreOn == false || (AssociatedActor.myMultiplayerActorControllerScript.myTeam != rriderDoingDamage.myMultiplayerActorControllerScript.myTeam))
                                {
                                    PopupNumberCanvas.CreateNewPopup(rriderDoingDamage.VehicleTransform.position + Vector3.up, rriderDoingDamage, nitroGain + " Nitro", PopupNumberCanvas.nitroPopupColor);
                                    PopupNumberCanvas.CreateNewPopup(rriderDoingDamage.VehicleTransform.position + new Vector3(0f, 1.15f, 0f), rriderDoingDamage, healthGain + " Health", Color.red);
                                }
                            }
                        }
                    }
                }
            }

            if (attacker != null)
            {
                if (attacker.GetComponent<TAGPlayer>() != null && OnlineMultiplayerController.onlineModeOn == false)
                {
                    // With the 90 default, hits of 40, 40 and 20 give totals of 40, 80 and 100;
                    // the third passes 90, starts the fall-off coroutine and resets the total.
                    damageReceivedFromOtherPlayerSinceLastFalloff += damageWeWantToTakeOff;

                    if (Mathf.Abs(damageReceivedFromOtherPlayerSinceLastFalloff) > OtherPlayerFalloffDamage)
                    {
                        StartCoroutine(AssociatedActor.Bike.FallOffBikeFromBeatDown());

                        //Prevent multiple falloffs from one attack
                        damageReceivedFromOtherPlayerSinceLastFalloff = 0f;
                    }
                }
                else if (OnlineMultiplayerController.onlineModeOn == false && Player.stats.hasCrownOfThorns)
                {
                    // With the thorns perk, a quarter of the damage goes back to the attacker, so
                    // a 20-damage hit returns 5 and names this actor as the attacker.
                    RRActor attackingActor = attacker.GetComponent<RRActor>();

                    if (attackingActor != null)
                    {
                        attackingActor.HealthTracker.DamageDealtAttempt(damageWeWantToTakeOff * 0.25f, AssociatedActor.gameObject, AssociatedActor.RiderAttributes.mainHeadCollider, weaponDoingDamage);
                    }
                }
            }

            if (weaponDoingDamage != null)
            {
                if (weaponDoingDamage.weaponDamageType != WeaponBase.WeaponDamageType.ThanosSnap)
                {
                    // Networked and online-AI victims return here, so they get no camera shake,
                    // rumble or tutorial, and the mission hit counter is not raised for them.
                    if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK || AssociatedActor.IsOnlineAI)
                    {
                        return true;
                    }

                    CameraShakeScriptNoCoroutines cameraShake = AssociatedActor.AssociatedPlayer.rrCamera.CameraShake;
                    // Each hit on the local player triggers a short camera shake, an impact pause
                    // and controller rumble, and may prompt the deflect tutorial.
                    cameraShake.DoShakeSimple(5, Vector3.one, CamShakeStrengthWeaponHitOtherActor, 67.3f, 0.4f);
                    Manager<ImpactEffectsManager>.Instance.DoImpactPause(CamShakeStrengthWeaponHitOtherActor, 0.09f, AssociatedActor.AssociatedPlayer);
                    AssociatedActor.ActorController.SetRumble(0.3f, 1f);

                    Manager<TutorialsScript>.Instance.DisplayDeflectTutorialBecauseAttacked(Player);
                }
            }

            // Reached for every accepted hit except those that returned early above.
            Manager<RRStats>.Instance.NumberOfEnemyHitsInCurrentMission++;

            return true;
        }
        else { return false; }
    }

    /// <summary>
    /// Sets health directly with no clamp, no alive check and no low-health check; only the HUD is
    /// refreshed.
    /// </summary>
    public override void SetCurrentHealth(float newHP)
    {
        CurrentHealth = newHP;
        UpdateHPOnHUD();
    }

    /// <summary>
    /// Ignored while dead, so each revive path sets isAlive to true before it calls this.
    /// </summary>
    public override void AddToCurrentHealth(float hpToAdd)
    {
        if (isAlive == false) { return; }

        if (OnlineMultiplayerController.onlineModeOn)
        {
            // Online, the cap is the starting health times the class health bonus; for example 100
            // × 1.5 allows 150.
            ObscuredFloat onlineStartingHealth = Player.stats.onlineStartingHealth * AssociatedActor.RiderAttributes.onlineClassBonuses.health;
            CurrentHealth = Mathf.Clamp(CurrentHealth + hpToAdd, 0, (float)onlineStartingHealth);
        }
        else
        {
            CurrentHealth = Mathf.Clamp(CurrentHealth + hpToAdd, 0, Player.stats.currentMaxHealth);
        }

        UpdateHPOnHUD();
        // Healing above 50 ends the low-health effects; healing alone never starts them.
        CheckForStopPlayerLowHealthEffects();
    }

    /// <summary>
    /// Takes a fraction, so 0.1 on a 200 max gives 180; the sign of the argument is ignored because
    /// of Mathf.Abs.
    /// </summary>
    public void DecreaseMaxPlayerHPByPercentage(float percentToDecreaseMaxHP)
    {
        Player.stats.currentMaxHealth -= Mathf.Abs(percentToDecreaseMaxHP * Player.stats.currentMaxHealth);

        if (CurrentHealth > Player.stats.currentMaxHealth)
        {
            // Health above the new cap is cut through SubtractFromCurrentHealth, so the offline
            // 1.4 multiplier can apply: 190 HP with a new 180 cap loses 14, leaving 176.
            SubtractFromCurrentHealth(-1f * (CurrentHealth - Player.stats.currentMaxHealth));
        }
    }

    public void StartLowHealthEffects()
    {
        currentlyDoingPlayerLowHealthEffects = true;
        // Each call starts a new coroutine; CheckForStartPlayerLowHealthEffects uses the flag so
        // this runs only on the first crossing below the line.
        StartCoroutine(BeginDoingPlayerLowHealthEffects());
    }

    public void StopLowHealthEffects()
    {
        currentlyDoingPlayerLowHealthEffects = false;
        StartCoroutine(StopDoingPlayerLowHealthEffects());
    }

    public void CheckForStartPlayerLowHealthEffects()
    {
        // Low-health effects are never started online.
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }

        // These rider profiles never get low-health effects.
        if (Player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN ||
            Player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.NO_HEALTH ||
            Player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING)
        {
            return;
        }

        if (!currentlyDoingPlayerLowHealthEffects && CurrentHealth <= PlayerHealthToDoLowHealthEffects)
        {
            StartLowHealthEffects();
        }
    }

    /// <summary>
    /// Unlike the start check, no profile filter is applied here.
    /// </summary>
    public void CheckForStopPlayerLowHealthEffects()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            return;
        }

        if (currentlyDoingPlayerLowHealthEffects && CurrentHealth > PlayerHealthToDoLowHealthEffects)
        {
            StopLowHealthEffects();
        }
    }

    /// <summary>
    /// Passes the amount through unchanged, so callers must give damage as a negative number.
    /// </summary>
    public void MultiplayerSubtractHP(float hpToSubtract)
    {
        SubtractFromCurrentHealth(hpToSubtract);
    }

    /// <summary>
    /// Each call does work only when 0.1 s have passed since the last check, and removes at most
    /// 0.5 HP per second while the framerate is under target.
    /// </summary>
    public void HandlePCMasterRacerFramerateDamage()
    {
        if (IsHealthTrackerRRActuated == false || IsHealthTrackerRRInitialized == false)
        {
            return;
        }

        if (Time.time - timeOfLastPCMasterRaceHPCheck > timeBetweenPCMasterRaceHPChecks)
        {
            timeOfLastPCMasterRaceHPCheck = Time.time;
            // The average is rounded first, so 59.4 counts as 59 and is under a target of 60.
            float currentFramerate = Mathf.RoundToInt(PerformanceTracker.AverageFramerate);

            if (currentFramerate < Player.stats.targetFramerateForPCMasterRaceRider)
            {
                if (Time.time - timeOfLastPCMasterRaceHPDeduction > timeBetweenPCMasterRaceHPDeductions)
                {
                    if (RRDebug.PCMasterRaceNoFramerateDamage == false)
                    {
                        float hpToDeduct = 0.5f;
                        // A negative amount, because SubtractFromCurrentHealth adds what it
                        // receives; offline the 1.4 multiplier can raise this to 0.7.
                        SubtractFromCurrentHealth(-1f * hpToDeduct);
                        timeOfLastPCMasterRaceHPDeduction = Time.time;
                    }
                }

                // The red styling and loss of unlimited crits are applied on every check under
                // target, even when the once-per-second deduction does not run.
                Player.rrHUD.pcMasterRace_framerate.color = Color.red;
                Player.rrHUD.pcMasterRace_framerate_title.color = Color.red;
                Player.rrHUD.pcMasterRace_framerate.fontSize = 100;
                Player.actor.UnchangingElements.myMeleeCombatScript.TogglePCMasterRacerUnlimitedCritAttack(false);
            }
            else
            {
                Player.rrHUD.pcMasterRace_framerate.color = Color.green;
                Player.rrHUD.pcMasterRace_framerate_title.color = Color.green;
                Player.rrHUD.pcMasterRace_framerate.fontSize = 56;

                // Unlimited crits are turned back on only at the last quality level and a
                // resolution of at least four times normal; otherwise the green styling is shown
                // with crits left as they were.
                if (SavedDataManager.Settings.qualityLevelMacro == QualitySettings.names.Length - 1)
                {
                    if (AssociatedActor.currentMultipleAboveNormalResolution >= 4f)
                    {
                        Player.actor.UnchangingElements.myMeleeCombatScript.TogglePCMasterRacerUnlimitedCritAttack(true);
                    }
                }
            }

            Player.rrHUD.pcMasterRace_framerate.text = currentFramerate.ToString();
        }
    }

    /// <summary>
    /// The argument is added to health, so damage is negative. The branches decide who owns the
    /// change: online, a non-AI actor is changed only on the machine that controls it, and the
    /// server is told of hits and deaths there.
    /// </summary>
    protected override void SubtractFromCurrentHealth(float hpToSubtract)
    {
        if (isAlive == false) { return; }

        // Offline, this perk raises damage by 40%, so -10 becomes -14.
        if (OnlineMultiplayerController.onlineModeOn == false && Player.stats.TakeIncreasedDamageForIncreasedCashAndExperienceGain) { hpToSubtract *= 1.4f; }

        if (OnlineMultiplayerController.onlineModeOn && !AssociatedActor.IsOnlineAI)
        {
            if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
            {
                // Online uses the offline max health as the clamp here, not the online cap from
                // AddToCurrentHealth.
                float hpToSet = Mathf.Clamp(CurrentHealth + hpToSubtract, 0, Player.stats.currentMaxHealth);

                bool isCloseToKillingPlayerOrPlayerIsDead = false;
                if (hpToSet <= 0)
                {
                    isCloseToKillingPlayerOrPlayerIsDead = true;
                }

                bool passedFallingOffPercent = false;
                // Damage is negative, so subtracting it adds its size to the tracker: a tracker of
                // 30 and a hit of -25 give 55, past a 100 start max at 0.5 (50). A fatal hit never
                // sets the flag.
                if ((Player.stats.actorDamageTakenTrackerForPurposeOfFallingOff - hpToSubtract) > Player.stats.startOfRunMaxHealth * Player.stats.ActorPercentageDamageToFallOffBike && isCloseToKillingPlayerOrPlayerIsDead == false)
                {
                    passedFallingOffPercent = true;
                }

                // When a different player gets the kill credit, the kill type decides how the
                // server is told; a credit pointing at the local player is handled like no killer
                // below.
                if (playerWhoWillGetCreditForKill != null && playerWhoWillGetCreditForKill != OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer)
                {
                    // For gun, pipe bomb, grenade launcher and blunt kills, health is set locally
                    // and the server is told only when it reaches zero, with the weapon name used
                    // for the kill.
                    if (howWasIKilled == MeleeCombatScript.KillType.OnlineGun)
                    {
                        CurrentHealth = hpToSet;

                        if (hpToSet <= 0f)
                        {
                            NetworkIdentity identity = playerWhoWillGetCreditForKill.actor.gameObject.GetComponent<NetworkIdentity>();
                            NetworkInstanceId eid = identity.netId;
                            AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerSomeoneKilledMe(eid, playerWhoWillGetCreditForKill.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.WeaponName);
                        }
                    }
                    else if (howWasIKilled == MeleeCombatScript.KillType.OnlinePipebomb)
                    {
                        CurrentHealth = hpToSet;

                        if (hpToSet <= 0f)
                        {
                            NetworkIdentity identity = playerWhoWillGetCreditForKill.actor.gameObject.GetComponent<NetworkIdentity>();
                            NetworkInstanceId eid = identity.netId;
                            AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerSomeoneKilledMe(eid, OnlineMultiplayerController.Instance.pipeBomb.WeaponName);
                        }
                    }
                    else if (howWasIKilled == MeleeCombatScript.KillType.OnlineGrenadeLauncher)
                    {
                        CurrentHealth = hpToSet;

                        if (hpToSet <= 0f)
                        {
                            NetworkIdentity identity = playerWhoWillGetCreditForKill.actor.gameObject.GetComponent<NetworkIdentity>();
                            NetworkInstanceId eid = identity.netId;
                            AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerSomeoneKilledMe(eid, OnlineMultiplayerController.Instance.grenadeLauncher.WeaponName);
                        }
                    }
                    else if (howWasIKilled == MeleeCombatScript.KillType.Weapon)
                    {
                        // For weapon kills the server is always told of the hit with the fatal and
                        // fall-off flags.
                        NetworkIdentity identity = playerWhoWillGetCreditForKill.actor.gameObject.GetComponent<NetworkIdentity>();
                        NetworkInstanceId eid = identity.netId;
                        AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerIWasHit(eid, isCloseToKillingPlayerOrPlayerIsDead, passedFallingOffPercent);
                        if (isCloseToKillingPlayerOrPlayerIsDead)
                        {
                            // On a fatal weapon hit, health is left unchanged here and the server
                            // is left to drive the death. Any kill type not listed in this chain
                            // also leaves CurrentHealth as it was.
                            return;
                        }
                        else
                        {
                            CurrentHealth = hpToSet;
                        }
                    }
                    else if (howWasIKilled == MeleeCombatScript.KillType.BLUNT)
                    {
                        CurrentHealth = hpToSet;

                        if (hpToSet <= 0f)
                        {
                            NetworkIdentity identity = playerWhoWillGetCreditForKill.actor.gameObject.GetComponent<NetworkIdentity>();
                            NetworkInstanceId eid = identity.netId;
                            AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerSomeoneKilledMe(eid, playerWhoWillGetCreditForKill.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.WeaponName);
                        }
                    }
                }
                else
                {
                    CurrentHealth = hpToSet;

                    if (hpToSet <= 0)
                    {
                        // No other player gets credit, so the server is told of a plain death with
                        // the kill type sent as an int.
                        AssociatedActor.myMultiplayerActorControllerScript.CallCmdTellServerIDied((int)howWasIKilled);
                    }
                }
            }
        }
        else if (OnlineMultiplayerController.onlineModeOn && AssociatedActor.IsOnlineAI)
        {
            // Online AI clamps to its own actor stats, not to the player stats.
            CurrentHealth = Mathf.Clamp(CurrentHealth + hpToSubtract, 0, AssociatedActor.actorStats.currentMaxHealth);
        }
        else
        {
            CurrentHealth = Mathf.Clamp(CurrentHealth + hpToSubtract, 0, Player.stats.currentMaxHealth);
        }

        UpdateHPOnHUD();

        // The full-screen bleed effect shows offline, or online only for the player controlled on
        // this machine.
        if (!OnlineMultiplayerController.onlineModeOn || (OnlineMultiplayerController.onlineModeOn && Player != null && Player.actor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER))
        {
            if (Player.rrCamera.BleedBehavior != null)
            {
                Player.rrCamera.BleedBehavior.DoFullScreenDamageEffect();
            }
        }

        if (CurrentHealth <= 0f)
        {
            // At zero health the rider leaves the bike, through the Thanos kill coroutine or the
            // normal beat-down fall.
            if (howWasIKilled == MeleeCombatScript.KillType.Thanos)
            {
                StartCoroutine(AssociatedActor.Bike.KillPlayerFromThanos());
            }
            else
            {
                StartCoroutine(AssociatedActor.Bike.FallOffBikeFromBeatDown());
            }
        }



        // Offline, revivals are tried in order: the one-time extra-life ability, then counted
        // extra lives, then a 12% defy-death roll. Each sets isAlive before AddToCurrentHealth,
        // which would refuse otherwise, and zeroes health first so the amount added is the final
        // health.
        if (CheckForDeath())
        {
            //Extra lives checks
            if (!OnlineMultiplayerController.onlineModeOn)
            {
                if (Player.stats.hasExtraLifeAbility)
                {
                    isAlive = true;
                    Player.stats.hasExtraLifeAbility = false;
                    CurrentHealth = 0f;
                    AddToCurrentHealth(Player.stats.currentMaxHealth);
                    PopupNumberCanvas.CreateNewPopup(AssociatedActor.VehicleTransform.position, AssociatedActor, I2.Loc.ScriptLocalization.HUD._1UpUsed, Color.white, true);
                    return;
                }
                else if (Player.stats.extraLifeCount > 0)
                {
                    // With 3 lives the count drops to 2 and the popup shows 3 with the plural
                    // text; with 1 it drops to 0 and shows 1 with the singular text.
                    Player.stats.extraLifeCount--;
                    isAlive = true;
                    CurrentHealth = 0f;
                    AddToCurrentHealth(Player.stats.currentMaxHealth);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(Player.stats.extraLifeCount + 1);

                    if (Player.stats.extraLifeCount > 0)
                    {
                        sb.Append(I2.Loc.ScriptLocalization.HUD.LivesRemaining);
                    }
                    else
                    {
                        sb.Append(I2.Loc.ScriptLocalization.HUD.LifeRemaining);
                    }



                    PopupNumberCanvas.CreateNewPopup(AssociatedActor.VehicleTransform.position, AssociatedActor, sb.ToString(), Color.white, true);
                    return;
                }
                else if (Player.stats.defyDeathSkillTreeAbility == true && Random.value <= 0.12f)
                {
                    isAlive = true;
                    CurrentHealth = 0f;
                    // Revives at 35% of max, so a 200 max gives 70 HP.
                    AddToCurrentHealth(Player.stats.currentMaxHealth * 0.35f);
                    PopupNumberCanvas.CreateNewPopup(AssociatedActor.VehicleTransform.position, AssociatedActor, I2.Loc.ScriptLocalization.HUD.DefyDeathActiveMessage, Color.white, true);
                    return;
                }
            }
            // The debug setting revives to full on every death, online included.
            if (RRDebug.NeverDie)
            {
                Debug.Log("Debug-Keeping player alive because of debug setting");
                isAlive = true;
                CurrentHealth = 0f;
                AddToCurrentHealth(Player.stats.currentMaxHealth);
                return;
            }

            // Only a death that no revival undid gets this far; the killer is rewarded and the
            // alert sound stops.
            if (isAlive == false)
            {
                InformAndRewardActorThatKilledThisActor();
                lowHealthAlertAudio.Stop();

                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    RRGameMode.Current.PlayerDied(this.Player);

                    if (AssociatedActor.helmet != null && howWasIKilled != MeleeCombatScript.KillType.Thanos)
                    {
                        if (AssociatedActor.RiderAttributes.playerProfile != RRRiderAttributes.PlayerProfile.THANOS
                            && AssociatedActor.RiderAttributes.playerProfile != RRRiderAttributes.PlayerProfile.PC_MASTER_RACE)
                        {
                            //Destroy helmet too
                            AssociatedActor.helmet.currentArmorHp = AssociatedActor.helmet.currentArmorHp - 9999;
                            AssociatedActor.helmet.ArmorDestroyed();
                        }
                    }

                    // The music pitch drops only once every player is dead.
                    if (RRPlayer.IsAtLeastOnePlayerAlive() == false)
                    {
                        Manager<AudioManager>.Instance.GraduallyLowerCurrentSongPitch();
                    }

                    if (Manager<RRStats>.Instance != null)
                    {
                        Manager<RRStats>.Instance.DeathCountValue++;

                        if (Manager<SteamManager>.Instance != null)
                        {
                            Manager<SteamManager>.Instance.SaveStatsToSteam();
                        }
                    }
                }
            }
        }

        // Runs after every damage that got past the alive check, including revived cases that
        // return early do not reach it.
        CheckForStartPlayerLowHealthEffects();
    }

    /// <summary>
    /// Compares health to the threshold as an absolute value; below 5 it adds HPRechargeSpeed times
    /// the frame time, about 1/60 HP per frame at 60 fps with the default speed.
    /// </summary>
    private void CheckForHPRecharge()
    {
        if (CurrentHealth < RechargeHPThreshold)
        {
            AddToCurrentHealth(HPRechargeSpeed * Time.deltaTime);
        }
    }

    private IEnumerator BeginDoingPlayerLowHealthEffects()
    {
        // The alert plays only while alive, but desaturation runs either way.
        if (isAlive)
        {
            lowHealthAlertAudio.Play();
        }

        if (Player.rrCamera != null)
        {
            var ourCameraObject = Player.rrCamera;
            UnityStandardAssets.ImageEffects.ColorCorrectionCurves colorCorrection = ourCameraObject.ColorCorrection;

            if (colorCorrection != null)
            {
                // Saturation falls by 0.4 per second until it reaches 0.2, so from 1 it takes
                // about two seconds; clearing the flag ends the loop early.
                while (currentlyDoingPlayerLowHealthEffects && colorCorrection.saturation > CameraGoalSaturationWhenPlayerIsLowHealth)
                {
                    colorCorrection.saturation -= CameraChangeSaturationPerSecond * Time.deltaTime;
                    yield return null;
                }
            }
        }

        // Once the fade loop ends, the alert plays for 15 more seconds and is then stopped.
        yield return new WaitForSeconds(15f);
        lowHealthAlertAudio.Stop();
    }

    private IEnumerator StopDoingPlayerLowHealthEffects()
    {
        lowHealthAlertAudio.Stop();

        if (Player.rrCamera != null)
        {
            var ourCameraObject = Player.rrCamera;
            UnityStandardAssets.ImageEffects.ColorCorrectionCurves colorCorrection = ourCameraObject.ColorCorrection;

            if (colorCorrection != null)
            {
                // Saturation climbs back to the camera's initial value at the same 0.4 per second,
                // and stops early if the effects are started again.
                float cameraInitSaturation = colorCorrection.InitialSaturation;

                while (!currentlyDoingPlayerLowHealthEffects && colorCorrection.saturation < cameraInitSaturation)
                {
                    colorCorrection.saturation += CameraChangeSaturationPerSecond * Time.deltaTime;
                    yield return null;
                }
            }
        }
    }

    private void UpdateHPOnHUD()
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            // Only the HUD of a player controlled on this machine is refreshed; networked players
            // and online AI are skipped.
            if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_OVER_NETWORK || AssociatedActor.IsOnlineAI)
            {
                return;
            }
        }

        Player.rrHUD.UpdateHPDisplay(false);
    }

    public void OnlineMultiplayerKillPlayer()
    {
        // Kills are ignored while the race is starting.
        if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE)
        {
            return;
        }

        CurrentHealth = 0f;

        // Health is zeroed and the fall-off starts on every machine, but the HUD, revive timer and
        // death stats are handled only where this actor is controlled.
        CheckForDeath();
        StartCoroutine(AssociatedActor.Bike.FallOffBikeFromBeatDown());
        if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
        {
            UpdateHPOnHUD();

            if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE || OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.PRE_RACE)
            {
                // The handle is kept so OnlineMultiplayerRevivePlayer can cancel this timer if a
                // revive comes from elsewhere first.
                reviveOnlineCoroutine = StartCoroutine(ReviveOnlineMultiplayerPlayerAfterEnoughTime());
            }

            // A death counts in the online stats and resets the kill streak only during the race
            // and only before this actor has finished it.
            if (!AssociatedActor.myMultiplayerActorControllerScript.syncFinishedRace)
            {
                if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
                {
                    AssociatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddDeath();
                    AssociatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.currentKillStreak = 0;
                }
            }
        }
    }

    /// <summary>
    /// Has no race-mode check and revives after five seconds through its own coroutine, whose
    /// handle is kept for cancelling.
    /// </summary>
    public void OnlineMultiplayerFakeKillPlayer()
    {
        CurrentHealth = 0f;

        CheckForDeath();
        StartCoroutine(AssociatedActor.Bike.FallOffBikeFromBeatDown());
        reviveClientFakeDeathCoroutine = StartCoroutine(ReviveClientAfterFakeOnlineDeathAfterEnoughTime());
    }

    private IEnumerator ReviveOnlineMultiplayerPlayerAfterEnoughTime()
    {
        int secondsUntilRespawn = 2; //This is so players can read the death message

        // The popup is placed one unit below the origin with no actor, and its text is replaced by
        // the countdown on the first loop pass.
        Online_PopupMessageCanvas textOnScreen = Online_PopupMessageCanvas.CreateNewPopup(Vector3.up * -1, null, "Reviving in " + secondsUntilRespawn + " seconds...", Color.red, 20);

        float deathTime = Time.time;

        while (Time.time - deathTime < secondsUntilRespawn)
        {
            // If the race goes back to its start, the countdown is dropped and no revive happens.
            if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE)
            {
                if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER && textOnScreen.gameObject != null)
                {
                    Destroy(textOnScreen.gameObject);
                }

                Debug.Log("hitting yield break");
                yield break;
            }
            else
            {
                // The elapsed time is truncated, so at 0.5 s this shows 2 and at 1.3 s it shows 1;
                // "Respawning..." is reached only if a step lands exactly on the end.
                int secondsRemaining = secondsUntilRespawn - (int)(Time.time - deathTime);

                if (secondsRemaining > 0)
                {
                    string toWrite = secondsRemaining.ToString();

                    textOnScreen.SetText("Respawning in " + toWrite, Vector3.up * -1);
                }
                else if (secondsRemaining <= 0)
                {
                    textOnScreen.SetText("Respawning...", Vector3.up * -1);
                }

                // The countdown is stepped once per fixed update until two seconds have passed.
                yield return new WaitForFixedUpdate();
            }
        }

        Debug.Log("going to end of function");

        if (textOnScreen.gameObject != null)
        {
            Destroy(textOnScreen.gameObject);
        }

        // Called with false, so the respawn is not treated as a race restart.
        OnlineMultiplayerRevivePlayer(false);
    }

    private IEnumerator ReviveClientAfterFakeOnlineDeathAfterEnoughTime()
    {
        int secondsUntilRespawn = 5;

        float deathTime = Time.time;

        while (Time.time - deathTime < secondsUntilRespawn)
        {
            // The revive is dropped if the race is starting or has ended during the five-second
            // wait.
            if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE || OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.END_OF_RACE)
            {
                Debug.Log("hitting yield break");
                yield break;
            }
            else
            {
                yield return new WaitForFixedUpdate();
            }
        }

        AddToCurrentHealth(Player.stats.currentMaxHealth);

        // The client respawns where the bike is now, with its current rotation.
        AssociatedActor.Bike.ClientRespawnAfterKnockedOffBike(AssociatedActor.Bike.bikeTransform.position, AssociatedActor.Bike.bikeTransform.rotation, true);
    }

    public void OnlineMultiplayerRevivePlayer(bool raceRestarted)
    {
        // isAlive is set first because AddToCurrentHealth ignores dead actors, and health is
        // zeroed so the amount added becomes the final value.
        isAlive = true;
        CurrentHealth = 0f;
        // Cancels any pending timed revive so a direct call does not lead to a second revive
        // later.
        if (reviveOnlineCoroutine != null) { StopCoroutine(reviveOnlineCoroutine); reviveOnlineCoroutine = null; }
        if (reviveClientFakeDeathCoroutine != null) { StopCoroutine(reviveClientFakeDeathCoroutine); reviveClientFakeDeathCoroutine = null; }
        ObscuredFloat onlineStartingHealth = Player.stats.onlineStartingHealth * AssociatedActor.RiderAttributes.onlineClassBonuses.health;
        // The amount equals the online cap used by AddToCurrentHealth, so health ends exactly at
        // the cap; for example 100 × 1.25 gives 125.
        AddToCurrentHealth(onlineStartingHealth);
        if (AssociatedActor.multiplayerActorControl == RRActor.MultiplayerActorControl.CONTROLLED_BY_THIS_COMPUTER)
        {
            // The bike respawn runs only on the machine that controls this actor.
            AssociatedActor.Bike.AttemptRespawnAfterKnockedOffBike(raceRestarted);
        }
    }
}
