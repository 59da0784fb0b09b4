using UnityEngine;

/// <summary>
/// The collider a weapon raises to deflect attacks; what hits it is reported to the weapon it belongs to.
/// </summary>
public class DeflectCollider : MonoBehaviour {

    [Tooltip("The weapon this deflect collider belongs to. Found among the parents when left empty.")]
    public WeaponBase myParentWeapon;

    private void Awake() {
        if (myParentWeapon == null) {
            myParentWeapon = GetComponentInParent<WeaponBase>();
        }
    }

    private void OnTriggerEnter(Collider thingThatEnteredTrigger) {
        if (myParentWeapon != null && myParentWeapon.associatedActor != null) {
            myParentWeapon.OurDeflectColliderWasHit(thingThatEnteredTrigger);
        }
    }
}
