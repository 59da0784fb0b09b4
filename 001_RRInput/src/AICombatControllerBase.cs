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

    protected void ShiftPhysicalWeaponToAppropriateHand(MeleeCombatScript.AttackSide side) {
        if (WeaponSelector == null || WeaponSelector.currentWeaponSelected == null) {
            return;
        }
        if (side == MeleeCombatScript.AttackSide.LEFT) {
            WeaponSelector.PutPhysicalWeaponInLeftHand();
        }
        else {
            WeaponSelector.PutPhysicalWeaponInRightHand();
        }
    }

    /// <summary>
    /// A copy of the physical weapon, in the hand where the weapon is, kinematic until released.
    /// </summary>
    protected GameObject CreateExpendableCopyOfPhysicalWeapon() {
        GameObject physicalWeapon = Weapon.PhysicalWeapon;
        GameObject copy = Instantiate(physicalWeapon, physicalWeapon.transform.position, physicalWeapon.transform.rotation);
        copy.transform.SetParent(physicalWeapon.transform.parent, true);
        copy.SetActive(true);
        Rigidbody body = copy.GetComponentInChildren<Rigidbody>();
        if (body != null) {
            body.isKinematic = true;
        }
        Collider collider = copy.GetComponentInChildren<Collider>();
        if (collider != null) {
            collider.enabled = false;
        }
        return copy;
    }
}
