using UnityEngine;
using BradaNo.Tools;
using System.Collections;

/// <summary>
/// Works with the main car health tracker to keep track of our HP and to handle collisions
/// </summary>
public class AdvancedCarHealthTracker : CarHealthTracker
{
    #region Public Static Events

    /// <summary>
    /// An event that's publically available whenever we invoke our advanced car death
    /// </summary>
    public static event System.Action<RRAdvancedCar, RRActor> AdvancedCarDied_Event;

    #endregion

    #region Private Typed Fields

    /// <summary>
    /// The sound that plays when an advanced car is killed.
    /// </summary>
    [SerializeField]
    [Tooltip("The sound that plays when an advanced car is killed.")]
    private AudioSource carDeathAudio;

    /// <summary>
    /// The corresponding advanced car associated with this HP tracker
    /// </summary>
    private RRAdvancedCar associatedAdvancedCar;

    /// <summary>
    /// The duration between now and when we want to begin dismantling the advanced car's AI manager and such.
    /// </summary>
    private const float TimeAfterAdvancedCarDeathToDismantle = 1f;

    /// <summary>
    /// The percentage of remaining health at which our vehicle shows damage
    /// </summary>
    private const float HealthFractionRemainingForSpecialFX = .5f;
    #endregion

    #region Special Initialization

    /// <summary>
    /// Initializes our actor's stats and std game object values, based upon the gamemode active
    /// </summary>
    /// <param name="participant"></param>
    protected override bool AttemptRRInitializeHealthTracker(RRParticipant participant)
    {
        if (!base.AttemptRRInitializeHealthTracker(participant))
        {
            //Error occured initializing - no reason to proceed further at this point
            return false;
        }

        associatedAdvancedCar = (RRAdvancedCar)participant;

        return true;
    }
    #endregion

    #region Actor Death and Respawn

    /// <summary>
    /// Automatically removes this advanced car from the track
    /// </summary>
    public void AutoCullBecauseTooFarBehindPlayers()
    {
        //Make our advanced car non-interactive so we can't shoot it
        isAlive = false;

        //Remove its multi-indicator from the outsides of the screen
        associatedAdvancedCar.TeardownMultiIndicator();

        //Shut off its AI behavior
        ShutDownAdvancedAICarBehavior();

        //And drop it - Don't reward the player with anything
        StartCoroutine(DismantleDeadAdvancedCar());
    }

    /// <summary>
    /// Attempt an attack
    /// </summary>
    /// <param name="damageWeWantToTakeOff"></param>
    /// <param name="attacker"></param>
    /// <param name="ourColliderThatWasAttacked"></param>
    /// <param name="weaponDoingDamage"></param>
    /// <returns></returns>
    public override bool DamageDealtAttempt(float damageWeWantToTakeOff,
        GameObject attacker,
        Collider ourColliderThatWasAttacked,
        WeaponBase weaponDoingDamage = null,
        bool isCritAttack = false,
        bool isDamageReduced = false)
    {
        if (attacker == null)
        {
            return false;
        }

        return base.DamageDealtAttempt(damageWeWantToTakeOff, attacker, ourColliderThatWasAttacked, weaponDoingDamage, isCritAttack, isDamageReduced);
    }

    #endregion

    #region Health Subtraction

    /// <summary>
    /// Subtracts from our HP, while factoring in invincibility, power shield, etc.
    /// </summary>
    /// <param name="hpToSubtract"></param>
    protected override void SubtractFromCurrentHealth(float hpToSubtract)
    {
        if (isAlive)
        {
            //Modify our HP and our powershield
            CurrentHealth = Mathf.Clamp(CurrentHealth + hpToSubtract, 0f, InitHP);

            //If we've taken "quite a bit of damage", and we're not dead, show a little extra damaged mesh, etc.
            if (CurrentHealth < InitHP * HealthFractionRemainingForSpecialFX)
            {
                //Pump out some smoke and sparks to denote that our car is taking a tremendous amount of damage
                associatedAdvancedCar.PlayDamagedEffects();
            }

            //The multiindicator is a widget that shows our heath, shield on the outside of the screen.
            if (playerWhoWillGetCreditForKill != null)
            {
                associatedAdvancedCar.UpdateOnscreenHealthAndPowershieldBarOnAttackersHUD(CurrentHealth, 0f, InitHP, 100f, playerWhoWillGetCreditForKill.actor);
            }

            //Now see if we died
            if (CheckForDeath())
            {
                //If we have an event for the advanced car death, run it
                if(AdvancedCarDied_Event != null)
                {
                    //Run the death event associated with the NPC Controller, that will activate the various MBs that listen, including the RetroEventController, among others
                    AdvancedCarDied_Event(associatedAdvancedCar, playerWhoWillGetCreditForKill == null ? null : playerWhoWillGetCreditForKill.actor);
                }

                ShowDeadCarGraphicsEffects();

                PlayAdvancedCarDeathSound();

                ShutDownAdvancedAICarBehavior();

                InformAndRewardActorThatKilledThisCar();

                associatedAdvancedCar.TeardownMultiIndicator();

                associatedAdvancedCar.NotifiyParticipantThatHeDied();

                //And wait till we want to cull ourselves
                StartCoroutine(WaitAndDismantleAdvancedCar());
            }
        }
    }

    /// <summary>
    /// If we fit the bill for vampiric attacks, add to the other actor's health.
    /// </summary>
    /// <param name="otherActor"></param>
    /// <param name="damageWeWantToTakeOff"></param>
    private void CheckForVampiricAttack(RRActor otherActor, float damageWeWantToTakeOff)
    {
        if (otherActor.actorStats.VampiricAttackMultiplier > 0f)
        {
            float hpToAdd = damageWeWantToTakeOff * otherActor.actorStats.VampiricAttackMultiplier;
            otherActor.HealthTracker.AddToCurrentHealth(hpToAdd);
        }
    }

    #endregion

    #region Actor Death

    private void PlayAdvancedCarDeathSound()
    {
        if (carDeathAudio != null)
        {
            if (carDeathAudio.clip != null)
            {
                carDeathAudio.RRPlay(true);
            }
            else
            {
                PDLogger.LogWarning(this, "Couldn't play car death audio sound because no clip is found in our audio source!");
            }
        }
    }

    private void ShutDownAdvancedAICarBehavior()
    {
        //Finally, notify our AI controller (Which might not exist) that we are dead and therefore have no AI behaviors
        RRCarAIController myCarAIcontroller = GetComponent<RRCar>().AIController;
        if (myCarAIcontroller != null)
        {
            myCarAIcontroller.RRDeactuateCarAI();
        }
    }

    /// <summary>
    /// Waits until a certain number of seconds has gone by, before culliing the dead advanced car
    /// </summary>
    private IEnumerator WaitAndDismantleAdvancedCar()
    {
        //If our advanced car is missgin, just leave
        if (associatedAdvancedCar == null)
        {
            PDLogger.LogWarning(this, "our advanced car health script is missing a reference to the car itself.");
            yield break;
        }

        //Wait till we want to dismantle it
        yield return new WaitForSeconds(TimeAfterAdvancedCarDeathToDismantle);

        //Kill it
        StartCoroutine(DismantleDeadAdvancedCar());
    }

    /// <summary>
    /// Dismantles our advanced car and drops it at the appropriate place
    /// </summary>
    private IEnumerator DismantleDeadAdvancedCar()
    {
        //Nothing to dismantle without our advanced car
        if (associatedAdvancedCar == null)
        {
            yield break;
        }

        //Probably already handled in a different spot
        associatedAdvancedCar.thisCar.ShutdownCarMovement();

        //Keep our transform handy
        Transform thisCarTransform = associatedAdvancedCar.transform;

        //Spin around until we are not longer onscreen
        while (!RRUtility.IsPointNotOnCamera_Simple(thisCarTransform.position))
        {
            yield return null;
        }

        //Now shut them off
        associatedAdvancedCar.thisCar.RRDeactuateCar();
        associatedAdvancedCar.gameObject.SetActive(false);

        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// Informs our kill rewarder, if we have one, that we died, which will then chat a random reaction, and then start off our respawn be popping wherever we were.
    /// </summary>
    protected void InformAndRewardActorThatKilledThisCar()
    {
        if (playerWhoWillGetCreditForKill != null)
        {
            RecordWeaponKill();
            ActorWhoKilledUs = playerWhoWillGetCreditForKill.actor;
            DropDeadAdvancedCarItems();
        }
    }

    /// <summary>
    /// Drops items like rapid fire or hp potions, for the player who killed this advanced car
    /// </summary>
    private void DropDeadAdvancedCarItems()
    {
        //Reward the person who killed this car (probably the player)
        RRPlayer killerPlayer = playerWhoWillGetCreditForKill;

        //Attempt to transfer any drops
        if (associatedAdvancedCar.ItemDropPrefab != null)
        {
            //Instiantiate the idrop prefab locally so it immediately affects the active player
            ItemDropScript itemDropScriptInstance = Instantiate(associatedAdvancedCar.ItemDropPrefab) as ItemDropScript;

            //Transfer it - this will grant the player who killed this car with the appropriate attributes
            StartCoroutine(itemDropScriptInstance.TransferDropsToRecipient(killerPlayer.actor.gameObject, ActorHealthTracker.MethodOfActorDeath.UNDEFINED));
        }
    }
    #endregion
}
