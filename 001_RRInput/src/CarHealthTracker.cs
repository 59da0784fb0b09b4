using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// Works with the main car health tracker to keep track of our HP and to handle collisions
/// </summary>
public class CarHealthTracker : HealthTracker
{
    #region Private Typed Fields

    /// <summary>
    /// When our car is dead, the particle system for the smoke (or whatever effect we choose), will appear here.
    /// </summary>
    [SerializeField]
    [Tooltip("When our car is dead, the particle system for the smoke (or whatever effect we choose), will appear here.")]
    private Transform deadCarEffectLocation;

    /// <summary>
    /// The effect that spawns (smoke, perhaps) when our car is killed.
    /// </summary>
    [SerializeField]
    [Tooltip("The effect that spawns (smoke, perhaps) when our car is killed.")]
    private ParticleSystem deadCarEffect;

    /// <summary>
    /// The amount of health we should start with.
    /// </summary>
    [SerializeField]
    [Tooltip("The amount of health we should start with.")]
    protected float InitHP = 500f;

    /// <summary>
    /// The scripts that interacts with things that try to deal damage to our main carOnWorld colliders (usually just the roof and body colliders), as opposed to the colliders on the car parts
    /// </summary>
    [SerializeField]
    [Tooltip("The scripts that interacts with things that try to deal damage to our main carOnWorld colliders (usually just the roof and body colliders), as opposed to the colliders on the car parts")]
    private HPColliderScript[] carMainColliderScripts;

    /// <summary>
    /// The currently active dead car effect
    /// </summary>
    private ParticleSystem currentDeadCarEffect;

    #endregion

    #region Special Initialization

    /// <summary>
    /// Initializes our actor's stats and std game object values, based upon the gamemode active
    /// </summary>
    /// <param name="participant"></param>
    protected override bool AttemptRRInitializeHealthTracker(RRParticipant participant)
    {
        base.AttemptRRInitializeHealthTracker(participant);

        //Our starting health is our initial HP
        CurrentHealth = InitHP;

        if (carMainColliderScripts.Length > 0)
        {
            for (int index = 0; index < carMainColliderScripts.Length; index++)
            {
                if (carMainColliderScripts[index] != null)
                {
                    carMainColliderScripts[index].RRInitializeHpCollider(this);
                    carMainColliderScripts[index].associatedRigidbody = GetComponent<Rigidbody>();
                }
            }
        }
        else
        {
            Debug.LogError("You forgot to set a reference to the car on world colliders in your main car health script!", gameObject);
            RRUtility.ErrorPause();
            return false;
        }

        return true;
    }

    #endregion

    #region Actor Death and Respawn

    /// <summary>
    /// Avoiding some complications with the simple car that was spawning in the  racing game.
    /// </summary>
    public void SimpleCarRemovedFromTrack()
    {
        if (currentDeadCarEffect != null)
        {
            BradaNo.Tools.Manager<RRSpawnPool>.Instance.Despawn(currentDeadCarEffect.gameObject);
        }

        //Reset some variables that would otherwise stop us from showing up, due to already being deaad
        isAlive = true;
        CurrentHealth = InitHP;

        //Reset variables in our main on world collider script
        GetComponent<CarMainColliderScript>().carPartsInvolvedInCollisionShouldPopOffImmediately = false;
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
        //Record the time so later on we can execute "actions after attack" if no damage has been dealt after some time passes
        momentOfLastDamageDealt = Time.time;

        //Take off HP
        SubtractFromCurrentHealth(-damageWeWantToTakeOff);

        if (attacker != null)
        {
            //If the damage attempt came in contact with our actor attacker, display the health loss popup
            RRActor otherActor = attacker.GetComponent<RRActor>();
            if (otherActor != null)
            {
                AttemptToDisplayHealthLossPopup(otherActor, damageWeWantToTakeOff, this.transform.position, isCritAttack, isDamageReduced);
            }
        }

        return true;
    }

    #endregion

    #region Health Subtraction

    /// <summary>
    /// Subtracs from our actor's current health
    /// </summary>
    protected override void SubtractFromCurrentHealth(float hpToSubtract)
    {
        if (isAlive)
        {
            CurrentHealth = Mathf.Max(CurrentHealth + hpToSubtract, 0f);
            if (CheckForDeath())
            {
                RRCar car = GetComponent<RRCar>();

                //Disallow further firing of headlights, and drive behavior
                car.ToggleHeadLights(false);
                car.PermanentlyReduceSidewaysTireFriction();
                car.TemporarilyReduceAngularDrag();
            }
        }
    }

    /// <summary>
    /// Show the smoke and to alert other cars that this car has been destroyed
    /// </summary>
    protected void ShowDeadCarGraphicsEffects()
    {
        //Activate the dead car effect
        if (deadCarEffect != null)
        {
            if (deadCarEffectLocation != null)
            {
                currentDeadCarEffect = BradaNo.Tools.Manager<RRSpawnPool>.Instance.Spawn(deadCarEffect, true) as ParticleSystem;
                Transform currentEffectTransform = currentDeadCarEffect.transform;
                currentEffectTransform.position = deadCarEffectLocation.position;
                currentEffectTransform.rotation = deadCarEffectLocation.rotation;
                
                //Parent it to the car so it follows along
                currentEffectTransform.parent = transform;

                CarSmokeScript carSmokeScript = currentDeadCarEffect.GetComponent<CarSmokeScript>();
                if (carSmokeScript != null)
                {
                    carSmokeScript.SetCarRigidbody(GetComponent<Rigidbody>());
                    carSmokeScript.ModulateEmissionRate();
                }

                currentDeadCarEffect.Play();
            }
            else
            {
                PDLogger.LogWarning(this, "No dead car effect location for our " + name + ". You need to set that up in the car health script!");
            }
        }
        else
        {
            PDLogger.LogWarning(this, "No dead car effect for our " + name + ". You need to set that up in the car health script!");
        }
    }

    #endregion
};
