using System;
using UnityEngine;

public class ActorStats : MonoBehaviour 
{
    public enum KickVulnerability
    {
        PUSHED_FAR,
        BARELY_PUSHED,
        NO_REACTION
    }

    public enum GrabSusceptibility
    {
        BREAKS_GRABS_SLOWLY,
        BREAKS_GRABS_QUICKLY,
        UNGRABBABLE,
        NEVER_BREAKS_GRABS
    }

    public enum StunVulnerability
    {
        CAN_BE_STUNNED,
        CANNOT_BE_STUNNED
    }

    [Tooltip ("What happens when this actor is kicked by another actor? How much should he be pushed?")]
    public KickVulnerability kickVulnerability;

    [Tooltip ("How vulnerable is this actor to being grabbed? How long does it take until he breaks free from the grab?")]
    public GrabSusceptibility grabSusceptibility;

    [Tooltip ("How vulnerable is this actor to being stunned by a stun gun")]
    public StunVulnerability stunVulnerability;

    [Range (0, 1), Tooltip ("Explosive damage resistance, 0 is no resistance")]
    public float explosiveDmgResistance = 0.0f;

    [NonSerialized]
    public float shovelKnightAdditionalComboDamage = 0.0f;
    public float currentChanceOfDisarmingEnemy;
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseDmgResistance = 0.0f;
    public float baseDmgResistance = 0.0f;
    [NonSerialized]
    public float bluntWeaponDmgResistance = 0;
    [NonSerialized]
    public float swordWeaponDmgResistance = 0;
    [Range(-6, 1)]
    public float bulletDmgResistance = 0.0f;
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunCombatDmgResistance = 0.0f;
    public float combatDmgResistance = 0;
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunCrashDmgResistance = 0.0f;
    public float crashDmgResistance = 0.0f;
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunAlliesHaveIncreasedHealth = 0.0f;//Allies have more health!
    public float alliesHaveIncreasedHealth = 0.0f;
    //For the Justice Keeper's Aegis power shield. Player will gain hp when being hit if this is true.
    [NonSerialized, Tooltip ("Do we start with a powershield? Receiving damage will also not interrupt an attack.")]
    public bool hasPowerShield;

    [Tooltip ("If this is true, our bike will have a powershield on it. This will make it push things out of the way that are in front of it, rather than crash.")]
    public bool powerShieldOnBike;

    //Our percent chance for a critical hit.
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseCritPercentChance = 0;
    public float currentCritPercentChance = 0;

    //This is used with the PLAYER to see whether you can get knocked off your bike by attacks
    [Tooltip("This is whether you can get knocked off your bike from taking damage.")]
    public bool ActorCanGetKnockedOffBikeFromDamage;
    public float actorDamageTakenTrackerForPurposeOfFallingOff;

    [NonSerialized]
    public float actualHPLossOnDeathZone;

    //Percent of damage you can do back to the enemy as health towards yourself
    [Tooltip("DO NOT USE THIS IT ISN'T READY FOR EARLY ACCESS. This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunVampiricAttackMultiplier = 0.0f;

    public float VampiricAttackMultiplier = 0.0f;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunAmountOfXPToKeepWhenRestartingMultiplier;
    public float AmountOfXPToKeepWhenRestartingMultiplier;

    public float currentAttackDamageMultiplier = 1;//This pertains to all AI actors and don't touch it unless you want it to apply to all AI actors and not just certain ones
    public float attackDamageMultiplierAgainstAI = 1;//This is a special one ONLY FOR PLAYER ACTORS

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseAttackDamageMultiplier = 1;

    [NonSerialized]
    public int currentMoney = 0;
    [NonSerialized]
    public int totalMoneyOverEntireRun = 0;
    [NonSerialized]
    public int currentXP = 0;

    [Tooltip ("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunChanceOfDisarmingEnemy = 0.2f;

    [Tooltip("This is the vanilla value without any skill tree or store modifications. Only applies to player-controlled actors.")]
    public float startOfRunMaxHealth = 150;//The PLAYER STARTS with this max health lol and also the AI actors use this and not the below one.

    [NonSerialized]
    //I don't remember why I made this now, but it's 100 because Razor Blade scalps are usually 300 hp at minimum I think.
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat onlineStartingHealth = 100;

    [Tooltip("The max health for AI actors. Player actors will have this set at runtime, based on the startOfRunMaxHealth.")]
    public float currentMaxHealth = 150;//The AI actors use this one, and all others.

    [Tooltip ("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseHitStunTimeLengthMultiplier = 1;
    public float currentHitStunTimeLengthMultiplier = 1;

    [Tooltip ("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseCritChargeRate = 1;
    public float currentCritChargeRate = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunBaseCritDamageMultiplier = 1.75f;
    public float currentCritDamageMultiplier = 1.75f;

    [Tooltip ("This is the vanilla value without any skill tree or store modifications")]
    public float startOfRunMaxNitro = 80;
    public float actualMaxNitro = 80;

    [NonSerialized]
    public float onlineMaxNitro = 130;

    public float currentNitro = 80;
    public float CurrentNitro
    {
        get
        {
            if (OnlineMultiplayerController.onlineModeOn)
            {
                return currentNitro_online;
            }

            return currentNitro;
        }
        set
        {
            if (OnlineMultiplayerController.onlineModeOn)
            {
                currentNitro_online = value;
            }
            else
            {
                currentNitro = value;
            }
        }
    }

    [NonSerialized]
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat currentNitro_online = 80;

    [Tooltip("If our actor is NOT player-controlled, this is how much HP he'll lose when he crashes into a car or obstacle.")]
    public float aiActorHPLossOnCrash = 9999f;
    public float ActualHPLossOnCrash { get; set; }

    [Tooltip("This is what percentage of damage you must receive to get knocked off your bike.")]
    public float ActorPercentageDamageToFallOffBike = 0.5f;

    [Tooltip("If this actor is not player-controlled, this is how much hp he'll lose when he falls off a cliff.")]
    public float aiActorHPLossOnDeathZone = 99999f;

    /// <summary>
    /// Sets the ActualHPLossOnCrash and ActualHPLossOnDeathZone to the AI values set by inspector.
    /// NOTE: Make sure any AI actors that are similar to player RR scalpers doing death spins have less health than the player's health.
    /// </summary>
    public void SetupActualCrashAndDeathZoneValuesForAIActors()
    {
        ActualHPLossOnCrash = aiActorHPLossOnCrash;
        actualHPLossOnDeathZone = aiActorHPLossOnDeathZone;
    }

    //Juggernaunt store item's money stat boost
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunMoneyGainMultiplier = 1;
    public float MoneyGainMultiplier = 1;

    //SuperMoney powerup's value
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunSuperMoneyGainMultiplier = 1;
    public float SuperMoneyGainMultiplier = 1;

    //Powerup progression increase mission cash rewards
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunMissionCashRewardMultiplier = 1;
    public float MissionCashRewardMultiplier = 1;

    /// Juggernaunt store stats for the money giver mini bursts
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunMrMoneyGainMultiplier = 1;
    public float MrMoneyGainMultiplier = 1;

    //IncreasedNitroFromMrNitro powerup
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunMrNitroGainMultiplier = 1;
    public float MrNitroGainMultiplier = 1;

    //IncreasedHealthFromMrHealth Powerup
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunMrHealthGainMultiplier = 1;
    public float MrHealthGainMultiplier = 1;

    //Juggernaunt store item increases our xp
    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunExperienceMultiplier = 1;
    public float ExperienceMultiplier = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunHealthGainMultiplier = 1;
    public float HealthGainMultiplier = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunWeaponDurabilityMultiplier = 1;
    public float WeaponDurabilityMultiplier = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunAmmoMultiplier = 1;
    public float AmmoMultiplier = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunStoreCostReductionMultiplier = 1;
    public float StoreCostReductionMultiplier = 1;//Only implemented for the Zombie Store shop items.

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunNitroGainMultiplier = 1;
    public float NitroGainMultiplier = 1;

    [Tooltip("This is the vanilla value without any skill tree or store modifications")]
    public float StartOfRunAllyAttackMultiplier = 1;
    public float AllyAttackMultiplier = 1;

    //Are we doing twice the amount of damage to enemies right now? Should jusgernaunts on the level receive damage themselves?
    public bool hasTrafficIsOnYourTeamThisMission = false;

    //This is used for Big Kiplinger's power up
    public bool hasDoubleDamageThisMission = false;

    //This is used for Portly Paula's power up
    public bool hasDoubleCashThisMission = false;

    //Both items below are for Lonely Woodland which hurts him/allies for 10% of their max health for each traffic killed and does 110% damage of the traffic damage

    //This is both PLAYER and AI mechanic, used for Lonely Woodland
    public bool HurtSelfAndDo110PercentDmgToEnemy = false;

    //Used for the initial military run
    public bool TakeIncreasedDamageForIncreasedCashAndExperienceGain = false;

    public float StartOfRunStoreHealthMultiplier = 1;
    public float StoreHealthMultiplier = 1;

    public float targetFramerateForPCMasterRaceRider = 60;

    public readonly float selfInflictDamageAmountWhenUsingRazorBlade = 1.25f;

    public virtual void StartupInitialPowerupsAndAddons()
    {

    }
}
