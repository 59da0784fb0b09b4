using UnityEngine;

/// <summary>
/// Base of the combat scripts that sit on a weapon and let an AI rider use it: the references to the actor, his
/// input, rider and bike, and the weapon's startup and actuation.
/// </summary>
public abstract class AICombatControllerBase : MonoBehaviour {

    [System.NonSerialized] public RRActor associatedActor;
    [System.NonSerialized] public RRActorController actorController;
    [System.NonSerialized] public RiderAnimScript riderAnimScript;
    [System.NonSerialized] public Transform bikeTransform;
    [System.NonSerialized] public GeneralCombatController generalCombatController;
    [System.NonSerialized] public DontHurtYourselfScript dontHurtSelfScript;

    protected Rigidbody bikeRigidbody;
    /// <summary>Where, relative to the target's bike, the AI aims.</summary>
    protected Vector3 LocalTargetOffset = new Vector3(0f, 1f, 0f);

    public WeaponSelector WeaponSelector { get; private set; }
    public WeaponBase Weapon { get; private set; }
    public bool isWeaponStartedUp { get; private set; }
    public bool IsAICombatControllerRRActuated { get; private set; }

    public void RRActuateAICombatController() {
        if (IsAICombatControllerRRActuated) {
            return;
        }
        Weapon = GetComponent<WeaponBase>();
        IsAICombatControllerRRActuated = true;
    }

    public void RRDeactuateAICombatController() {
        if (!IsAICombatControllerRRActuated) {
            return;
        }
        StopAllCoroutines();
        enabled = false;
        isWeaponStartedUp = false;
        IsAICombatControllerRRActuated = false;
    }

    public void SetImportantReferences(RRActor actor) {
        associatedActor = actor;
        if (actor == null) {
            return;
        }
        actorController = actor.ActorController;
        riderAnimScript = actor.RiderAnim;
        WeaponSelector = actor.UnchangingElements.myWeaponSelectScript;
        generalCombatController = actor.UnchangingElements.myGeneralCombatScript;
        dontHurtSelfScript = actor.UnchangingElements.myDontHurtSelfScript;
        bikeRigidbody = actor.Bike.Rigidbody;
        bikeTransform = actor.Bike.bikeTransform;
    }

    /// <summary>
    /// Called each time the AI draws the weapon.
    /// </summary>
    public virtual void StartupAIWeapon() {
        if (Weapon == null) {
            Weapon = GetComponent<WeaponBase>();
        }
        isWeaponStartedUp = true;
    }
}
