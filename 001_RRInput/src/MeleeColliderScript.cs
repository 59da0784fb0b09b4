using UnityEngine;

/// <summary>
/// The attack collider of a melee weapon; what it hits is reported to the weapon it belongs to.
/// </summary>
public class MeleeColliderScript : MonoBehaviour {

    [Tooltip("The weapon this attack collider belongs to. Found among the parents when left empty.")]
    public MeleeWeaponBase myParentWeaponScript;

    protected virtual void Awake() {
        if (myParentWeaponScript == null) {
            myParentWeaponScript = GetComponentInParent<MeleeWeaponBase>();
        }
    }

    public virtual void OnTriggerEnter(Collider thingThatEnteredTrigger) {
        if (myParentWeaponScript != null && myParentWeaponScript.associatedActor != null) {
            myParentWeaponScript.OurMeleeWeaponAttackColliderHitSomething(thingThatEnteredTrigger);
        }
    }
}
