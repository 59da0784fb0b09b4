//****************************************//
// GeneralCombatController//
//  Contains all the generic methods for anyone and everyone (melee, grab, deflect) for the player including critical attacks// 
//****************************************//
using System.Collections;
using System.Collections.Generic;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Networking;

#pragma warning disable 649
public class GeneralCombatController : MonoBehaviour {
    // References set through Editor
    [SerializeField]
    [Tooltip("The script in charge of doing grabs, deflects, and all of our melee weapons.")]
    MeleeCombatScript myMeleeCombatScript;
    [SerializeField]
    [Tooltip("The script that keeps track of what weapon is currently selected")]
    WeaponSelector myWeaponSelectionScript;

    [SerializeField]
    [Tooltip("The sound that plays when you earn a critical strike")]
    AudioSource critAttackEarnedAudio;

    // The riders attributes 
    RRActor associatedActor;

    public bool IsGenCombatControllerRRInitialized
    {
        get; private set;
    }

    public bool RRInitializeGenCombatController(RRActor actor)
    {
        if (IsGenCombatControllerRRInitialized)
            return true;
        associatedActor = actor;

        if (!OnlineMultiplayerController.onlineModeOn)
            RRMission.MissionEndingAction += MissionEndingHandler;

        IsGenCombatControllerRRInitialized = true;
        return true;
    }

    public void RRTeardownGenCombatController()
    {
        if (!IsGenCombatControllerRRInitialized)
            return;
        if (!OnlineMultiplayerController.onlineModeOn)
            RRMission.MissionEndingAction -= MissionEndingHandler;

        IsGenCombatControllerRRInitialized = false;
    }

    public bool IsGenCombatControllerRRActuated
    {
        get; private set;
    }

    public void RRActuateGenCombatController()
    {
        if (IsGenCombatControllerRRActuated)
            return;

        IsGenCombatControllerRRActuated = true;
    }

    public void RRDeactuateGenCombatController()
    {
        if (!IsGenCombatControllerRRActuated)
            return;

        StopAllCoroutines();

        if (currentlyFreezing)
        {
            Time.timeScale = 1f;
            currentlyFreezing = false;
        }

        enabled = false;
        IsGenCombatControllerRRActuated = false;
    }

    public bool AttemptToDamageTarget(Collider targetColliderThatWeHit, WeaponBase attackingWeapon)
    {
        // First try to grab the opponents Health Tracker
        HealthTracker targetsHealthTracker = targetColliderThatWeHit.GetComponent<HPColliderScript>().HealthTracker;

        bool isCritAttack = false;
        bool attackDidBlackout;
        // Then try to damage the target
        // Check what weapon attack we did, and request different methods in the health tracker for proper damage calculations 

        // Calculate damage 
        float damageToDeal = CalculateDamageToDealToTarget(attackingWeapon, targetColliderThatWeHit, targetsHealthTracker, out attackDidBlackout, out isCritAttack);

        if (associatedActor.IsPlayer && associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SPEEDRACER)
            damageToDeal = 9999;

        if (targetsHealthTracker != null)
        {
            // if you killed someone else, record that
            if (targetsHealthTracker != associatedActor.HealthTracker && !OnlineMultiplayerController.onlineModeOn)
            {
                targetsHealthTracker.ClaimCreditForKill(associatedActor, .4f, MeleeCombatScript.KillType.Weapon);
            }
            else if (OnlineMultiplayerController.onlineModeOn)
            {
                if (attackingWeapon.WeaponName == OnlineMultiplayerController.Instance.pipeBomb.WeaponName)
                    targetsHealthTracker.ClaimCreditForKill(associatedActor, .4f, MeleeCombatScript.KillType.OnlinePipebomb);
                else if (attackingWeapon.WeaponName == OnlineMultiplayerController.Instance.grenadeLauncher.WeaponName)
                    targetsHealthTracker.ClaimCreditForKill(associatedActor, .4f, MeleeCombatScript.KillType.OnlineGrenadeLauncher);
                else
                    targetsHealthTracker.ClaimCreditForKill(associatedActor, .4f, MeleeCombatScript.KillType.Weapon);
            }

            // Then do damage
            targetsHealthTracker.DamageDealtAttempt(damageToDeal, associatedActor.gameObject, targetColliderThatWeHit, attackingWeapon, isCritAttack, attackDidBlackout);
        }

        return attackDidBlackout;
    }

    float CalculateDamageToDealToTarget(WeaponBase currentWeapon, Collider targetColliderThatWeHit, HealthTracker targetHealth, out bool attackHardCountered, out bool isCritAttack)
    {
        attackHardCountered = false;
        isCritAttack = false;
        // First factor in any perks that increase the rider's damage
        float damageMultiplier = 1f;

        // matrix variable that gets set down below as we determine how effective the damage type will be against an object 
        float damageTypeMatrixMultiplier = 1f;

        // value which determines damage ratio values between opp resistances
        float oppAttributesResistanceLvlToDmgRatioPercent = 0.03f;

        if (associatedActor.IsPlayer)
        {
            if (associatedActor.actorStats.hasDoubleDamageThisMission)
            {
                damageMultiplier *= 2f;
            }

            if (associatedActor.actorStats.HurtSelfAndDo110PercentDmgToEnemy && associatedActor.IsPlayer)
            {
                (associatedActor.HealthTracker as PlayerHealthTracker).NonInterruptingDamageAttempt(associatedActor.actorStats.selfInflictDamageAmountWhenUsingRazorBlade);
                damageMultiplier *= 1.25f;
            }

            // THEN from our rider attributes, multiply that by our current attack multiplier
            damageMultiplier *= associatedActor.actorStats.currentAttackDamageMultiplier;
        }
        else if (!associatedActor.IsOnlineAI && associatedActor.allegiance == RRGameMode.Current.Players[0].actor.allegiance) // the rider is an ally bot, so use the ally multiplier
        {
            damageMultiplier *= RRGameMode.Current.Players[0].stats.AllyAttackMultiplier;
        }

        // if we're hitting an ai, factor in our AI damage multiplier
        if (targetHealth is ActorHealthTracker && !(targetHealth as ActorHealthTracker).AssociatedActor.IsPlayer)
        {
            damageMultiplier *= associatedActor.actorStats.attackDamageMultiplierAgainstAI;
        }

        // Factor in if we are attacking a car, different type of scaling there
        // I chose to use a matrix because I think it is much more simple than a bunch of statements (But more rigid at the same time)
        if (targetHealth is AdvancedCarHealthTracker)
        {
            switch (currentWeapon.weaponDamageType)
            {
                case WeaponBase.WeaponDamageType.Stun:
                    damageTypeMatrixMultiplier = 0f;
                    break;
                case WeaponBase.WeaponDamageType.Sharp:
                    damageTypeMatrixMultiplier = 0.2f;
                    break;
                case WeaponBase.WeaponDamageType.Blunt:
                    damageTypeMatrixMultiplier = 0.5f;
                    break;
                case WeaponBase.WeaponDamageType.Axe:
                    damageTypeMatrixMultiplier = 0.5f;
                    break;
                case WeaponBase.WeaponDamageType.Bullets:
                    damageTypeMatrixMultiplier = 1.2f;
                    break;
                case WeaponBase.WeaponDamageType.Explosive:
                    damageTypeMatrixMultiplier = 1f;
                    break;
            }
        }
        
        // factor in if we are attacking a helmet
        if (targetColliderThatWeHit.GetComponent<TAGSubstanceHelmet>() != null || targetColliderThatWeHit.GetComponent<TAGSubstanceMetalHelmet>() != null)
        {
            switch (currentWeapon.weaponDamageType)
            {
                case WeaponBase.WeaponDamageType.Sharp:
                    if (associatedActor.IsPlayer)
                    {
                        Manager<TutorialsScript>.Instance.DisplaySwordOnHelmetTutorial();

                        // play deflect animation
                        if (associatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
                        {
                            associatedActor.RiderAnim.AttackDeflectedLeftSide();
                        }
                        else
                        {
                            associatedActor.RiderAnim.AttackDeflectedRightSide();
                        }
                    }

                    // If the target is an offline player with a helmet, don't counter the sharp weapon type
                    Helmet targetHelmet = targetColliderThatWeHit.GetComponent<Helmet>();
                    if (targetHelmet != null && targetHelmet.associatedActor.IsPlayer && !OnlineMultiplayerController.onlineModeOn)
                    {
                        damageTypeMatrixMultiplier = 1f;
                    }
                    else
                    {
                        attackHardCountered = true;
                        damageTypeMatrixMultiplier = 0.2f;
                    }
                    break;

                case WeaponBase.WeaponDamageType.Stun:
                    damageTypeMatrixMultiplier = 0f;
                    break;

                case WeaponBase.WeaponDamageType.Axe:
                    damageTypeMatrixMultiplier = 0.5f;
                    break;
                
                case WeaponBase.WeaponDamageType.Blunt:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Bullets:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Explosive:
                    damageTypeMatrixMultiplier = 1f;
                    break;
            }
        }

        // factor in if we are attacking a skull
        if (targetColliderThatWeHit.GetComponent<TAGSubstanceSkull>() != null)
        {
            switch (currentWeapon.weaponDamageType)
            {
                case WeaponBase.WeaponDamageType.Stun:
                    damageTypeMatrixMultiplier = 0f;
                    break;

                case WeaponBase.WeaponDamageType.Sharp:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Blunt:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Bullets:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Explosive:
                    damageTypeMatrixMultiplier = 1f;
                    break;
            }
        }

        // factor in if we are attacking clothing
        if (targetColliderThatWeHit.GetComponent<TAGSubstanceClothing>() != null)
        {
            switch (currentWeapon.weaponDamageType)
            {
                case WeaponBase.WeaponDamageType.Stun:
                    damageTypeMatrixMultiplier = 0f;
                    break;

                case WeaponBase.WeaponDamageType.Sharp:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Blunt:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Bullets:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Explosive:
                    damageTypeMatrixMultiplier = 1f;
                    break;
            }
        }

        // factor in if we are attacking a powershield
        if (targetColliderThatWeHit.GetComponent<TAGSubstancePowershield>() != null ||
            targetColliderThatWeHit.GetComponent<TAGSubstancePhantomPowershield>() != null)
        {
            switch (currentWeapon.weaponDamageType)
            {
                case WeaponBase.WeaponDamageType.Stun:
                    damageTypeMatrixMultiplier = 0f;
                    break;

                case WeaponBase.WeaponDamageType.Sharp:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Axe:
                    damageTypeMatrixMultiplier = 0.5f;
                    break;

                case WeaponBase.WeaponDamageType.Blunt:
                    attackHardCountered = true;
                    damageTypeMatrixMultiplier = 0.5f;
                    if (associatedActor.IsPlayer)
                    {
                        Manager<TutorialsScript>.Instance.DisplayBluntOnPowershieldTutorial();
                    }

                    // play deflect animation
                    if (associatedActor.UnchangingElements.myMeleeCombatScript.currentAttackSide == MeleeCombatScript.AttackSide.LEFT)
                    {
                        associatedActor.RiderAnim.AttackDeflectedLeftSide();
                    }
                    else
                    {
                        associatedActor.RiderAnim.AttackDeflectedRightSide();
                    }
                    break;

                case WeaponBase.WeaponDamageType.Bullets:
                    damageTypeMatrixMultiplier = 1f;
                    break;

                case WeaponBase.WeaponDamageType.Explosive:
                    damageTypeMatrixMultiplier = 1f;
                    break;
            }
        }

        // Apply matrix damage multiplier
        damageMultiplier *= damageTypeMatrixMultiplier;

        // THEN do all the damage calculations depending on which weapon we're using
        // First check if the weapon used was a swingingmeleeweapon
        if (currentWeapon is SwingableMeleeWeapon)
        {
            // Adjust damage by our resistance and their resistance
            float critMultiplier = 1f;
            float targetResistanceMultiplier = 1f;
            float weaponTypeResistMultiplier = 1f;

            // if the target has an actor health tracker on them, add their resistance multipliyer
            ActorHealthTracker actorHealth = targetHealth as ActorHealthTracker;
            if (actorHealth != null && actorHealth.GetComponent<PlayerHealthTracker>())
            {
                targetResistanceMultiplier = (1f - (actorHealth.AssociatedActor.actorStats.combatDmgResistance * oppAttributesResistanceLvlToDmgRatioPercent));

                weaponTypeResistMultiplier =
                    currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Blunt ? // if blunt, blunt resist, else if sharp sharp resist else 1x mulitp
                    (1f - actorHealth.AssociatedActor.actorStats.bluntWeaponDmgResistance) : currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Sharp ? (1f - actorHealth.AssociatedActor.actorStats.swordWeaponDmgResistance) : 1f;
            }

            // If we are doing a critical attack, factor that in.
            if (myMeleeCombatScript.CurrentMeleeWeaponCritAttackState == MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE)
            {
                critMultiplier = associatedActor.actorStats.currentCritDamageMultiplier;
                isCritAttack = true;
            }

            // Block all damage from a stunman attack to vehicle
            if (associatedActor.IsPlayer && associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.STUN_MAN)
            {
                // if its a vehicle
                if (targetHealth is ActorHealthTracker)
                {
                    // Get the actortype of individual and force the stun
                    ActorHealthTracker actorhealthTrack = targetHealth as ActorHealthTracker;
                    if (actorhealthTrack != null)
                    {
                        // Now make sure it is grabbing not working if its a vehicle or already grabbed 
                        if (actorhealthTrack.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL ||
                            actorhealthTrack.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER
                            )
                        {
                            damageMultiplier = 0f;
                        }
                    }
                }
            }

            // Santa attack damage and nitro enhancement
            if (associatedActor.IsPlayer && associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA)
            {
                ActorHealthTracker myActorHealth = targetHealth as ActorHealthTracker;
                if (myActorHealth != null)
                {
                    // Damage a boss a very big amount if they got here
                    if (myActorHealth.AssociatedActor.actorAISettings.isBoss)
                    {
                        PopupNumberCanvas.CreateNewPopup(associatedActor.VehicleTransform.position + Vector3.up, associatedActor,
                    "Friendship!!!", Color.magenta, false, Manager<RROverseer>.Instance.GeneralData.CritHitPopUpSize + 1f);
                        return 9999f;

                    }

                    // Give nitro instead of damage
                    if (myMeleeCombatScript.CurrentMeleeWeaponCritAttackState == MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE)
                    { // if crit instead we give more nitro
                        associatedActor.AssociatedPlayer.stats.AddToNitro(23f);
                        PopupNumberCanvas.CreateNewPopup(associatedActor.VehicleTransform.position + Vector3.up, associatedActor,
                            "+23 Nitro", Color.cyan, false, 0f);
                    }
                    else // regular cane attack give nitro
                    {
                        associatedActor.AssociatedPlayer.stats.AddToNitro(9f);
                        PopupNumberCanvas.CreateNewPopup(associatedActor.VehicleTransform.position + Vector3.up, associatedActor,
                            "+9 Nitro", Color.cyan, false, 0f);
                    }

                    return 0f; // return no damage since the giant targets fall instantly otherwise
                }
            }

            if (OnlineMultiplayerController.onlineModeOn)
            {
                if (targetHealth is ActorHealthTracker && !(targetHealth as ActorHealthTracker).AssociatedActor.IsPlayer)
                    damageMultiplier *= 0.3f;

                float onlineDamage = currentWeapon.GetComponent<SwingableMeleeWeapon>().GetPlayerWeaponDamagePoints() * damageMultiplier;
                if (associatedActor.myMultiplayerActorControllerScript.isLocalPlayer)
                {
                    associatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdAddMeleeHit();
                    associatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdUpdateDamageDone((int)onlineDamage);
                }

                return onlineDamage;
            }
            else
            {
                if (associatedActor.IsPlayer)
                {
                    // Captain America damage is 0 if we are in a flying throwable mode, so just do it a different way
                    float swingableMeleeWeaponBaseDmg = 0f;
                    if (associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.CAPTAIN_AMERICA)
                    {
                        if (currentWeapon is ThrowableMeleeWeapon)
                        {
                            ThrowableMeleeWeapon throwableVersionOfWeapon = currentWeapon as ThrowableMeleeWeapon;
                            // If the throwable weapon is ina  flying state, use the damageToDeal While Flying
                            if (throwableVersionOfWeapon.currentThrowableWeaponState == ThrowableMeleeWeapon.ThrowableWeaponState.FLYING_THROUGH_AIR_AWAYFROM_PLAYER ||
                            throwableVersionOfWeapon.currentThrowableWeaponState == ThrowableMeleeWeapon.ThrowableWeaponState.COMING_BACK_TO_PLAYER)
                            {
                                swingableMeleeWeaponBaseDmg = throwableVersionOfWeapon.damageToDealWhenFlyingThroughAir;

                            }
                            else// Otherwise, use the SWingableMeleeWeapon version
                            {
                                swingableMeleeWeaponBaseDmg = currentWeapon.GetComponent<SwingableMeleeWeapon>().GetPlayerWeaponDamagePoints();
                            }
                        }
                        else
                        {
                            swingableMeleeWeaponBaseDmg = currentWeapon.GetComponent<SwingableMeleeWeapon>().GetPlayerWeaponDamagePoints();
                        }
                    }
                    else
                    {
                        swingableMeleeWeaponBaseDmg = currentWeapon.GetComponent<SwingableMeleeWeapon>().GetPlayerWeaponDamagePoints();
                    }


                    // Serious conditional attack handling:  For Blunt weapons, add the Shove
                    if (associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT &&
                        currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Blunt)
                    {
                        return (swingableMeleeWeaponBaseDmg + associatedActor.actorStats.shovelKnightAdditionalComboDamage) *
                        damageMultiplier * critMultiplier * targetResistanceMultiplier * weaponTypeResistMultiplier;
                    }
                    else
                    {
                        return swingableMeleeWeaponBaseDmg * damageMultiplier * critMultiplier * targetResistanceMultiplier * weaponTypeResistMultiplier;

                    }
                }
                else // we are an AI and attacking something
                {
                    float AIDamageOfAIsWeapon = currentWeapon.GetComponent<SwingableMeleeWeapon>().WeaponBaseAttackDamagePtsForAI * damageMultiplier * critMultiplier * targetResistanceMultiplier * weaponTypeResistMultiplier;
                    if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
                    {
                        AIDamageOfAIsWeapon *= ApplyCampaignPlusDamageMultiplier(currentWeapon.GetComponent<SwingableMeleeWeapon>().WeaponBaseAttackDamagePtsForAI);
                    }
                    else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless
                    && (RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 4)
                    {
                        AIDamageOfAIsWeapon *= ApplyCampaignPlusDamageMultiplier(currentWeapon.GetComponent<SwingableMeleeWeapon>().WeaponBaseAttackDamagePtsForAI);
                    }
                    return AIDamageOfAIsWeapon;
                }
            }
        }

        // else if the weapon was a RayTraceProjectileWeapon
        if (currentWeapon is RayTraceProjectileWeapon)
        {
            // Adjust damage by our resistance and their resistance
            float targetResistanceMultiplier = 1f;
            float weaponTypeResistMultiplier = 1f;

            // if the target has an actor health tracker on them, add their resistance multipliyer
            ActorHealthTracker actorHealth = targetHealth as ActorHealthTracker;
            if (actorHealth != null && actorHealth.GetComponent<PlayerHealthTracker>())
            {
                targetResistanceMultiplier = (1f - (actorHealth.AssociatedActor.actorStats.combatDmgResistance * oppAttributesResistanceLvlToDmgRatioPercent));
            }

            // if the target is an actor, then it's a player
            var targetActor = !actorHealth ? null : (targetHealth as ActorHealthTracker).AssociatedActor;
            if (targetActor != null)
            {
                // use weapon type resist multiplier for bullets
                weaponTypeResistMultiplier =
                    currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Bullets ?
                    (1f - actorHealth.AssociatedActor.actorStats.bulletDmgResistance) : 1f;
            }

            if (associatedActor.IsPlayer)
            {
                // Block all damage from a stunman attack to vehicle
                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    if (associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.STUN_MAN)
                    {
                        if (targetHealth != null && !targetHealth.GetComponent<CarHealthTracker>() && !targetHealth.GetComponent<CarPartHealthTracker>())
                        {
                            // Get the actortype of individual and force the stun
                            ActorHealthTracker actorhealthTrack = targetHealth as ActorHealthTracker;
                            if (actorhealthTrack != null)
                            {
                                // Now make sure it is grabbing not working if its a vehicle or already grabbed 
                                if (actorhealthTrack.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.NORMAL ||
                                    actorhealthTrack.AssociatedActor.currentCapabilityState == RRActor.CapabilityState.GRABBED_BY_OTHER_RIDER
                                    )
                                {
                                    return 0f;
                                }
                            }
                        }

                    }

                    // Santa ability:  DOnt do actual damage just 
                    if (associatedActor.AssociatedPlayer.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.SANTA)
                    {
                        // if we hit someone
                        if (actorHealth != null)
                        {
                            associatedActor.AssociatedPlayer.stats.AddToNitro(4.0f);
                            PopupNumberCanvas.CreateNewPopup(associatedActor.VehicleTransform.position + Vector3.up, associatedActor,
                            "+4 Nitro", Color.cyan, false, 0f);
                            return 0f; // 0 damamge, just slow
                        }
                    }

                    return currentWeapon.GetComponent<RayTraceProjectileWeapon>().RayTraceBulletDamage * damageMultiplier * targetResistanceMultiplier * weaponTypeResistMultiplier;
                }
                else
                {
                    float onlineDamage = (float)currentWeapon.GetComponent<RayTraceProjectileWeapon>().rayTraceBulletDamageOnline;
                    if (!associatedActor.myMultiplayerActorControllerScript.syncFinishedRace && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
                        associatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdUpdateDamageDone((int)onlineDamage);

                    return onlineDamage;
                }
            }
            else // We are an AI trying to damage something
            {
                float AIDamageOfAIsWeapon = currentWeapon.GetComponent<RayTraceProjectileWeapon>().RayTraceBulletDamageForAI * damageMultiplier * targetResistanceMultiplier * weaponTypeResistMultiplier;
                if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
                {
                    AIDamageOfAIsWeapon *= ApplyCampaignPlusDamageMultiplier(currentWeapon.GetComponent<RayTraceProjectileWeapon>().RayTraceBulletDamageForAI);
                }
                else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless
                    && (RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 4)
                {
                    AIDamageOfAIsWeapon *= ApplyCampaignPlusDamageMultiplier(currentWeapon.GetComponent<RayTraceProjectileWeapon>().RayTraceBulletDamageForAI);
                }

                return AIDamageOfAIsWeapon;
            }
        }

        // else if the weapon was a DroppableExplosiveWeapon
        if (currentWeapon is DroppableExplosiveWeapon)
        {
            // if the target is a player, return a generic damage to deal to a player
            if (targetHealth != null && targetHealth.GetComponent<PlayerHealthTracker>())
            {
                if (!OnlineMultiplayerController.onlineModeOn)
                {
                    return currentWeapon.GetComponent<DroppableExplosiveWeapon>().ExplosionDamagePlayerPts;
                }
                else
                {
                    return 999;
                }
            }
            var actorHealth = targetHealth as ActorHealthTracker;
            var actor = actorHealth == null ? null : (targetHealth as ActorHealthTracker).AssociatedActor;
            float resistMultiplier = actor != null && currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Explosive ? 1f - actor.actorStats.explosiveDmgResistance : 1f;
            float damageMulDmgResist = currentWeapon.GetComponent<DroppableExplosiveWeapon>().MaxExplosionBaseDamagePts * damageMultiplier * resistMultiplier;

            if (OnlineMultiplayerController.onlineModeOn && associatedActor.myMultiplayerActorControllerScript.isLocalPlayer && !associatedActor.myMultiplayerActorControllerScript.syncFinishedRace && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
                associatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdUpdateDamageDone((int)damageMulDmgResist);
            
            return damageMulDmgResist;
        }

        // else if the weapon was a PhysicalProjectileWeapon
        if (currentWeapon is PhysicalProjectileWeapon)
        {
            // if the target is a player, return a generic damage to deal to a player
            if (targetHealth != null && targetHealth.GetComponent<PlayerHealthTracker>())
            {
                if (OnlineMultiplayerController.onlineModeOn)
                {
                    PlayerHealthTracker playerWePushedHealthTracker = targetHealth.GetComponent<PlayerHealthTracker>();
                    MultiplayerActorController playerWhoWeJustPushedMultiplayerActorController = playerWePushedHealthTracker.AssociatedActor.myMultiplayerActorControllerScript;

                    float onlinedamage = CalculateOnlineGrenadeDamage(playerWhoWeJustPushedMultiplayerActorController);

                    if(associatedActor.myMultiplayerActorControllerScript.myTeam != playerWePushedHealthTracker.AssociatedActor.myMultiplayerActorControllerScript.myTeam)
                    {
                        NetworkInstanceId currentGrenadeID = associatedActor.gameObject.GetComponent<NetworkIdentity>().netId;
                        OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdUpdateDamageDone(currentGrenadeID, (int)onlinedamage);
                    }

                    return onlinedamage;
                }
                else
                {
                    return currentWeapon.GetComponent<PhysicalProjectileWeapon>().ExplosionDamagePlayerPts;
                }
            }
            var actorHealth = targetHealth as ActorHealthTracker;
            var actor = actorHealth == null ? null : (targetHealth as ActorHealthTracker).AssociatedActor;
            float resistMultiplier = actor != null && currentWeapon.weaponDamageType == WeaponBase.WeaponDamageType.Explosive ? 1f - actor.actorStats.explosiveDmgResistance : 1f;
            float damageMulDmgResist = currentWeapon.GetComponent<PhysicalProjectileWeapon>().MaxExplosionBaseDamagePts * damageMultiplier * resistMultiplier;

            if (OnlineMultiplayerController.onlineModeOn && associatedActor.myMultiplayerActorControllerScript.isLocalPlayer && !associatedActor.myMultiplayerActorControllerScript.syncFinishedRace && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
                associatedActor.myMultiplayerActorControllerScript.localPlayerOnlineStats.CallCmdUpdateDamageDone((int)damageMulDmgResist);

            return damageMulDmgResist;
        }

        return 0f;
    }

    public float CalculateOnlineGrenadeDamage(MultiplayerActorController playerWhoWasHitMacScript)
    {
        float distanceToExplosion = Vector3.Magnitude( playerWhoWasHitMacScript.myTransform.position - playerWhoWasHitMacScript.positionOfGrenadeExplosionIWasJustHitBy);

        float damageToReturn;
        float maxDamage = CritalAttkPointsNecessaryForEarningCritAttack;
        float minDamage = 40f;
        float maxDistance = 13f;

        if (distanceToExplosion > maxDistance)
            distanceToExplosion = maxDistance;

        if (distanceToExplosion > 1)
        {
            
            float distancePercent = distanceToExplosion / maxDistance;
            damageToReturn = (maxDamage - minDamage) * (1 - distancePercent) + minDamage;

        }
        else
            damageToReturn = maxDamage;

        if (damageToReturn > playerWhoWasHitMacScript.associatedActor.HealthTracker.CurrentHealth)
            damageToReturn = playerWhoWasHitMacScript.associatedActor.HealthTracker.CurrentHealth;

        return damageToReturn;

    }

    // This method scales up damages in campaign up to a certain extent, goal to increase difficulty
    // without doing a bunch of manual balancing
    float ApplyCampaignPlusDamageMultiplier(float currentWeaponBaseAttackDamagePts)
    {
        // Basic melee weapon stats 
        float highestMeleeStat = 47;
        float lowestMeleeStat = 9;

        // The start, and goal to move up to 
        float initialMultiplier = 0; // WHERE we start
        float goalMultiplier = 0; // WHere we scale it up to over time

        if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
        {
            initialMultiplier = 1.75f;
            goalMultiplier = 4f;
        }
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus)
        {
            initialMultiplier = 1.5f;
            goalMultiplier = 3f;
        }
        // if not in those modes, but it is endless
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Endless)
        {
            // if they are late in the game, scale up ( This only applies if cheating in endless beyond first 4 levels)
            if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 20)
            {
                initialMultiplier = 2.6f;
                goalMultiplier = 4.5f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 15)
            {
                initialMultiplier = 1.9f;
                goalMultiplier = 4.05f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 8)
            {
                initialMultiplier = 1.75f;
                goalMultiplier = 4f;
            }
            else if ((RRGameMode.Current as RRGameMode_Endless).numberOfLevelsReachedInCurrentEndlessModePlaythrough > 4)
            {
                initialMultiplier = 1.5f;
                goalMultiplier = 3f;
            }
        }

        // First, get our weapon damage level as a %. Our scale max is 47, min is 9 for save the 1st level Endless is able to do
        // If we cheat playing endless beyond level 4, then  Could get bigger or smaller than these percentages potentially 
        float weaponMeleeBaseAsPercent = (currentWeaponBaseAttackDamagePts - lowestMeleeStat) / (highestMeleeStat - lowestMeleeStat);

        // no that we know our weapons dps_as_percentage, we multiply the percentage against
        // the multiplier function 

        // Basically, weaker weapons get a bigger bonus while stronger weapons are better so ntot much scaling there
        // our start mult, plus how much we need to scale, times the scaling factor based on weapon strengh
        float finalMultiplier = initialMultiplier + ((goalMultiplier - initialMultiplier) * (1 - weaponMeleeBaseAsPercent));
        return finalMultiplier;
    }

    #region CriticalAttackController

    // Critical attack variables
    public float CurrentCriticalAttackPoints
    {
        get; private set;
    }

    public bool CriticalAttackMeterFull
    {
        get
        {
            return criticalAttackEarned || RRDebug.InfiniteCrit;
        }
        private set
        {
            criticalAttackEarned = value;
        }
    }

    // Private helper variables 
    const float CritalAttkPointsNecessaryForEarningCritAttack = 100f;
    bool criticalAttackEarned;

    const float CritAttackPointsEarnedForDeflect = 22f;

    public void AddToCriticalAttackPoints(float pointsToAdd)
    {
        if (OnlineMultiplayerController.onlineModeOn)
            return;
        if (criticalAttackEarned) // Don't do anything if we have reached our critting total limit
            return;

        pointsToAdd *= associatedActor.AssociatedPlayer.stats.currentCritChargeRate;

        CurrentCriticalAttackPoints = Mathf.Min(CritalAttkPointsNecessaryForEarningCritAttack, CurrentCriticalAttackPoints + pointsToAdd); // makes sure does not go over crit attack points amount

        associatedActor.AssociatedPlayer.rrHUD.UpdateCriticalAttackPercentDisplay(CurrentCriticalAttackPoints / CritalAttkPointsNecessaryForEarningCritAttack); // updates our HUD

        // If we can unleash a critical attack on the next attack, alert the player
        if (CurrentCriticalAttackPoints >= CritalAttkPointsNecessaryForEarningCritAttack) 
        {
            CriticalAttackMeterFull = true;
            if (critAttackEarnedAudio != null)
            {
                critAttackEarnedAudio.RRPlay(true);
            }
        }
    }

    public void EmptyCritAttackMeter()
    {
        // Set our critting stuffs
        CriticalAttackMeterFull = false;
        CurrentCriticalAttackPoints = 0f;
        associatedActor.AssociatedPlayer.rrHUD.UpdateCriticalAttackPercentDisplay(CurrentCriticalAttackPoints / CritalAttkPointsNecessaryForEarningCritAttack);
    }

    #endregion

    public void CancelCurrentCombatAction()
    {
        myMeleeCombatScript.CancelCurrentSwingingMeleeWeaponAttack();
        myMeleeCombatScript.CancelCurrentKick();
        myMeleeCombatScript.CancelCurrentGrabMove();
        myMeleeCombatScript.CancelCurrentDeflectMove();
        myMeleeCombatScript.CancelCurrentCrouchMove();

        if (associatedActor.RiderAttributes.playerProfile == RRRiderAttributes.PlayerProfile.THANOS
            && associatedActor.RiderAttributes.thanosGauntletCombatController
            && associatedActor.RiderAttributes.thanosGauntletCombatController.needToOpenHand)
        {
            associatedActor.RiderAttributes.thanosGauntletCombatController.CallOpenHandTriggerCoroutine();
        }

        WeaponBase weaponBaseScript = myWeaponSelectionScript.currentWeaponSelected;
        if (weaponBaseScript != null && associatedActor.IsPlayer)
        {
            PlayerCombatController pcc = weaponBaseScript.GetComponent<PlayerCombatController>();
            if (pcc != null)
            {
                pcc.CurrentMoveCancelled();
            }
        }
    }

    public bool MeleeCollisionOnBodyPartOfDeflectingOpponent(Collider colliderThatOurMeleeAttackHit, HPColliderScript hpCollideScriptOfThingWeHit)
    {
        // check 1 is to see if the melee attack hit the HP collider on 
        if (colliderThatOurMeleeAttackHit.GetComponent<TAGRiderPart>() != null)
        {
            // Make sure it's an actor
            if (!(hpCollideScriptOfThingWeHit.HealthTracker is ActorHealthTracker))
                return false;

            // Get a reference to this rider's MeleeCombatScript
            ActorHealthTracker actorHpWeHit = hpCollideScriptOfThingWeHit.HealthTracker as ActorHealthTracker;
            MeleeCombatScript opponentMeleeCombatScript = actorHpWeHit.AssociatedActor.UnchangingElements.myMeleeCombatScript;

            // Crit attacks never work
            if (myMeleeCombatScript.CurrentMeleeWeaponCritAttackState == MeleeCombatScript.CriticalAttackState.CRIT_ATTACK_ACTIVE)
                return false;

            // If the other rider was indeed deflecting through the collision of the opponent's attackHP collider and the deflect collider... return true
            if (opponentMeleeCombatScript.CurrentlyDeflecting)
            {
                MeleeWeaponBase playerCurrentMeleeWeaponIfAnySelected = myWeaponSelectionScript.currentWeaponSelected as MeleeWeaponBase;
                return playerCurrentMeleeWeaponIfAnySelected != null && playerCurrentMeleeWeaponIfAnySelected.CanBeDeflected();
            }
            else if (opponentMeleeCombatScript.CurrentlyCrouching)
            {
                return true;
            }
            else
            {
                // If the actor we hit isn't deflecting, it's possible that they are AI and are designed to be able
                // to counter our non wgp weapons, if a random point between 1-100 is less than AI's % to deflect... return true
                if (actorHpWeHit.AssociatedActor.IsPlayer)
                    return false;

                if (actorHpWeHit.AssociatedActor.currentCapabilityState != RRActor.CapabilityState.NORMAL)
                    return false;

                bool isMeleeWeaponSelected = actorHpWeHit.AssociatedActor.AIBikeController.IsMeleeWeaponSelected &&
        actorHpWeHit.AssociatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected != null;

                if (isMeleeWeaponSelected && Random.Range(0, 100) < actorHpWeHit.AssociatedActor.AIBikeController.percentChanceToDeflectAttack)
                {
                    if ((actorHpWeHit.AssociatedActor.HealthTracker as ActorHealthTracker).CurrentPowershieldHP <= 0f || !actorHpWeHit.AssociatedActor.UnchangingElements.myMeleeCombatScript.currentlyPerformingMeleeWeaponAttack)
                    {
                        // deflect the player
                        // Do the deflection
                        actorHpWeHit.AssociatedActor.ActorController.AIInputWriter.Deflect.PressAndRelease();

                        // If the player is currently using a melee weapon, the attack can be blocked, so return true so it can be checked later
                        MeleeWeaponBase playerCurrentMeleeWeaponIfAnySelected = myWeaponSelectionScript.currentWeaponSelected as MeleeWeaponBase;
                        return playerCurrentMeleeWeaponIfAnySelected != null && playerCurrentMeleeWeaponIfAnySelected.CanBeDeflected();
                    }
                }
            }
        }

        return false;
    }

    public bool DidWeHitACrouchingOpponent(Collider colliderThatOurMeleeAttackHit, HPColliderScript hpCollideScriptOfThingWeHit)
    {
        // check 1 is to see if the melee attack hit the HP collider on 
        if (colliderThatOurMeleeAttackHit.GetComponent<TAGRiderPart>() != null)
        {
            // Make sure it's an actor
            if (!(hpCollideScriptOfThingWeHit.HealthTracker is ActorHealthTracker))
                return false;

            // Get a reference to this rider's MeleeCombatScript
            ActorHealthTracker actorHpWeHit = hpCollideScriptOfThingWeHit.HealthTracker as ActorHealthTracker;
            MeleeCombatScript opponentMeleeCombatScript = actorHpWeHit.AssociatedActor.UnchangingElements.myMeleeCombatScript;

            return opponentMeleeCombatScript.CurrentlyCrouching;
        }

        return false;
    }

    public bool CheckIfOurAttackHitAValidDeflectCollider(DeflectCollider deflectColliderThatWeHit, List<HealthTracker> healthTrackersWeAlreadyHitOnThisAttack = null)
    {
        // First, get a reference to our melee combat script of the player or AI whose deflect collider we just hit
        MeleeCombatScript opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit = deflectColliderThatWeHit.myParentWeapon.associatedActor.UnchangingElements.myMeleeCombatScript;

        if (!associatedActor.IsPlayer && opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.IsPlayer)
        {
            // Clear the list of already damaged health trackers if it's an AI so that nonwgp attack from each will damage from the same attack
            if (healthTrackersWeAlreadyHitOnThisAttack != null)
            {
                for (int i = 0; i < healthTrackersWeAlreadyHitOnThisAttack.Count; i++)
                {
                    if (healthTrackersWeAlreadyHitOnThisAttack[i] == opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.HealthTracker)
                    {
                        Debug.Log("Player deflect collider collision with enemy weapon ignored because already damaged that player this swing!");
                        return false;
                    }
                }
            }

            // Check if the throwable has deflected the AI
            if (opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.UnchangingElements.myWeaponSelectScript.
                currentWeaponSelected.GetComponent<ThrowableMeleeWeapon>())
            {
                ThrowableMeleeWeapon throwableVersionOfWeapon = opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.UnchangingElements.
                    myWeaponSelectScript.currentWeaponSelected as ThrowableMeleeWeapon;

                // Check if this was a super deflect 
                float timeAfterWhichCaptainAmericaCanNotPerformSuperDeflect = .15f; // .15 seconds is neat
                if (opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.CurrentlyDeflecting
                     && Time.time - opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.timeDeflectStarted < timeAfterWhichCaptainAmericaCanNotPerformSuperDeflect)
                {
                    // If it's FAMOUS CAPTAIN AMERICA, stiff arm
                    if (throwableVersionOfWeapon.throwableWeaponType == ThrowableMeleeWeapon.ThrowableWeaponType.CAPTAIN_AMERICA_SHIELD)
                    {
                        // deal damage to AI
                        float damageDealtToCaptainAmerica = throwableVersionOfWeapon.damageToDealOnSuperDeflect;
                        ActorHealthTracker associatedActorHealth = associatedActor.HealthTracker as ActorHealthTracker;
                        associatedActorHealth.DamageDealtAttempt(damageDealtToCaptainAmerica, opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.gameObject, null, throwableVersionOfWeapon, false, false);

                        throwableVersionOfWeapon.impactAudioSource.clip = Manager<RROverseer>.Instance.GeneralData.MetalImpactSoundEffects[1];
                        throwableVersionOfWeapon.impactAudioSource.Play();

                        // with stiffarm, instantiate an effect at right position to make it feel stronger
                        ParticleSystem deflectSparks = Instantiate(throwableVersionOfWeapon.captainAmericaDeflectSparks, throwableVersionOfWeapon.PhysicalWeapon.transform);
                        deflectSparks.transform.position = throwableVersionOfWeapon.captainAmericaRotationTransform.position;
                        deflectSparks.transform.rotation = throwableVersionOfWeapon.captainAmericaRotationTransform.rotation;
                        deflectSparks.Play();

                        // Do a stun on the target
                        StartCoroutine(UgandaShield_DeflectEnemyStuffCoroutine(throwableVersionOfWeapon.weaponObjectRigidbody.transform,
                            opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.Bike, opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.currentAttackSide));
                    }
                }
                else // deflect this
                {
                    // deal damage to AI
                    float damageDealtToCaptainAmerica = throwableVersionOfWeapon.damageToDealOnRegularDeflect;
                    ActorHealthTracker associatedActorHealth = associatedActor.HealthTracker as ActorHealthTracker;
                    associatedActorHealth.DamageDealtAttempt(damageDealtToCaptainAmerica, opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.gameObject, null, throwableVersionOfWeapon, false, false);
                }
            }


            // Disarm our weapon as a random probability dependent on opponents disarm multiplier
            if (Random.value <= opponentsMeleeCombatScriptAWhoseDeflectColliderWeJustHit.AssociatedActor.AssociatedPlayer.stats.currentChanceOfDisarmingEnemy)
            {
                StartCoroutine(associatedActor.AIBikeController.WeWereJustDisarmed());// set us disarmed 

                myWeaponSelectionScript.Disarmed(); // actually drop our weapon and make us unable to use weapons 
            }


        }

        // Cancel our current melee combat action
        CancelCurrentCombatAction();

        return true;
    }

    IEnumerator UgandaShield_DeflectEnemyStuffCoroutine(Transform weaponTransform, RRBike playerBike, MeleeCombatScript.AttackSide attackSide)
    {
        if (!currentlyFreezing)
        {
            currentlyFreezing = true;

            ParticleSystem myParticleUgandaFreeze = Instantiate(Manager<RROverseer>.Instance.GeneralData.CaptainUgandaShockwave, weaponTransform);
            myParticleUgandaFreeze.Play();
            myParticleUgandaFreeze.transform.localPosition = Vector3.zero;

            yield return new WaitForSecondsRealtime(.02f);

            ParticleSystem myParticleUgandaFreeze2 = Instantiate(Manager<RROverseer>.Instance.GeneralData.CaptainUgandaShockwave, weaponTransform);
            myParticleUgandaFreeze2.Play();
            myParticleUgandaFreeze2.transform.localPosition = Vector3.zero;

            yield return new WaitForSecondsRealtime(.08f);

            ParticleSystem myParticleUgandaFreeze3 = Instantiate(Manager<RROverseer>.Instance.GeneralData.CaptainUgandaShockwave, weaponTransform);
            myParticleUgandaFreeze3.Play();
            myParticleUgandaFreeze3.transform.localPosition = Vector3.zero;

            float freezetimeatminimum = .001f;
            Time.timeScale = freezetimeatminimum;

            yield return new WaitForSecondsRealtime(.1f);

            float stopotherpartsoftheanimation = Time.unscaledTime;
            float lengthofanimations = .8f;
            bool fliptheswitch = false;

            while (Time.unscaledTime - stopotherpartsoftheanimation < lengthofanimations)
            {
                // action that requires framerates
                if(fliptheswitch == false)
                { 
                if (Time.unscaledTime - stopotherpartsoftheanimation > .2f)
                {
                        fliptheswitch = true;
                         Vector3 whichwaytoflip;
                        if (attackSide == MeleeCombatScript.AttackSide.LEFT)
                        {
                            whichwaytoflip = playerBike.bikeTransform.position + playerBike.bikeTransformRight * 2f;
                        }
                        else
                        {
                            whichwaytoflip = playerBike.bikeTransform.position - playerBike.bikeTransformRight * 2f;
                        }
                    StartCoroutine(associatedActor.Bike.FallOffBikeFromGettingDeflected(whichwaytoflip, 12f));

                    for (int i = 0; i < associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory.Length; i++)
                    {
                        if (associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i] != null)
                        {
                            Rigidbody myWeaponRigidBody = associatedActor.UnchangingElements.myWeaponSelectScript.
                                allWeaponsInInventory[i].PhysicalWeaponDroppedRigidbody;

                            Vector3 myDirectionFromMidPoint = playerBike.bikeTransform.position - whichwaytoflip;
                            myDirectionFromMidPoint.Normalize();
                            myWeaponRigidBody.AddForce(myDirectionFromMidPoint * 10, ForceMode.VelocityChange); // dangling force affecting the weapon 
                        }
                    }
                }
                }

                float currentTimeScale = (Time.unscaledTime - stopotherpartsoftheanimation) / lengthofanimations;
                if (currentTimeScale < freezetimeatminimum)
                {
                    currentTimeScale = freezetimeatminimum;
                }
                Time.timeScale = currentTimeScale;

                yield return new WaitForSecondsRealtime(.02f);
            }

            Time.timeScale = 1f;
            
            currentlyFreezing = false;
        }
    }
    private bool currentlyFreezing = false;

    void MissionEndingHandler(bool didWin)
    {
        if (associatedActor.IsPlayer)
        {
            CancelCurrentCombatAction();
        }
    }

}
